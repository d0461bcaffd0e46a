// A stand-in for the GalneLor storage server, for tests and tries; it is not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalneLor.StorageServer
{
    /// <summary>
    /// a user account of the stand-in server
    /// </summary>
    public class StorageUser
    {
        /// <summary>Initializes a new instance of <see cref="StorageUser"/>; quota is in bytes</summary>
        public StorageUser(string username, string password, long quota, bool mayPublish)
        {
            Username = username;
            Password = password;
            Quota = quota;
            MayPublish = mayPublish;
        }

        public string Username { get; }

        public string Password { get; }

        public long Quota { get; }

        public bool MayPublish { get; }
    }

    /// <summary>
    /// an in-memory HTTP server that answers the REST calls of MeldaLin's RestService
    /// </summary>
    public class StorageServer : IDisposable
    {
        /// <summary>a folder, file or droppoint (a droppoint has a Url, and its Parent is its folder)</summary>
        private class Element
        {
            public long Id, Size;
            public string Name, Url;
            public Element Parent, Droppoint;
            public StorageUser Owner;
            public bool IsFile, SendEmail;
            public JObject Publish;
        }

        private readonly object _lock = new();
        private readonly HttpListener _listener = new();
        private readonly Dictionary<string, StorageUser> _tokens = new();
        private readonly Dictionary<long, Element> _elements = new();
        private readonly Dictionary<StorageUser, Element> _uploadFolders = new();
        private readonly StorageUser[] _users;
        private long _lastId;

        /// <summary>starts the server on a free port of 127.0.0.1</summary>
        public StorageServer(params StorageUser[] users) : this(0, users)
        {
        }

        /// <summary>starts the server on the given port of 127.0.0.1 (0 picks a free one)</summary>
        public StorageServer(int port, params StorageUser[] users)
        {
            _users = users;
            foreach (var user in users)
            {
                var root = Add(new Element { Name = user.Username, Owner = user });
                _uploadFolders[user] = Add(new Element { Name = "Outlook", Owner = user, Parent = root });
            }

            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            Url = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            Task.Run(async () =>
            {
                // Each request runs on its own task. The loop ends with an exception on Dispose.
                while (true)
                {
                    var context = await _listener.GetContextAsync();
                    _ = Task.Run(() => Handle(context));
                }
            });
        }

        /// <summary>the root url, without a trailing slash</summary>
        public string Url { get; }

        /// <summary>stops the listener</summary>
        public void Dispose() => _listener.Close();

        /// <summary>runs the server alone. Arguments: [port] user:password:quota:mayPublish ...</summary>
        public static void Main(string[] args)
        {
            bool hasPort = int.TryParse(args.FirstOrDefault(), out int port);
            var users = args.Skip(hasPort ? 1 : 0).Select(arg => arg.Split(':'))
                .Select(f => new StorageUser(f[0], f[1], long.Parse(f[2]), bool.Parse(f[3])));
            using (var server = new StorageServer(port, users.ToArray()))
            {
                Console.WriteLine(server.Url);
                // Enter stops the server. With stdin closed it runs until Ctrl+C or kill.
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }
        }

        /// <summary>answers one request with JSON and always closes the response</summary>
        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            object result;
            try
            {
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                lock (_lock)
                {
                    result = Route(context.Request, body.ToArray());
                }
            }
            catch (Exception e)
            {
                response.StatusCode = e.Data["status"] as int? ?? (e is JsonException ? 400 : 500);
                result = new { message = e.Message };
            }

            try
            {
                response.ContentType = "application/json";
                response.Close(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result)), false);
            }
            catch (Exception)
            {
                // The client has gone.
                response.Abort();
            }
        }

        /// <summary>runs the endpoint of the request and returns the object to answer with</summary>
        private object Route(HttpListenerRequest request, byte[] body)
        {
            string route = request.HttpMethod + " " + request.Url.AbsolutePath.Trim('/');
            if (route == "POST oauth/token")
            {
                // The client authenticates with Basic, the user with a url-encoded form body.
                string form = Encoding.UTF8.GetString(body);
                string Field(string key) => Uri.UnescapeDataString(Regex.Match(form, "(?:^|&)" + key + "=([^&]*)").Groups[1].Value.Replace('+', ' '));
                var account = _users.FirstOrDefault(u => u.Username == Field("username") && u.Password == Field("password"));
                if ((request.Headers["Authorization"] ?? "").StartsWith("Basic ") == false || request.QueryString["grant_type"] != "password" || account == null)
                {
                    throw Fail(401, "bad client or user credentials");
                }

                string token = NewToken();
                _tokens[token] = account;
                return new { access_token = token, token_type = "bearer", expires_in = 3600, scope = "read write" };
            }

            if (route.Contains(" rest/") == false)
            {
                throw Fail(404, "not found: " + route);
            }

            if (_tokens.TryGetValue(Regex.Match(request.Headers["Authorization"] ?? "", "^Bearer (.+)").Groups[1].Value, out var user) == false)
            {
                throw Fail(401, "a valid bearer token is required");
            }

            // "PUT rest/files/12/publish" becomes "PUT rest/files/{id}/publish" with id 12.
            var match = Regex.Match(route, @"^(\w+ rest/(\w+)/)(\d{1,18})\b");
            long id = match.Success ? long.Parse(match.Groups[3].Value) : 0;
            bool isFile = match.Groups[2].Value == "files";
            route = match.Success ? match.Groups[1].Value + "{id}" + route.Substring(match.Length) : route;
            switch (route)
            {
                case "GET rest/windowsclient/uploadFolder":
                    var upload = _uploadFolders[user];
                    return new { id = upload.Id, name = upload.Name, path = "/" + upload.Name };
                case "GET rest/files/{id}":
                case "GET rest/folders/{id}":
                    return Info(Find(user, id, isFile));
                case "POST rest/folders/{id}/folders":
                    var parent = Find(user, id, false);
                    return Info(Add(new Element { Name = (string)Json(body)["name"], Owner = user, Parent = parent }));
                case "POST rest/folders/{id}/files":
                    return Upload(request.ContentType, body, user, Find(user, id, false));
                case "PUT rest/files/{id}/publish":
                case "PUT rest/folders/{id}/publish":
                    var element = Find(user, id, isFile);
                    var publish = user.MayPublish ? Json(body) : throw Fail(403, user.Username + " may not publish");
                    // The body is a PublishContent. Publishing again keeps the earlier link.
                    publish["url"] = (string)element.Publish?["url"] ?? Url + "/public/" + NewToken();
                    element.Publish = publish;
                    return new { id = element.Id, sharedLink = publish };
                case "GET rest/files/{id}/publish":
                case "GET rest/folders/{id}/publish":
                    return Find(user, id, isFile).Publish ?? throw Fail(404, id + " is not published");
                case "GET rest/folders/{id}/droppoint":
                    return Droppoint(Find(user, id, false).Droppoint ?? throw Fail(404, id + " has no droppoint"), null);
                case "POST rest/folders/{id}/droppoint":
                    // A folder has one droppoint; creating it again updates it.
                    var folder = Find(user, id, false);
                    var settings = Json(body);
                    folder.Droppoint = folder.Droppoint ?? Add(new Element { Parent = folder, Owner = user, Url = Url + "/drop/" + NewToken() });
                    return Droppoint(folder.Droppoint, settings);
                case "PUT rest/droppoints/{id}":
                    return _elements.TryGetValue(id, out var drop) && drop.Owner == user && drop.Url != null ? Droppoint(drop, Json(body))
                        : throw Fail(404, "droppoint " + id + " not found");
            }

            throw Fail(404, "not found: " + route);
        }

        /// <summary>stores the multipart/form-data part named "file" in the folder, within the quota</summary>
        private object Upload(string contentType, byte[] body, StorageUser user, Element folder)
        {
            // Latin-1 maps each byte to one char, so lengths are byte counts. Each part follows
            // CRLF--boundary; the CRLF put in front makes the first part alike.
            var latin1 = Encoding.GetEncoding(28591);
            string boundary = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)").Groups[1].Value;
            foreach (string part in ("\r\n" + latin1.GetString(body)).Split(new[] { "\r\n--" + boundary }, StringSplitOptions.None))
            {
                int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                string headers = split < 0 ? "" : Encoding.UTF8.GetString(latin1.GetBytes(part.Substring(0, split)));
                if (Parameter(headers, "name") != "file")
                {
                    continue;
                }

                // filename* (RFC 5987: utf-8''percent-encoded) also carries names that are not ASCII.
                string star = Parameter(headers, "filename\\*");
                string fileName = star?.Contains("''") == true ? Uri.UnescapeDataString(star.Substring(star.IndexOf("''") + 2)) : Parameter(headers, "filename");
                long size = part.Length - split - 4;
                long used = _elements.Values.Where(e => e.Owner == user && e.IsFile).Sum(e => e.Size);
                if (used + size > user.Quota)
                {
                    throw Fail(412, "over quota: " + used + " + " + size + " > " + user.Quota + " bytes");
                }

                return Info(Add(new Element { Name = Path.GetFileName(fileName ?? "unnamed"), Owner = user, Parent = folder, IsFile = true, Size = size }));
            }

            throw Fail(400, "no part named \"file\"");
        }

        /// <summary>returns the user's file or folder with the id, or throws 404</summary>
        private Element Find(StorageUser user, long id, bool isFile)
        {
            return _elements.TryGetValue(id, out var e) && e.Owner == user && e.IsFile == isFile && e.Url == null ? e
                : throw Fail(404, (isFile ? "file " : "folder ") + id + " not found");
        }

        /// <summary>gives the element the next id (one counter for all kinds) and keeps it</summary>
        private Element Add(Element element)
        {
            element.Id = ++_lastId;
            _elements[element.Id] = element;
            return element;
        }

        /// <summary>applies the settings (if any; an empty name gets a default) and returns the droppoint's JSON</summary>
        private static object Droppoint(Element drop, JObject settings)
        {
            if (settings != null)
            {
                string name = (string)settings["name"];
                drop.Name = string.IsNullOrWhiteSpace(name) ? "Droppoint " + drop.Parent.Name : name;
                drop.SendEmail = (bool?)settings["sendEmail"] ?? false;
            }

            return new { id = drop.Id, name = drop.Name, url = drop.Url, sendEmail = drop.SendEmail };
        }

        private static object Info(Element e) => new { id = e.Id, name = e.Name, parent = e.Parent == null ? null : new { id = e.Parent.Id, name = e.Parent.Name } };

        /// <summary>reads a Content-Disposition parameter, quoted or not; null if missing</summary>
        private static string Parameter(string headers, string key)
        {
            var match = Regex.Match(headers, ";\\s*" + key + "\\s*=\\s*(?:\"([^\"]*)\"|([^;\\s]*))", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value + match.Groups[2].Value : null;
        }

        private static JObject Json(byte[] body) => JObject.Parse(Encoding.UTF8.GetString(body));

        /// <summary>an error that is answered with the status and {"message": ...}</summary>
        private static Exception Fail(int status, string message) => new Exception(message) { Data = { ["status"] = status } };

        private static string NewToken() => Guid.NewGuid().ToString("N");
    }
}
