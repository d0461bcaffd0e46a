using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MeldaLin.Data;
using MeldaLin.Properties;
using MeldaLin.Rest;
using MeldaLin.Rest.Json;
using MeldaLin.Tools;
using Microsoft.Office.Interop.Outlook;

namespace MeldaLin.ViewModel
{
    /// <summary>
    /// Viewmodel of the whole addin: the accounts of the ribbon dropdown and the sharing of files.
    /// </summary>
    public class MainViewModel
    {
        /// <summary>
        /// Settings service to access GalneLor accounts
        /// </summary>
        private readonly SettingsService _settingsService;

        /// <summary>
        /// Creates the viewmodel; the accounts are read by LoadAccounts.
        /// </summary>
        /// <param name="settingsService"></param>
        public MainViewModel(SettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        /// <summary>
        /// Accounts of the dropdown, in its order
        /// </summary>
        public List<DowAccount> Accounts { get; private set; } = new List<DowAccount>();

        /// <summary>
        /// Account used to share files; one of Accounts or null.
        /// </summary>
        public DowAccount SelectedAccount { get; private set; }

        /// <summary>
        /// Reloads the accounts. The selected account stays selected when its username is still
        /// there, else the first account is selected.
        /// </summary>
        public void LoadAccounts()
        {
            string selectedUsername = SelectedAccount?.Username;
            Accounts = _settingsService.GetAllAccountsCombined();
            SelectedAccount = Accounts.FirstOrDefault(account => account.Username == selectedUsername) ?? Accounts.FirstOrDefault();
        }

        /// <summary>
        /// Selects the account at the given position of Accounts.
        /// </summary>
        /// <param name="index"></param>
        public void SetSelectedAccount(int index)
        {
            SelectedAccount = Accounts[index];
        }

        /// <summary>
        /// Uploads the file into the upload folder of the selected account and publishes it, with
        /// the account's upload password and no expiry.
        /// </summary>
        /// <param name="file">path of the file</param>
        /// <param name="mail">mail the link is meant for</param>
        /// <param name="onProgress">called while the file is uploaded</param>
        /// <returns>the publish result, or the failure of the first step that failed</returns>
        public async Task<RestResult<PublishResult>> ShareFileAsync(string file, MailItem mail, Action<UploadProgress> onProgress)
        {
            DowAccount account = SelectedAccount;
            if (account == null)
            {
                return new RestResult<PublishResult>() { Exception = new NoAccountSelectedException() };
            }

            RestService restService = new RestService(Settings.Default.RestRootUrl, account.Username, account.Password);

            RestResult<ElementInfoPath> uploadFolder = await restService.GetUploadFolder();
            if (!uploadFolder.IsSuccessfull)
            {
                return Failure(uploadFolder);
            }

            RestResult<ElementInfo> uploadedFile = await restService.UploadFile(uploadFolder.ResultObject.Id, file, onProgress);
            if (!uploadedFile.IsSuccessfull)
            {
                return Failure(uploadedFile);
            }

            return await restService.Publish(uploadedFile.ResultObject.Id, true, account.UploadPassword, null);
        }

        /// <summary>
        /// Passes on the failure of a step.
        /// </summary>
        private static RestResult<PublishResult> Failure<T>(RestResult<T> failedStep)
        {
            return new RestResult<PublishResult>()
            {
                Exception = failedStep.Exception,
                HttpStatusCode = failedStep.HttpStatusCode,
                ServerMessage = failedStep.ServerMessage
            };
        }
    }
}
