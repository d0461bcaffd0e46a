using System.Windows;
using System.Windows.Controls;
using MeldaLin.Data;
using MeldaLin.ViewModel;

namespace MeldaLin.View
{
    /// <summary>
    /// Dialog to edit, add, remove and import the accounts.
    /// </summary>
    public partial class SettingsWindow : Window
    {
        private readonly SettingsViewModel _viewModel;

        public SettingsWindow(SettingsViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = viewModel;
        }

        /// <summary>
        /// A PasswordBox can't be bound, so the passwords of the selected account are shown here.
        /// </summary>
        private void AccountList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DowAccount account = accountList.SelectedItem as DowAccount;
            passwordBox.Password = account?.Password ?? string.Empty;
            uploadPasswordBox.Password = account?.UploadPassword ?? string.Empty;
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (accountList.SelectedItem is DowAccount account)
            {
                account.Password = passwordBox.Password;
            }
        }

        private void UploadPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (accountList.SelectedItem is DowAccount account)
            {
                account.UploadPassword = uploadPasswordBox.Password;
            }
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            accountList.SelectedItem = _viewModel.AddAccount();
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (accountList.SelectedItem is DowAccount account)
            {
                _viewModel.RemoveAccount(account);
            }
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.ImportAccounts();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.Save();
            DialogResult = true;
        }
    }
}
