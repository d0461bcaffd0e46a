using System;
using System.Windows.Threading;
using MeldaLin.Tools;
using MeldaLin.ViewModel;

namespace MeldaLin
{
    /// <summary>
    /// Entry class of the addin, loaded by Outlook.
    /// </summary>
    public partial class ThisAddIn
    {
        /// <summary>
        /// Dispatcher of the thread Outlook started the addin on, used to update dialogs from
        /// upload threads.
        /// </summary>
        public Dispatcher Dispatcher { get; private set; }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            Dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Creates the ribbon with the accounts loaded, when Outlook asks for it.
        /// </summary>
        /// <returns>the ribbon</returns>
        protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            SettingsService settingsService = new SettingsService();
            MainViewModel mainViewModel = new MainViewModel(settingsService);
            mainViewModel.LoadAccounts();

            return new Ribbon(settingsService) { MainViewModel = mainViewModel };
        }

        #region VSTO generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
        }
        
        #endregion
    }
}
