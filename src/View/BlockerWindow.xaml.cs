using System.ComponentModel;
using System.Windows;
using MeldaLin.ViewModel;

namespace MeldaLin.View
{
    /// <summary>
    /// Window that shows the progress of each file while the files are shared.
    /// </summary>
    public partial class BlockerWindow : Window
    {
        public BlockerWindow(BlockerViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        /// <summary>
        /// The window refuses to close until this is true.
        /// </summary>
        public bool CanClose { get; set; }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = !CanClose;
            base.OnClosing(e);
        }
    }
}
