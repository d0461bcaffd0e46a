using System;
using System.IO;
using System.Net;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using MeldaLin.Tools;
using MeldaLin.Rest.Json;

namespace MeldaLin.Rest
{
    /// <summary>
    /// the class that communicates with the REST backend of DriveOnWeb
    /// </summary>
    public class RestService
    {
        /// <summary>
        /// The id of the client
        /// </summary>
        private const string _clientId = "YOUR_CLIENT_ID";

        /// <summary>
        /// The password of the client
        /// </summary>
        private const string _clientPassword = "YOUR_CLIENT_SECRET";

        /// <summary>
        /// indicates the versioin of the Rest API that is used
        /// </summary>
        private static string CLIENT_VERSION;

        /// <summary>
        /// Geturns or sets the root url of the REST API
        /// </summary>
        public string RootUrl { get; private set; }

        /// <summary>
        /// Gets or sets the username
        /// </summary>
        public string Username { get; private set; }

        /// <summary>
        /// gets or sets the password
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// contains the authentication result after successful authentication
        /// </summary>
        private AuthenticationResult AuthenticationResult { get; set; }

        /// <summary>
        /// specifies the expiration date of the access token
        /// </summary>
        private DateTime? AccessTokenExpirationDate { get; set; }

        /// <summary>
        /// Initializes a new instance of <see cref="RestService"/>
        /// </summary>
        /// <param name="rootUrl">the root url</param>
        /// <param name="username">the username</param>
        /// <param name="password">the password</param>
        public RestService(string rootUrl, string username, string password)
        {
            // Only one trailing slash is removed, so the "/rest/..." paths appended later do not
            // produce "//". A null rootUrl throws here.
            if (rootUrl.EndsWith("/"))
                rootUrl = rootUrl.Substring(0, rootUrl.Length - 1);

            this.RootUrl = rootUrl;
            this.Username = username;
            this.Password = password;
            // This field is static, so every new instance rewrites the value shared by all
            // instances.
            RestService.CLIENT_VERSION = "1.0";
        }

        /// <summary>
        /// validates the access token
        /// </summary>
        private void CheckAccessToken()
        {
            // A null expiration means no token has been fetched yet, so the first request always
            // authenticates here. Both sides use local time, so they stay comparable.
            if (AccessTokenExpirationDate != null && DateTime.Now < AccessTokenExpirationDate)
                return;

            GetAccessToken();
        }

        /// <summary>
        /// gets an access token
        /// </summary>
        private void GetAccessToken()
        {
            // The client credentials go in a Basic header, while the user's credentials go in the
            // body for the password grant.
            string authHeader = RestService._clientId + ":" + RestService._clientPassword;
            authHeader = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authHeader));

            string url = RootUrl + "/oauth/token?grant_type=password";

            WebClient webClient = new WebClient();
            webClient.Headers["Authorization"] = authHeader;
            webClient.Headers["Content-Type"] = "application/x-www-form-urlencoded";
            webClient.Headers["User-Agent"] = "DOW Outlook AddIn " + RestService.CLIENT_VERSION;

            // The body is form-urlencoded. Escaping keeps characters like '&' or '=' in the
            // credentials from splitting or adding fields.
            string username = Uri.EscapeDataString(Username);
            string password = Uri.EscapeDataString(Password);

            AuthenticationResult = JsonConvert.DeserializeObject<AuthenticationResult>(webClient.UploadString(url, "POST", string.Format("username={0}&password={1}", username, password)));

            // Refresh 15 seconds before the server's expiry, so a request is not sent with a token
            // that runs out on the way. For example, expires_in 3600 is treated as valid for 3585
            // seconds. Clamping at 0 makes a lifetime under 15 seconds expire at once, so the next
            // call fetches again.
            long time = AuthenticationResult.ExpiresIn - 15;
            if (time < 0)
                time = 0;

            AccessTokenExpirationDate = DateTime.Now.AddSeconds(time);
        }

        /// <summary>
        /// creates a web client for requests
        /// </summary>
        /// <returns>a web client</returns>
        private WebClient CreateWebClient()
        {
            WebClient webClient = new WebClient();

            webClient.Headers["Content-Type"] = "application/json";
            webClient.Headers["User-Agent"] = "DriveOnWeb .NET " + RestService.CLIENT_VERSION;
            webClient.Encoding = Encoding.UTF8;

            return webClient;
        }

        /// <summary>
        /// created an authenticated web client
        /// </summary>
        /// <returns>the web client</returns>
        private WebClient CreateAuthenticatedWebClient()
        {
            var webClient = CreateWebClient();

            // AuthenticationResult is only set by GetAccessToken, so CheckAccessToken must have
            // run before this is called.
            string header = "Bearer " + this.AuthenticationResult.AccessToken;
            webClient.Headers["Authorization"] = header;

            return webClient;
        }

        /// <summary>
        /// gets the publish data
        /// </summary>
        /// <param name="id">the id of the element</param>
        /// <param name="isFile">true indicates that the id refers to a file, false indicates a folder</param>
        /// <returns>the publish data</returns>
        public async Task<RestResult<PublishContent>> GetPublish(long id, bool isFile)
        {
            // Defaults to the folder endpoint and switches to the file endpoint only when isFile
            // is true. Publish uses the same URLs.
            string url = RootUrl + "/rest/folders/" + id + "/publish/";
            if (isFile == true)
                url = RootUrl + "/rest/files/" + id + "/publish/";

            return await GetRestData<PublishContent>(url);
        }

        /// <summary>
        /// gets the element info
        /// </summary>
        /// <param name="id">the id of the element</param>
        /// <param name="isFile">true indicates that the id refers to a file, false indicates a folder</param>
        /// <returns>the element info</returns>
        public async Task<RestResult<ElementInfo>> GetInfo(long id, bool isFile)
        {
            string url = RootUrl + "/rest/folders/" + id;
            if (isFile == true)
                url = RootUrl + "/rest/files/" + id;

            return await GetRestData<ElementInfo>(url);
        }

        /// <summary>
        /// gets the rule for the upload folder
        /// </summary>
        /// <returns>the upload folder info</returns>
        public async Task<RestResult<ElementInfoPath>> GetUploadFolder()
        {
            string url = RootUrl + "/rest/windowsclient/uploadFolder";

            return await GetRestData<ElementInfoPath>(url);
        }

        /// <summary>
        /// creates a folder
        /// </summary>
        /// <param name="parentId">the id of the parent</param>
        /// <param name="name">the name of the folder</param>
        /// <returns>the created folder info</returns>
        public async Task<RestResult<ElementInfo>> CreateFolder(long parentId, string name)
        {
            string url = RootUrl + "/rest/folders/" + parentId + "/folders/";
            ElementInfo folderInfo = new ElementInfo() { Name = name };

            return await GetRestData<ElementInfo>(url, "POST", folderInfo);
        }

        /// <summary>
        /// uploads a file
        /// </summary>
        /// <param name="parentFolderId">the parent folder id</param>
        /// <param name="filePath">the path to the file</param>
        /// <returns>the uploaded file info</returns>
        public async Task<RestResult<ElementInfo>> UploadFile(long parentFolderId, string filePath, Action<UploadProgress> onUploadProgressChanged = null)
        {
            string url = RootUrl + "/rest/folders/" + parentFolderId + "/files";

            return await UploadFile<ElementInfo>(url, filePath, onUploadProgressChanged: onUploadProgressChanged);
        }

        /// <summary>
        /// publishes an element
        /// </summary>
        /// <param name="id">the id to publish</param>
        /// <param name="isFile">true indicates that the id refers to a file, false indicates a folder</param>
        /// <param name="password">the (optional) password</param>
        /// <param name="expirationDate">the (optional) expiration date</param>
        /// <returns>the publish result which contains the link to the shared element</returns>
        public async Task<RestResult<PublishResult>> Publish(long id, bool isFile, string password, DateTime? expirationDate)
        {
            string url = RootUrl + "/rest/folders/" + id + "/publish/";
            if (isFile == true)
                url = RootUrl + "/rest/files/" + id + "/publish/";

            var publish = new PublishContent();

            // A whitespace-only password counts as none and leaves password protection off. A real
            // password is sent trimmed.
            if (string.IsNullOrWhiteSpace(password) == false)
            {
                publish.PasswordEnabled = true;
                publish.Password = password.Trim();
            }

            if (expirationDate != null)
            {
                // The server expects milliseconds since the Unix epoch, not a date string.
                publish.ExpirationDate = DateTimeTools.DateTimeToEpochMilliseconds(expirationDate.Value);
            }

            return await GetRestData<PublishResult>(url, "PUT", publish);
        }

        /// <summary>
        /// gets the information of a dropppoint
        /// </summary>
        /// <param name="folderId">the folder id</param>
        /// <returns>the droppoint information</returns>
        public async Task<RestResult<Droppoint>> GetDroppoint(long folderId)
        {
            string url = RootUrl + "/rest/folders/" + folderId + "/droppoint/";

            return await GetRestData<Droppoint>(url);
        }

        /// <summary>
        /// creates a new dropppoint
        /// </summary>
        /// <param name="folderId">the folder id</param>
        /// <param name="name">the name of the droppoint (if null or empty a name is generated)</param>
        /// <param name="sendMail">true indicates that an email should be sent, false if not</param>
        /// <returns>the created droppoint</returns>
        public async Task<RestResult<Droppoint>> CreateDroppoint(long folderId, string name, bool sendMail)
        {
            string url = RootUrl + "/rest/folders/" + folderId + "/droppoint/";
            var droppoint = new Droppoint()
            {
                Name = name,
                SendEmail = sendMail
            };

            return await GetRestData<Droppoint>(url, "POST", droppoint);
        }

        /// <summary>
        /// updates an existing droppoint
        /// </summary>
        /// <param name="droppointId">the id of the droppoint</param>
        /// <param name="name">the name of the droppoint (if null or empty a name is generated)</param>
        /// <param name="sendMail">true indicates that an email should be sent, false if not</param>
        /// <returns>the updated droppoint</returns>
        public async Task<RestResult<Droppoint>> UpdateDroppoint(long droppointId, string name, bool sendMail)
        {
            string url = RootUrl + "/rest/droppoints/" + droppointId;
            var droppoint = new Droppoint()
            {
                Name = name,
                SendEmail = sendMail
            };

            return await GetRestData<Droppoint>(url, "PUT", droppoint);
        }

        /// <summary>
        /// gets the REST data from the server
        /// </summary>
        /// <typeparam name="T">the type to deserialize to</typeparam>
        /// <param name="uri">the url that should be requested</param>
        /// <returns>the rest result</returns>
        private async Task<RestResult<T>> GetRestData<T>(string uri, string requestMethod = null, object requestData = null)
        {
            var result = new RestResult<T>();

            try
            {
                // Authentication runs inside the try, so a failed sign-in comes back as a
                // RestResult with Exception set instead of being thrown to the caller.
                CheckAccessToken();

                string data = "";
                // A GET is sent whenever either the method or the body is missing. A method passed
                // without a body is therefore also sent as GET.
                if (string.IsNullOrWhiteSpace(requestMethod) || requestData == null)
                {
                    data = await PerformGetRequest(uri);
                }
                else
                {
                    data = await PerformRequest(uri, requestMethod, requestData);
                }

                result.ResultObject = JsonConvert.DeserializeObject<T>(data);
            }
            catch (Exception ex)
            {
                // Failures are never rethrown. HttpStatusCode is set only when the exception
                // carries an HTTP response, and ServerMessage only when the error body has a
                // "message" field.
                result.Exception = ex;
                result.HttpStatusCode = GetStatusCodeFromException(ex);

                var webException = ex as WebException;
                if (webException != null && webException.Response != null)
                {
                    using (var reader = new StreamReader(webException.Response.GetResponseStream()))
                    {
                        // An error body that isn't JSON, such as a proxy's HTML page, leaves
                        // ServerMessage empty.
                        dynamic err = null;
                        try
                        {
                            err = JsonConvert.DeserializeObject(reader.ReadToEnd());
                        }
                        catch (JsonException)
                        {
                        }

                        if (err != null && err.message != null)
                        {
                            result.ServerMessage = err.message;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// uploads a file to the server
        /// </summary>
        /// <typeparam name="T">the type to deserialize to</typeparam>
        /// <param name="uri">the url</param>
        /// <param name="filePath">the path to the file that should be uploaded</param>
        /// <returns>the rest result</returns>
        private async Task<RestResult<T>> UploadFile<T>(string uri, string filePath, Action<UploadProgress> onUploadProgressChanged)
        {
            var result = new RestResult<T>();

            try
            {
                CheckAccessToken();

                using (HttpClient hc = new HttpClient())
                {
                    hc.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AuthenticationResult.AccessToken);

                    using (ProgressableMultipartFormDataContent content = new ProgressableMultipartFormDataContent("----------8d454b52a7354a"))
                    {
                        var fileContents = File.ReadAllBytes(filePath);

                        // Only the file name, not the local directory, is sent as the part's file
                        // name. The whole file is read into memory before the request starts.
                        content.Add(new StreamContent(new MemoryStream(fileContents)), "file", Path.GetFileName(filePath));
                        // Sent as the string "false" in a separate form field next to the file.
                        content.Add(new StringContent("false"), "versioned");

                        content.PostProgressChanged += (UploadProgress uploadProgress) =>
                        {
                            // The callback is optional, so progress events are dropped when none
                            // was given.
                            onUploadProgressChanged?.Invoke(uploadProgress);
                        };

                        using (HttpResponseMessage message = await hc.PostAsync(uri, content))
                        {
                            // HttpClient does not throw on error status codes. The status is
                            // recorded and the body is deserialized anyway, so Exception stays
                            // null for a server-side error.
                            result.HttpStatusCode = message.StatusCode;
                            var restData = await message.Content.ReadAsStringAsync();
                            result.ResultObject = JsonConvert.DeserializeObject<T>(restData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.Exception = ex;
                // Transport failures from HttpClient are not WebExceptions, so the status code
                // stays null here.
                result.HttpStatusCode = GetStatusCodeFromException(ex);
            }

            return result;
        }

        /// <summary>
        /// performs a simple get request
        /// </summary>
        /// <param name="uri">the url</param>
        /// <returns>the webresponse</returns>
        private async Task<string> PerformGetRequest(string uri)
        {
            WebClient wc = CreateAuthenticatedWebClient();
            return await wc.DownloadStringTaskAsync(uri);
        }

        /// <summary>
        /// performs a simple request
        /// </summary>
        /// <param name="uri">the url</param>
        /// <param name="method">the http request method</param>
        /// <param name="body">the body</param>
        /// <returns>the webresponse</returns>
        private async Task<string> PerformRequest(string uri, string method, object body)
        {
            WebClient wc = CreateAuthenticatedWebClient();

            return await wc.UploadStringTaskAsync(uri, method, JsonConvert.SerializeObject(body));
        }

        /// <summary>
        /// gets the status code from an exception (if available)
        /// </summary>
        /// <param name="e">the exception</param>
        /// <returns>the status code or null</returns>
        private HttpStatusCode? GetStatusCodeFromException(Exception e)
        {
            if (e is WebException webException && webException.Response is HttpWebResponse response)
            {
                // Both checks have to pass, because a WebException can carry no response at all,
                // for example after a connection failure.
                return response.StatusCode;
            }

            return null;
        }
    }
}
