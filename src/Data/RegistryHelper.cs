using System.Collections.Generic;
using Microsoft.Win32;

namespace MeldaLin.Data
{
    /// <summary>
    /// Stores the accounts of the addin in the registry of the current user, one subkey an account.
    /// </summary>
    public static class RegistryHelper
    {
        private const string AccountsKey = @"Software\GalneLor\OutlookAddIn\Accounts";

        /// <summary>
        /// Reads the stored accounts; the passwords stay as they are stored.
        /// </summary>
        /// <returns>List of DowAccounts, empty when none is stored</returns>
        public static List<DowAccount> ReadAccountsFromRegistry()
        {
            List<DowAccount> accounts = new List<DowAccount>();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AccountsKey))
            {
                if (key == null)
                {
                    return accounts;
                }

                foreach (string subKeyName in key.GetSubKeyNames())
                {
                    using (RegistryKey accountKey = key.OpenSubKey(subKeyName))
                    {
                        accounts.Add(new DowAccount()
                        {
                            Name = accountKey.GetValue("Name") as string,
                            Username = accountKey.GetValue("Username") as string,
                            Password = accountKey.GetValue("Password") as string,
                            UploadPassword = accountKey.GetValue("UploadPassword") as string
                        });
                    }
                }
            }

            return accounts;
        }

        /// <summary>
        /// Replaces the stored accounts by the given ones.
        /// </summary>
        /// <param name="accounts">List of DowAccounts</param>
        public static void SaveAccountsInRegistry(List<DowAccount> accounts)
        {
            Registry.CurrentUser.DeleteSubKeyTree(AccountsKey, false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AccountsKey))
            {
                for (int i = 0; i < accounts.Count; i++)
                {
                    using (RegistryKey accountKey = key.CreateSubKey(i.ToString()))
                    {
                        accountKey.SetValue("Name", accounts[i].Name ?? string.Empty);
                        accountKey.SetValue("Username", accounts[i].Username ?? string.Empty);
                        accountKey.SetValue("Password", accounts[i].Password ?? string.Empty);
                        accountKey.SetValue("UploadPassword", accounts[i].UploadPassword ?? string.Empty);
                    }
                }
            }
        }
    }
}
