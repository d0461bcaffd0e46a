using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalneLor.StorageServer;
using MeldaLin.Data;
using MeldaLin.Properties;
using MeldaLin.Rest;
using MeldaLin.Rest.Json;
using MeldaLin.Tools;
using MeldaLin.ViewModel;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace MeldaLin.Tests
{
    public class SendFileTests : IDisposable
    {
        /// <summary>
        /// anna may publish. bert may not (403 on publishing). carl's 50-byte quota refuses a
        /// 100-byte upload with 412.
        /// </summary>
        private readonly StorageServer _server = new StorageServer(
            new StorageUser("anna", "secret", 100000, true),
            new StorageUser("bert", "secret", 100000, false),
            new StorageUser("carl", "secret", 50, true));

        private readonly SettingsService _settingsService = new SettingsService();
        private readonly List<string> _files = new List<string>();

        public SendFileTests()
        {
            TestHost.ClearAccounts();
            // The add-in's REST root is pointed at this test's server, which picks its own free
            // port.
            Settings.Default.RestRootUrl = _server.Url;
        }

        public void Dispose()
        {
            _server.Dispose();
            _files.ForEach(File.Delete);
            TestHost.ClearAccounts();
        }

        private string CreateFile(string name, int size)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllBytes(path, new byte[size]);
            _files.Add(path);
            return path;
        }

        /// <summary>
        /// The main viewmodel with the one stored account selected.
        /// </summary>
        private MainViewModel SignIn(string username, string password, string uploadPassword = null)
        {
            _settingsService.SaveAccounts(new List<DowAccount>() { new DowAccount() { Name = username, Username = username, Password = password, UploadPassword = uploadPassword } });
            MainViewModel viewModel = new MainViewModel(_settingsService);
            viewModel.LoadAccounts();
            return viewModel;
        }

        private static string GetShareHtml(Ribbon ribbon, MailItem mail, Dictionary<string, PublishContent> links)
        {
            // GetShareHtml is private and found by name, so renaming it or changing its parameters
            // breaks these tests at run time.
            MethodInfo method = typeof(Ribbon).GetMethod("GetShareHtml", BindingFlags.Instance | BindingFlags.NonPublic);
            return (string)method.Invoke(ribbon, new object[] { mail, links });
        }

        [Fact]
        public async Task SharedFilesArePublishedAndTheMailGetsOneLinkTableWithLogoAndPromotion()
        {
            MainViewModel viewModel = SignIn("anna", "secret", "link password");
            Ribbon ribbon = new Ribbon(_settingsService) { MainViewModel = viewModel };
            MailItem mail = new MailItem() { HTMLBody = "<p>Hello</p>" };
            Dictionary<string, PublishContent> links = new Dictionary<string, PublishContent>();
            List<long> progress = new List<long>();

            foreach (string file in new[] { CreateFile("report.pdf", 100), CreateFile("photo.jpg", 2048) })
            {
                RestResult<PublishResult> result = await viewModel.ShareFileAsync(file, mail, e => progress.Add(e.TransferredBytes));
                Assert.True(result.IsSuccessfull);
                Assert.True(result.ResultObject.SharedLink.PasswordEnabled);
                links.Add(file, result.ResultObject.SharedLink);
            }
            mail.HTMLBody = GetShareHtml(ribbon, mail, links) + mail.HTMLBody;

            // The last report is for the 2048-byte file, so a value above 2048 shows that progress
            // counts more than the file's own bytes.
            Assert.True(progress.Last() > 2048);
            Assert.Single(Regex.Matches(mail.HTMLBody, "<table id=\"dowLinkTable\">"));
            // 100 bytes show as "100 &nbsp;&nbsp;B" and 2048 as "2 KB"; a link without expiry
            // shows "never".
            Assert.Contains($"<a href=\"{links.Values.First().Url}\">report.pdf</a></td><td style=\"text-align:right\">100 &nbsp;&nbsp;B</td><td style=\"text-align:right\">never</td>", mail.HTMLBody);
            Assert.Contains($"<a href=\"{links.Values.Last().Url}\">photo.jpg</a></td><td style=\"text-align:right\">2 KB</td>", mail.HTMLBody);
            Assert.Contains("<img src=\"cid:DOWLogo_Commercial.png@123\"", mail.HTMLBody);
            Assert.Contains("https://www.galnelor.example/download</a>", mail.HTMLBody);
            Assert.EndsWith("<p>Hello</p>", mail.HTMLBody);
            // The logo is attached once, with the content id that the img tag's cid: url refers
            // to.
            Attachment logo = Assert.Single(mail.Attachments);
            Assert.Equal("DOWLogo_Commercial.png@123", logo.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E"));
            Assert.True(logo.Size > 0);
        }

        [Fact]
        public void LinksOfALaterShareAreAddedToTheExistingLinkTable()
        {
            Ribbon ribbon = new Ribbon(_settingsService);
            // A mail that already has a link table gets the new rows inside its first one, before
            // the signature's table.
            MailItem mail = new MailItem() { HTMLBody = "<p>Hi</p><table id=\"dowLinkTable\"><tr><td>old</td></tr></table><table><tr><td>Signature</td></tr></table>" };
            Dictionary<string, PublishContent> links = new Dictionary<string, PublishContent>()
            {
                { CreateFile("later.txt", 10), new PublishContent() { Url = "https://link/later", ExpirationDate = 86400000L * 365 } }
            };

            mail.HTMLBody = GetShareHtml(ribbon, mail, links) + mail.HTMLBody;

            Assert.StartsWith("<p>Hi</p><table id=\"dowLinkTable\"><tr><td>old</td></tr><tr><td><a href=\"https://link/later\">later.txt</a>", mail.HTMLBody);
            Assert.EndsWith($"{new DateTime(1971, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime():dd.MM.yyyy}</td></tr></table><table><tr><td>Signature</td></tr></table>", mail.HTMLBody);
            // No second logo is attached when the table already exists.
            Assert.Empty(mail.Attachments);
        }

        [Fact]
        public async Task SharingWithoutAccountGivesNoAccountSelected()
        {
            MainViewModel viewModel = new MainViewModel(_settingsService);
            viewModel.LoadAccounts();

            // Without a selected account the call returns a failed result instead of throwing.
            RestResult<PublishResult> result = await viewModel.ShareFileAsync(CreateFile("a.txt", 10), new MailItem(), null);

            Assert.False(result.IsSuccessfull);
            Assert.IsType<NoAccountSelectedException>(result.Exception);
        }

        [Theory]
        [InlineData("anna", "wrong", HttpStatusCode.Unauthorized, true)]
        [InlineData("bert", "secret", HttpStatusCode.Forbidden, true)]
        [InlineData("carl", "secret", HttpStatusCode.PreconditionFailed, false)]
        public async Task AFailedStepComesBackWithItsStatusAndTheServersMessage(string username, string password, HttpStatusCode status, bool throws)
        {
            // anna's wrong password fails at sign-in with 401. For carl's 412 the result has
            // neither a WebException nor a server message.
            MainViewModel viewModel = SignIn(username, password);

            RestResult<PublishResult> result = await viewModel.ShareFileAsync(CreateFile("big.bin", 100), new MailItem(), null);

            Assert.False(result.IsSuccessfull);
            Assert.Equal(status, result.HttpStatusCode);
            Assert.Equal(throws, result.Exception is WebException);
            Assert.Equal(throws, !string.IsNullOrEmpty(result.ServerMessage));
        }

        [Fact]
        public async Task AnErrorPageThatIsNotJsonComesBackAsAFailure()
        {
            MainViewModel viewModel = SignIn("anna", "secret");
            // The server is stopped so a plain listener can take its url and answer 502 with HTML.
            // The result keeps the status but has no server message.
            _server.Dispose();

            using (HttpListener proxy = new HttpListener())
            {
                proxy.Prefixes.Add(_server.Url + "/");
                proxy.Start();
                Task answer = proxy.GetContextAsync().ContinueWith(request =>
                {
                    request.Result.Response.StatusCode = 502;
                    using (StreamWriter writer = new StreamWriter(request.Result.Response.OutputStream))
                    {
                        writer.Write("<html><body>Bad Gateway</body></html>");
                    }
                });

                RestResult<PublishResult> result = await viewModel.ShareFileAsync(CreateFile("a.txt", 10), new MailItem(), null);

                Assert.Equal((HttpStatusCode.BadGateway, null), (result.HttpStatusCode, result.ServerMessage));
            }
        }

        [Fact]
        public async Task FolderInfoPublishAndDroppointCallsReachTheServer()
        {
            // Url has no trailing slash, so one is added for the REST root.
            RestService restService = new RestService(_server.Url + "/", "anna", "secret");
            long uploadFolderId = (await restService.GetUploadFolder()).ResultObject.Id;

            ElementInfo folder = (await restService.CreateFolder(uploadFolderId, "Reports")).ResultObject;
            ElementInfo file = (await restService.UploadFile(folder.Id, CreateFile("q1.txt", 10))).ResultObject;
            Assert.Equal(("Reports", uploadFolderId), ((await restService.GetInfo(folder.Id, false)).ResultObject.Name, folder.Parent.Id));
            Assert.Equal(folder.Id, (await restService.GetInfo(file.Id, true)).ResultObject.Parent.Id);
            // file.Id + 1000 is no element's id, so GetInfo gives 404.
            Assert.Equal(HttpStatusCode.NotFound, (await restService.GetInfo(file.Id + 1000, true)).HttpStatusCode);

            DateTime expiry = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            // The password "  " gives a link with PasswordEnabled false. 2030-01-02 03:04:05 UTC
            // is 1893553445000 ms since the epoch.
            PublishContent published = (await restService.Publish(file.Id, true, "  ", expiry)).ResultObject.SharedLink;
            Assert.False(published.PasswordEnabled);
            Assert.Equal(1893553445000L, published.ExpirationDate);
            Assert.Equal(published.Url, (await restService.GetPublish(file.Id, true)).ResultObject.Url);

            // A new folder has no droppoint until one is created.
            Assert.Equal(HttpStatusCode.NotFound, (await restService.GetDroppoint(folder.Id)).HttpStatusCode);
            Droppoint droppoint = (await restService.CreateDroppoint(folder.Id, "Inbox", true)).ResultObject;
            // Updating keeps the droppoint's id and changes its name and sendEmail.
            await restService.UpdateDroppoint(droppoint.Id, "Box", false);
            Droppoint read = (await restService.GetDroppoint(folder.Id)).ResultObject;
            Assert.Equal((droppoint.Id, "Box", false), (read.Id, read.Name, read.SendEmail));
        }

        [Fact]
        public void BlockerShowsTheProgressOfEachFile()
        {
            string first = CreateFile("first.txt", 100);
            string second = CreateFile("second.txt", 200);
            BlockerViewModel viewModel = new BlockerViewModel(new[] { first, second });

            viewModel.SetProgress(second, 50);
            // Completing a file sets its transferred bytes to its size (100); progress alone
            // leaves a file incomplete.
            viewModel.MarkAsCompleted(first);

            Assert.Equal((100L, true), (viewModel.Files[0].TransferredBytes, viewModel.Files[0].IsCompleted));
            Assert.Equal((50L, false), (viewModel.Files[1].TransferredBytes, viewModel.Files[1].IsCompleted));
        }
    }
}
