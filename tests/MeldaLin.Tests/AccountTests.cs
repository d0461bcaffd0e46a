using System;
using System.Collections.Generic;
using System.Linq;
using MeldaLin.Data;
using MeldaLin.Tools;
using MeldaLin.ViewModel;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace MeldaLin.Tests
{
    public class AccountTests : IDisposable
    {
        private readonly SettingsService _settingsService = new SettingsService();
        private readonly TestHost _explorer = new TestHost(new Explorer());

        public AccountTests()
        {
            // Each test starts with no stored accounts and a Universal Client database holding two
            // connections, Archive and Team share.
            TestHost.ClearAccounts();
            TestHost.WriteUniversalClientDatabase();
        }

        public void Dispose()
        {
            TestHost.ClearAccounts();
        }

        private void SaveAccount(string name, string username, string password)
        {
            _settingsService.SaveAccounts(new List<DowAccount>() { new DowAccount() { Name = name, Username = username, Password = password } });
        }

        /// <summary>
        /// The ribbon over the stored account Anna and the Universal Client's two connections.
        /// </summary>
        private Ribbon LoadRibbon()
        {
            SaveAccount("Anna", "anna@galnelor.example", "secret");
            MainViewModel viewModel = new MainViewModel(_settingsService);
            viewModel.LoadAccounts();
            return new Ribbon(_settingsService) { MainViewModel = viewModel };
        }

        [Fact]
        public void DropdownListsTheAccountsAndKeepsTheChosenOneAcrossReloads()
        {
            Ribbon ribbon = LoadRibbon();
            MainViewModel viewModel = ribbon.MainViewModel;
            ribbon.Ribbon_Load(new TestHost());

            int count = ribbon.GetAccountItemCount(_explorer);
            // Stored accounts come first, then the imported ones, so Anna is at index 0 and is
            // selected after loading.
            Assert.Equal(new[] { "Anna", "Archive", "Team share" }, Enumerable.Range(0, count).Select(i => ribbon.GetAccountItemLabel(_explorer, i)));
            Assert.Equal(0, ribbon.GetAccountSelectedItemIndex(_explorer));
            Assert.True(ribbon.GetDropDownAccountEnabled(_explorer));

            // Index 1 is Archive. After the reload the choice is found again, as the username
            // check shows.
            ribbon.OnAccountSelected(_explorer, "item1", 1);
            viewModel.LoadAccounts();

            Assert.Equal(1, ribbon.GetAccountSelectedItemIndex(_explorer));
            Assert.Equal("archive@galnelor.example", viewModel.SelectedAccount.Username);
        }

        [Fact]
        public void ReloadSelectsTheFirstAccountWhenTheChosenOneIsGoneAndNoneWhenNoAccountIsLeft()
        {
            Ribbon ribbon = LoadRibbon();
            MainViewModel viewModel = ribbon.MainViewModel;
            viewModel.SetSelectedAccount(2);

            // ClearAccounts also removes the Universal Client connections, so Team share is gone
            // and Bert, the only account, gets selected.
            TestHost.ClearAccounts();
            SaveAccount("Bert", "bert@galnelor.example", "secret");
            viewModel.LoadAccounts();
            Assert.Equal("Bert", viewModel.SelectedAccount.Name);

            TestHost.ClearAccounts();
            viewModel.LoadAccounts();
            Assert.Null(viewModel.SelectedAccount);
            // With no account left the selection is null, the index is -1 and the dropdown is
            // disabled.
            Assert.Equal(-1, ribbon.GetAccountSelectedItemIndex(_explorer));
            Assert.False(ribbon.GetDropDownAccountEnabled(_explorer));
        }

        [Fact]
        public void SavedAccountsReplaceTheStoredOnesAndComeBackWithPlainPasswords()
        {
            // Old is stored first, so Assert.Single shows that SaveAccounts replaces rather than
            // adds.
            SaveAccount("Old", "old@galnelor.example", "old");
            List<DowAccount> accounts = new List<DowAccount>() { new DowAccount() { Name = "Anna", Username = "anna@galnelor.example", Password = "secret", UploadPassword = "link" } };

            _settingsService.SaveAccounts(accounts);

            // The caller's objects keep plain passwords while the registry holds another form;
            // GetAccounts gives the plain text back.
            Assert.Equal("secret", accounts[0].Password);
            DowAccount stored = Assert.Single(RegistryHelper.ReadAccountsFromRegistry());
            Assert.NotEqual("secret", stored.Password);
            Assert.NotEqual("link", stored.UploadPassword);
            DowAccount read = Assert.Single(_settingsService.GetAccounts());
            Assert.Equal(("Anna", "secret", "link"), (read.Name, read.Password, read.UploadPassword));
        }

        [Fact]
        public void CombinedAccountsListRegistryOnesFirstEachGroupByNameAndARegistryOneWinsASharedUsername()
        {
            // Mine shares its username with the Team share connection, so that connection is left
            // out. Stored ones are sorted by name, Mine before Zeta.
            _settingsService.SaveAccounts(new List<DowAccount>()
            {
                new DowAccount() { Name = "Zeta", Username = "zeta@galnelor.example", Password = "z" },
                new DowAccount() { Name = "Mine", Username = "team@galnelor.example", Password = "own" }
            });

            List<DowAccount> accounts = _settingsService.GetAllAccountsCombined();

            Assert.Equal(new[] { "Mine", "Zeta", "Archive" }, accounts.Select(account => account.Name));
            Assert.Equal(new[] { false, false, true }, accounts.Select(account => account.IsImported));
            Assert.Equal("own", accounts[0].Password);
        }

        [Fact]
        public void WithoutStoredAccountsAndUniversalClientThereAreNoAccounts()
        {
            TestHost.ClearAccounts();

            Assert.Empty(_settingsService.GetAllAccountsCombined());
        }

        [Fact]
        public void SettingsModelSavesOnlyTheAccountsThatAreNotImported()
        {
            SettingsViewModel viewModel = new SettingsViewModel(_settingsService);
            DowAccount added = viewModel.AddAccount();
            added.Username = "new@galnelor.example";

            viewModel.Save();

            // The dialog holds three accounts (the new one plus two imports), but only the new one
            // is stored.
            Assert.Equal(3, viewModel.Accounts.Count);
            Assert.Equal("new@galnelor.example", Assert.Single(_settingsService.GetAccounts()).Username);
        }
    }
}
