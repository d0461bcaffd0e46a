using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Win32;
using Attachment = Microsoft.Office.Interop.Outlook.Attachment;
using System.Linq.Expressions;
using MeldaLin.Resources;
using MeldaLin.Rest;
using MeldaLin.Rest.Json;
using MeldaLin.Tools;
using MeldaLin.ViewModel;
using MeldaLin.View;
using MeldaLin.Data;
using Newtonsoft.Json;
using MeldaLin.Properties;

namespace MeldaLin
{
    /// <summary>
    /// Ribbon of GalneLor AddIn
    /// </summary>
    [ComVisible(true)]
    public class Ribbon : Microsoft.Office.Core.IRibbonExtensibility
    {
        /// <summary>
        /// Ribbon UI of this addin
        /// </summary>
        private Microsoft.Office.Core.IRibbonUI ribbon;

        /// <summary>
        /// Settings service to access GalneLor accounts
        /// </summary>
        private readonly SettingsService _settingsService;

        /// <summary>
        /// Viewmodel of whole outlook addin.
        /// </summary>
        public MainViewModel MainViewModel { get; set; }
          
        /// <summary>
        /// Url to galnelor download page
        /// </summary>
        private readonly string DOW_DOWNLOAD_URL = "https://www.galnelor.example/download";

        /// <summary>
        /// Creates ribbon for addin.
        /// </summary>
        /// <param name="settingsService"></param>
        public Ribbon(SettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        /// <summary>
        /// Refresh account dropdown in ribbon.
        /// </summary>
        public void RefreshAccountDropDown()
        {
            // Makes Office call the dropdown callbacks again (item count, labels, selected index)
            // to pick up account changes.
            ribbon.InvalidateControl("dropdownAccount");
        }

        #region IRibbonExtensibility-Member

        /// <summary>
        /// Inherited from IRibbonExtensibility.
        /// Is called when ribbon context menu is opening.
        /// This object will be supplied with the context menus definition XML-File.
        /// </summary>
        /// <param name="ribbonID"></param>
        /// <returns></returns>
        public string GetCustomUI(string ribbonID)
        {
            // The same XML is returned for every ribbon ID.
            return GetResourceText(@"MeldaLin.Ribbon.xml");
        }

        #endregion

        #region Callback-Methods of the Buttons

        /// <summary>
        /// Is called when outlook ribbon has been loaded.
        /// </summary>
        /// <param name="ribbonUI"></param>
        public void Ribbon_Load(Microsoft.Office.Core.IRibbonUI ribbonUI)
        {
            // RefreshAccountDropDown dereferences this field, so it must not run before Office has
            // loaded the ribbon.
            ribbon = ribbonUI;
            // Resource strings are looked up by CurrentUICulture. Copying CurrentCulture makes
            // labels and messages follow the regional format setting, for the thread running this
            // callback only.
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// Is called when opening webclient button has been clicked.
        /// </summary>
        /// <param name="control"></param>
        public void OnOpenWebclient(Microsoft.Office.Core.IRibbonControl control)
        {
            System.Diagnostics.Process.Start("https://storage.galnelor.example/webclient");
        }

        /// <summary>
        /// Is opened when opening settings button has been clicked.
        /// </summary>
        /// <param name="control"></param>
        public void OnOpenSettings(Microsoft.Office.Core.IRibbonControl control)
        {
            SettingsViewModel viewmodel = new SettingsViewModel(_settingsService);
            SettingsWindow window = new SettingsWindow(viewmodel);
            window.Closed += (s, e) =>
            {
                // Accounts are reloaded only when the dialog was accepted. A cancelled dialog
                // leaves the dropdown as it was.
                if (window.DialogResult == true)
                {
                    MainViewModel.LoadAccounts();
                    RefreshAccountDropDown();
                }
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Is called when files should be published and mailed
        /// </summary>
        /// <param name="control"></param>
        public async Task OnSendFile(Microsoft.Office.Core.IRibbonControl control)
        {
            //Get current mail
            MailItem currentMail = GetCurrentItem<MailItem>(control);
            // GetCurrentItem returns null outside a mail inspector, and then the click does
            // nothing.
            if (currentMail != null)
            {
                //Create file dialog for selecting files
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Multiselect = true;
                //On accept: Build message, otherwise do nothing.
                if (fileDialog.ShowDialog() == true && fileDialog.FileNames != null && fileDialog.FileNames.Length > 0)
                {
                    //Create dictionary for result links
                    Dictionary<string, PublishContent> resultLinks = new Dictionary<string, PublishContent>();

                    //Create blocker:
                    BlockerViewModel blockerVm = new BlockerViewModel(fileDialog.FileNames);
                    BlockerWindow blocker = new BlockerWindow(blockerVm);
                    WindowService.SetActiveWindowOwner(blocker);
                    blocker.Show();

                    //Get current window handle
                    IntPtr handle = WindowService.GetActiveWindowHandle();

                    //Hide active window underlying the outlook window
                    WindowService.HideWindow(handle, true);

                    //For every file, share it
                    bool hasError = false;
                    foreach (string file in fileDialog.FileNames)
                    {
                        // This timestamp is per file and captured by the progress callback.
                        // Progress is pushed at most once per 250 ms, so a callback 100 ms after
                        // the last push is dropped.
                        DateTime lastUpdate = DateTime.Now;

                        //Get dow link to the file in question
                        RestResult<PublishResult> shareResult = await MainViewModel.ShareFileAsync(file, currentMail, e =>
                        {
                            //Update only 4 times a secton. Otherwise it will freeze the process
                            if ((DateTime.Now - lastUpdate).TotalMilliseconds < 250) return;

                            // Dispatcher.Invoke runs SetProgress on the add-in's UI thread and
                            // blocks the reporting thread until it is done.
                            lastUpdate = DateTime.Now;

                            //Notify main thread to update progressbar
                            Globals.ThisAddIn.Dispatcher.Invoke(() => blockerVm.SetProgress(file, e.TransferredBytes));
                        });

                        // The file is marked completed before its result is checked, so a failed
                        // file also shows as completed while the error box is open.
                        blockerVm.MarkAsCompleted(file);

                        //Add link if share operation has been successfull
                        if (shareResult.IsSuccessfull == false)
                        {
                            ShowShareError(shareResult);
                            hasError = true;
                            // Stops at the first failure, so later files are not uploaded and no
                            // links are inserted.
                            break;
                        }
                        else
                        {
                            // Keyed by full path, because the path later supplies both the shown
                            // file name and the size.
                            resultLinks.Add(file, shareResult.ResultObject.SharedLink);
                        }
                    }

                    // Only when every file succeeded is the body changed, so a failure leaves the
                    // mail untouched even if earlier files were already uploaded. The next line
                    // calls GetShareHtml before it reads HTMLBody again. When a link table exists,
                    // GetShareHtml returns the whole old body and clears HTMLBody, so the result
                    // replaces the body rather than doubling it.
                    if (hasError == false)
                    {
                        //Build new message body
                        currentMail.HTMLBody = GetShareHtml(currentMail, resultLinks) + currentMail.HTMLBody;
                    }                    

                    //Close blocker
                    blocker.CanClose = true;
                    // Close runs on the add-in dispatcher and is awaited, so the hidden window is
                    // restored only after the blocker has closed.
                    await Globals.ThisAddIn.Dispatcher.InvokeAsync(() => blocker.Close());
                    // Restores the window hidden before the uploads, on success and after a share
                    // error alike.
                    WindowService.HideWindow(handle, false);
                }
            }
        }

        /// <summary>
        /// Creates html body for mail containing shared galnelor links.
        /// </summary>
        /// <param name="currentMail"></param>
        /// <param name="resultLinks"></param>
        /// <returns></returns>
        private string GetShareHtml(MailItem currentMail, Dictionary<string, PublishContent> resultLinks)
        {
            StringBuilder html = new StringBuilder();

            //Check if mail already contain link table
            if (currentMail.HTMLBody.Contains("<table id=\"dowLinkTable\">"))
            {
                //Add existing dow file links
                html.Append(currentMail.HTMLBody);

                //Find the end of the link table
                int linkTableEnd = currentMail.HTMLBody.IndexOf("</table>", currentMail.HTMLBody.IndexOf("<table id=\"dowLinkTable\">"));

                //Add row for each dow file link at the end of existing table
                foreach (var file in resultLinks)
                {
                    string fileSizeString = GetSizeStringFromFile(file.Key);
                    string expirationDateString = GetExpirationDateString(file.Value.ExpirationDate);

                    // Every row is inserted at the same index before the "</table>" that closes the
                    // link table, so rows added in one call end up in reverse enumeration order. Each
                    // insert only shifts text after linkTableEnd, so the index stays valid across the
                    // loop.
                    html.Insert(
                        linkTableEnd,
                        $"<tr>" +
                            $"<td><a href=\"{file.Value.Url}\">{Path.GetFileName(file.Key)}</a></td>" +
                            $"<td style=\"text-align:right\">{fileSizeString}</td>" +
                            $"<td style=\"text-align:right\">{expirationDateString}</td>" +
                        $"</tr>"
                    );
                }

                //Remove mail body to avoid that the file is attached
                currentMail.HTMLBody = string.Empty;
            }
            else
            {
                //Create html for the first files
                html.Append($"<div>{MeldaLin.Resources.Strings.Ribbon_PublishedFilesText}</div>");
                html.Append("<br></br>");
                html.Append("<table id=\"dowLinkTable\">");
                html.Append(
                    $"<tr>" +
                        $"<td style=\"font-weight:bold;padding-right:50px;\">{MeldaLin.Resources.Strings.Ribbon_Filename}</td>" +
                        $"<td style=\"font-weight:bold;text-align:right;padding-left:50px;\">{MeldaLin.Resources.Strings.Ribbon_Size}</td>" +
                        $"<td style=\"font-weight:bold;text-align:right;padding-left:50px;\">{MeldaLin.Resources.Strings.Ribbon_ExpiresInDays}</td>");

                foreach (var file in resultLinks)
                {
                    string fileSizeString = GetSizeStringFromFile(file.Key);
                    string expirationDateString = GetExpirationDateString(file.Value.ExpirationDate);

                    html.Append(
                        $"<tr>" +
                            $"<td><a href=\"{file.Value.Url}\">{Path.GetFileName(file.Key)}</a></td>" +
                            $"<td style=\"text-align:right\">{fileSizeString}</td>" +
                            $"<td style=\"text-align:right\">{expirationDateString}</td>" +
                        $"</tr>");
                }
                html.Append("</table>");

                //Add empty lines at the end of the link table if it is first share operation.
                html.Append("<br></br>");
                html.Append(AddCommercial(currentMail));
            }

            return html.ToString();
        }

        /// <summary>
        /// Returns size of file as human readable file size string like 10 MB.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private string GetSizeStringFromFile(string filePath)
        {
            try
            {
                // "B" is padded with two non-breaking spaces so its width matches the two-letter
                // units in the right-aligned column.
                string[] sizeNames = new[] { "&nbsp;&nbsp;B", "KB", "MB", "GB", "TB" };

                double size = new FileInfo(filePath).Length;
                int index = 0;

                // Divides by 1024 until the value is below 1024 or the unit is TB. For example,
                // 1536000 bytes becomes 1500 KB, then 1.46 MB. Sizes beyond TB stay in TB, such as
                // 2048 TB.
                while (size >= 1024 && index < sizeNames.Length - 1)
                {
                    index += 1;
                    size = size / 1024;
                }

                // "0.##" drops trailing zeros, so 1024 bytes prints "1 KB". It uses the current
                // culture's decimal separator.
                return $"{size:0.##} {sizeNames[index]}";
            }
            catch (System.Exception)
            {
                // Any failure reading the file, such as a file removed after upload, yields an
                // empty size cell instead of aborting the mail.
                return String.Empty;
            }
        }

        /// <summary>
        /// Converts unix millisecond timestamp to string or returns never if timestamp is null.
        /// </summary>
        /// <param name="expirationDate"></param>
        /// <returns></returns>
        private string GetExpirationDateString(long? expirationDate)
        {
            if (!expirationDate.HasValue)
            { 
                // A null expiration means the link does not expire.
                return Resources.Strings.Never; 
            }

            // expirationDate counts milliseconds since the Unix epoch in UTC. For example,
            // 86400000 is exactly one day after the epoch, and it is then shifted to local time,
            // which can move the printed day.
            DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            time = time.AddMilliseconds(expirationDate.Value);
            DateTime localTime = time.ToLocalTime();

            // The dots are literal in this format, so the day.month.year layout is the same in
            // every culture.
            return localTime.ToString("dd.MM.yyyy");
        }

        /// <summary>
        /// Adds galnelor commercial to email body
        /// </summary>
        /// <param name="currentMail"></param>
        /// <returns></returns>
        private string AddCommercial(MailItem currentMail)
        {
            StringBuilder html = new StringBuilder();

            //Try to add promo logo to mail
            try
            {
                // On any failure in this block the logo is left out and only the promo text is
                // added.
                string logoKey = "DOWLogo_Commercial.png@123";
                string tempPath = ExtractFileResource("DOWLogo_Commercial.png");
                // Attachments.Add copies the file into the item, so the temp file can be removed
                // right after.
                Attachment logo = currentMail.Attachments.Add(tempPath, OlAttachmentType.olByValue, null, "GalneLor");

                //Remove logo file from system drive
                if (File.Exists(tempPath))
                    File.Delete(tempPath);

                //Change content id which is used in image tag
                string schemaName = "http://schemas.microsoft.com/mapi/proptag/0x3712001E";
                // 0x3712001E is the MAPI attachment content-ID property. Setting it to logoKey
                // lets the img tag below refer to the attachment by "cid:", so both must stay
                // equal.
                logo.PropertyAccessor.SetProperty(schemaName, logoKey);

                //Add and reference logo in html body
                html.Append($"<img src=\"cid:{logoKey}\" width=\"200\">");
            }
            catch (System.Exception)
            {
                //Ingore exception
            }

            //Add promo text to email:
            string promoText = string.Format(
                Strings.Promotion,
                $"<a href={DOW_DOWNLOAD_URL}>{DOW_DOWNLOAD_URL}</a>");

            html.Append($"<p style=\"font-size:12\">{promoText}</p>");

            return html.ToString();
        }

        /// <summary>
        /// Extracts embedded file of the assembly to disk an returns the physical file path.
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        private string ExtractFileResource(string resourceName)
        {
            string tempPath = "";
            try
            {
                // The name in the temp folder is fixed, so a copy from an earlier call is deleted
                // before writing.
                tempPath = Path.GetTempPath() + resourceName;

                //Delete file if it already exist
                if (File.Exists(tempPath))
                    File.Delete(tempPath);

                //Write embedded file to disk
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("MeldaLin.Resources." + resourceName))
                {
                    if (stream == null)
                    { 
                        throw new System.Exception($"No such resource: '{resourceName}'"); 
                    }

                    byte[] buffer = new byte[stream.Length];
                    stream.Read(buffer, 0, Convert.ToInt32(stream.Length));

                    using (FileStream fs = File.Create(tempPath))
                    {
                        fs.Write(buffer, 0, Convert.ToInt32(stream.Length));
                        fs.Close();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including a missing resource, is rethrown as one exception naming
                // both the resource and the target path.
                throw new System.Exception($"Can't extract resource '{resourceName}' to file '{tempPath}': {ex.Message}", ex);
            }

            return tempPath;
        }

        /// <summary>
        /// Shows message box about info about share error.
        /// </summary>
        /// <param name="shareResult"></param>
        private void ShowShareError(RestResult<PublishResult> shareResult)
        {
            // Checked first because this case is identified by the exception type, not by an HTTP
            // status.
            if (shareResult.Exception is MeldaLin.Data.NoAccountSelectedException)
            {
                MessageBox.Show(
                    Strings.Error_NoAccountSelected,
                    Strings.Error_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return;
            }

            switch (shareResult.HttpStatusCode)
            {
                case System.Net.HttpStatusCode.Unauthorized:
                    MessageBox.Show(
                        Strings.Error_Unauthorized,
                        Strings.Error_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    break;
                // A 412 status is shown as the out-of-space message.
                case System.Net.HttpStatusCode.PreconditionFailed:
                    MessageBox.Show(
                        Strings.Error_NotEnoughAccountSpace,
                        Strings.Error_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    break;
                case System.Net.HttpStatusCode.Forbidden:
                    // A 403 shows the server's own text when one was sent, otherwise the generic
                    // message.
                    if (string.IsNullOrEmpty(shareResult.ServerMessage))
                    {
                        MessageBox.Show(
                            Strings.Error_PublishForbidden,
                            Strings.Error_Title,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                    }
                    else
                    {
                        MessageBox.Show(
                            shareResult.ServerMessage,
                            Strings.Error_Title,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                    }
                    break;
                default:
                    MessageBox.Show(
                        Strings.Error_UnexpectedError,
                        Strings.Error_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    break;
            }
        }

        /// <summary>
        /// Is called when a account in dropdown has been selected.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="selectedId"></param>
        /// <param name="selectedIndex"></param>
        public void OnAccountSelected(Microsoft.Office.Core.IRibbonControl control, string selectedId, int selectedIndex)
        {
            // selectedIndex is a position in MainViewModel.Accounts, because the dropdown items
            // are filled from that list in the same order.
            MainViewModel.SetSelectedAccount(selectedIndex);
            RefreshAccountDropDown();
        }

        #endregion

        #region GetVisible Callback-Methods

        /// <summary>
        /// Is called to check, if 'Send File' should be visible.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool GetVisibleMail(Microsoft.Office.Core.IRibbonControl control)
        {
            // The Send File button therefore appears only in windows showing a mail item.
            return GetCurrentItem<MailItem>(control) != null;
        }

        public System.Drawing.Bitmap GetDowLogo(Microsoft.Office.Core.IRibbonControl control)
        {
            return Properties.Resources.Logo;
        }

        #endregion

        #region GetLabel-Methods

        /// <summary>
        /// Return label for functions group.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetGroupFunctionsLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            return Strings.Ribbon_Functions;
        }

        /// <summary>
        /// Return label for accounts group.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetGroupAccountLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            return Strings.Account;
        }

        /// <summary>
        /// Is called when button label of "Open webclient" is updated and on addin start.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetOpenWebclientLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            return Strings.Ribbon_OpenWebclient_Label;
        }

        /// <summary>
        /// Is called when button supertip of "Open webclient" is updated and on addin start.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetOpenWebclientSupertip(Microsoft.Office.Core.IRibbonControl control)
        {
            return Strings.Ribbon_OpenWebclient_Supertip;
        }

        /// <summary>
        /// Is called when button label of "Open settings" is updated and on addin start.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetOpenSettingsLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            return Strings.Ribbon_OpenSettings_Label;
        }

        /// <summary>
        /// Is called when button supertip of "Open settings" is updated and on addin start.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetOpenSettingsSupertip(Microsoft.Office.Core.IRibbonControl control)
        {
            return Strings.Ribbon_OpenSettings_Supertip;
        }

        /// <summary>
        /// Is called when button label of "Send File" is updated and on addin start.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetSendFileLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            return Strings.Ribbon_SendFile_Label;
        }

        /// <summary>
        /// Is called when button supertip of "Send File" is updated and on addin start.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetSendFileSupertip(Microsoft.Office.Core.IRibbonControl control)
        {
            return Strings.Ribbon_SendFile_Supertip;
        }

        /// <summary>
        /// Is called when label of "Account box" is updated and on addin start.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetAccountBoxLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            return Strings.Ribbon_Account_Label;
        }

        #endregion

        #region GetItemCount/GetItemLabel-Methods

        /// <summary>
        /// Is called when outlook addin ribbon needs to know how many accounts are set up.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public int GetAccountItemCount(Microsoft.Office.Core.IRibbonControl control)
        {
            // Office calls this after InvalidateControl as well as on first draw. MainViewModel
            // must be assigned before then, since it is dereferenced here.
            return MainViewModel.Accounts.Count;
        }

        /// <summary>
        /// Is called when outlook addin ribbon needs to know the name of a configured account.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetAccountItemLabel(Microsoft.Office.Core.IRibbonControl control, int index)
        {
            // ElementAt throws for an index outside the list; the ?. only covers a null entry.
            return MainViewModel.Accounts.ElementAt(index)?.Name;
        }

        /// <summary>
        /// Returns the setected account index of setted up accounts.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public int GetAccountSelectedItemIndex(Microsoft.Office.Core.IRibbonControl control)
        {
            if (MainViewModel.Accounts.Count == 0)
            { 
                return -1; 
            }

            // IndexOf also gives -1 when SelectedAccount is not in the list.
            return MainViewModel.Accounts.IndexOf(MainViewModel.SelectedAccount);  
        }

        /// <summary>
        /// Is called to determine if account selection drowdown should be enabled.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool GetDropDownAccountEnabled(Microsoft.Office.Core.IRibbonControl control)
        {
            // The dropdown is disabled while no account is set up, matching the -1 index above.
            return MainViewModel.Accounts.Count > 0;
        }

        #endregion

        #region Utility Functions

        /// <summary>
        /// Get specific outlook item from ribbon.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="control"></param>
        /// <returns></returns>
        private T GetCurrentItem<T>(Microsoft.Office.Core.IRibbonControl control)
        {
            // Context is an Inspector only for item windows. In an Explorer, or when the item is
            // not a T, default is returned, which is null for MailItem.
            if ((control.Context as Inspector)?.CurrentItem is T t)
            {
                return t;
            }

            return default;
        }

        /// <summary>
        /// Loads a embedded resource.
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                // Names compare case-insensitively, and null is returned when no resource matches.
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
