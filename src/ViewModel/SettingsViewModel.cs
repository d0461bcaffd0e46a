using System.Collections.ObjectModel;
using System.Linq;
using MeldaLin.Data;
using MeldaLin.Tools;

namespace MeldaLin.ViewModel
{
    /// <summary>
    /// Viewmodel of the settings dialog: the accounts being edited.
    /// </summary>
    public class SettingsViewModel
    {
        /// <summary>
        /// Settings service to access GalneLor accounts
        /// </summary>
        private readonly SettingsService _settingsService;

        /// <summary>
        /// Creates the viewmodel with the registry and Universal Client accounts.
        /// </summary>
        /// <param name="settingsService"></param>
        public SettingsViewModel(SettingsService settingsService)
        {
            _settingsService = settingsService;
            Accounts = new ObservableCollection<DowAccount>(settingsService.GetAllAccountsCombined());
        }

        /// <summary>
        /// Accounts shown in the dialog
        /// </summary>
        public ObservableCollection<DowAccount> Accounts { get; }

        /// <summary>
        /// Adds a new empty account.
        /// </summary>
        /// <returns>the new account</returns>
        public DowAccount AddAccount()
        {
            DowAccount account = new DowAccount() { Name = "New account" };
            Accounts.Add(account);
            return account;
        }

        public void RemoveAccount(DowAccount account)
        {
            Accounts.Remove(account);
        }

        /// <summary>
        /// Adds the Universal Client connections that are not in the list yet.
        /// </summary>
        public void ImportAccounts()
        {
            _settingsService.ImportUniversalClientConnections(Accounts, Accounts.ToList());
        }

        /// <summary>
        /// Stores the accounts that are not imported.
        /// </summary>
        public void Save()
        {
            _settingsService.SaveAccounts(Accounts.Where(account => !account.IsImported).ToList());
        }
    }
}
