using MeldaLin.Data;
using MeldaLin.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace MeldaLin.Tools
{
    /// <summary>
    /// Holds the account in memory until the addin is loaded again
    /// </summary>
    public class SettingsService
    {
        // imported accounts are not stored anywhere, so they are loaded everytime the addin is loaded.
        public static List<DowClientAccount> UniversalClientImportedAccountList = new List<DowClientAccount>();

        /// <summary>
        /// When the aaccount detail page is loaded imported account from universal client should be loaded along with the
        /// accounts from registry.
        /// This is applied to the settings model not here.
        /// </summary>
        /// <returns></returns>
        public List<DowAccount> GetAllAccountsCombined()
        {
            List<DowAccount> dowAccounts = GetAccounts();
            // The static list is reloaded on every call, so it always holds the result of the
            // latest database read.
            UniversalClientImportedAccountList = DatabaseHelper.GetUniversalClientConnections();
            List<DowAccount> importedAccounts = new List<DowAccount>();
            foreach (DowClientAccount account in UniversalClientImportedAccountList)
            {
                // Registry accounts take precedence, so an imported account whose username matches
                // one already present is skipped. The comparison is exact and case-sensitive.
                if(dowAccounts.FirstOrDefault(i => i.Username == account.Username) == null)
                {
                    DowAccount acc = new DowAccount();
                    acc.Name = account.Name;
                    acc.Username = account.Username;
                    acc.Password = account.Password;
                    acc.IsImported = true;
                    importedAccounts.Add(acc);
                }
            }
            dowAccounts.AddRange(importedAccounts);
            // False sorts before true, so registry accounts come first and imported ones after,
            // each group ordered by name. For example, registry "Beta" and imported "Alpha" give
            // Beta, then Alpha.
            return dowAccounts.OrderBy(account => account.IsImported).ThenBy(account => account.Name).ToList();
        }

        /// <summary>
        /// Retrieving the DowAccounts  objects from the registry and decrypting the passwords
        /// </summary>
        /// <returns>List of DowAccounts</returns>
        public List<DowAccount> GetAccounts()
        {
            List<DowAccount> dowAccounts =  RegistryHelper.ReadAccountsFromRegistry();

            // The registry holds encrypted passwords, and callers receive the decrypted text.
            DecryptPasswords(dowAccounts);

            return dowAccounts;
        }

        /// <summary>
        /// Encrypting the passwords and storing the DowAccount objects in the registry. 
        /// Decrypting the passwords again so the accounts in memory keep the plain text passwords.
        /// </summary>
        /// <param name="accounts">List of DowAccounts</param>
        public void SaveAccounts(List<DowAccount> accounts)
        {
            // Encryption works in place on the caller's objects, so the order encrypt, save,
            // decrypt must stay. If saving throws, the list is left encrypted.
            EncryptPasswords(accounts);

            RegistryHelper.SaveAccountsInRegistry(accounts);

            DecryptPasswords(accounts);
        }

        /// <summary>
        /// Encrypting the password of every DowAccount
        /// </summary>
        /// <param name="accounts">List of DowAccounts</param>
        private void EncryptPasswords(List<DowAccount> accounts)
        {
            foreach (DowAccount account in accounts)
            {
                account.Password = AesEncryptor.Encrypt(account.Password);
                account.UploadPassword = AesEncryptor.Encrypt(account.UploadPassword);
            }
        }

        /// <summary>
        /// Decrypting the password of every DowAccount
        /// </summary>
        /// <param name="accounts">List of DowAccounts</param>
        private void DecryptPasswords(List<DowAccount> accounts)
        {
            foreach(DowAccount account in accounts)
            {
                account.Password = AesEncryptor.Decrypt(account.Password);
                account.UploadPassword = AesEncryptor.Decrypt(account.UploadPassword);
            }
        }

        /// <summary>
        /// Getting account information from universal client, store in settings
        /// </summary>
        /// <param name="obsAccounts">the 2 parameters should reference together, 
        /// this one is for UI update.</param>
        /// <param name="lAccounts">the raw list used to skip accounts that already exist.</param>
        internal void ImportUniversalClientConnections(
            ObservableCollection<DowAccount> obsAccounts, 
            List<DowAccount> lAccounts)
        {
            List<DowClientAccount> clientAccounts = DatabaseHelper.GetUniversalClientConnections();
            // An empty result from the client database only shows a message and adds nothing.
            if (clientAccounts.Count == 0)
            {
                MessageBox.Show(Strings.Settings_ImportAccount_NoConnections);
                return;
            }
            else
            {
                foreach (DowClientAccount item in clientAccounts)
                {
                    // Duplicates are judged against lAccounts alone, so it must hold the same
                    // accounts as obsAccounts.
                    if (lAccounts.FirstOrDefault(i => i.Username == item.Username) == null)
                    {
                        DowAccount account = new DowAccount();
                        account.Name = item.Name;
                        account.Username = item.Username;
                        account.Password = item.Password;
                        account.IsImported = true;
                        obsAccounts.Add(account);
                    }
                }
            }
        }
    }
}
