// Stand-in for the Tumblr, Instagram and Flickr web services, whose servers can't be reached here.
// A small HTTP server on loopback that serves accounts from a folder: one subfolder per account
// (folder name = user name), one image file per post, the post dated by the file's time, newest
// first. It computes every answer from that folder at request time, with the API shapes the
// engines call, and serves the image files themselves under files/{account}/{file name}.
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace WebServices
{
    /// <summary>
    /// The three services on http://127.0.0.1:{port}/ (port 0 picks a free one): Tumblr API v2 under
    /// tumblr/v2/, Instagram API v1 under instagram/v1/, Flickr REST under flickr/services/rest/.
    /// </summary>
    public class WebServiceStub : IDisposable
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly string _folder;
        private readonly HttpListener _listener = new HttpListener();

        public WebServiceStub(string accountsFolder, int port)
        {
            _folder = accountsFolder;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseAddress = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseAddress);
            _listener.Start();
            new Thread(Serve) {IsBackground = true}.Start();
        }

        public string BaseAddress { get; private set; }

        public void Dispose()
        {
            _listener.Close();
        }

        public static void Main(string[] args)
        {
            using (var stub = new WebServiceStub(args[0], int.Parse(args[1])))
            {
                Console.WriteLine(stub.BaseAddress);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        #region Serving

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(state => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string[] p = context.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
                string path = string.Join("/", p);
                NameValueCollection q = context.Request.QueryString;
                // No API key, client id or other credential is checked on any route here, unlike
                // the real Tumblr, Instagram and Flickr APIs, which refuse calls that lack one.
                if (p.Length == 3 && p[0] == "files")
                {
                    SendFile(response, new FileInfo(Path.Combine(_folder, p[1], p[2])));
                }
                else if (path.StartsWith("tumblr/v2/blog/"))
                {
                    Tumblr(response, p.Skip(3).ToArray(), q);
                }
                else if (path.StartsWith("instagram/v1/users/"))
                {
                    Instagram(response, p.Skip(3).ToArray(), q);
                }
                else if (path == "flickr/services/rest")
                {
                    Flickr(response, q);
                }
                else
                {
                    response.StatusCode = 404;
                }
            }
            catch (Exception)
            {
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }

        private static void SendJson(HttpListenerResponse response, int status, object body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static void SendFile(HttpListenerResponse response, FileInfo file)
        {
            if (file == null || !file.Exists)
            {
                response.StatusCode = 404;
                return;
            }
            byte[] bytes = File.ReadAllBytes(file.FullName);
            switch (file.Extension.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                    response.ContentType = "image/jpeg";
                    break;
                case ".png":
                    response.ContentType = "image/png";
                    break;
                case ".gif":
                    response.ContentType = "image/gif";
                    break;
                default:
                    response.ContentType = "application/octet-stream";
                    break;
            }
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        #endregion

        #region Accounts

        private string FindAccount(Func<string, bool> match)
        {
            return Directory.GetDirectories(_folder).Select(Path.GetFileName).FirstOrDefault(match);
        }

        private FileInfo[] Posts(string account)
        {
            return new DirectoryInfo(Path.Combine(_folder, account)).GetFiles()
                .OrderByDescending(f => f.LastWriteTimeUtc).ThenBy(f => f.Name).ToArray();
        }

        private string ImageUrl(string account, FileInfo file)
        {
            return BaseAddress + "files/" + Uri.EscapeDataString(account) + "/" + Uri.EscapeDataString(file.Name);
        }

        private static long Unix(FileInfo file)
        {
            return (long)(file.LastWriteTimeUtc - Epoch).TotalSeconds;
        }

        /// <summary>
        /// The account's numeric id: the 32-bit FNV-1a hash of its name, as decimal digits.
        /// </summary>
        private static string NumericId(string name)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                hash = (hash ^ b) * 16777619;
            }
            return hash.ToString();
        }

        private static int Int(string value, int defaultValue)
        {
            int result;
            return int.TryParse(value, out result) && result > 0 ? result : defaultValue;
        }

        #endregion

        #region Tumblr API v2

        private void Tumblr(HttpListenerResponse response, string[] p, NameValueCollection q)
        {
            string call = string.Join("/", p.Skip(1));
            string account = FindAccount(a => a.Equals(p[0].Split('.')[0], StringComparison.OrdinalIgnoreCase));
            FileInfo[] posts = account == null ? null : Posts(account);
            if (posts == null || (call != "info" && call != "posts/photo" && call != "avatar/32"))
            {
                SendJson(response, 404, new {meta = new {status = 404, msg = "Not Found"}, response = new object[0]});
                return;
            }
            if (call == "avatar/32")
            {
                // The stub sends the newest post's image file as it is, at whatever size it has,
                // unlike Tumblr, whose avatar call gives the blog's avatar image at the requested
                // size.
                SendFile(response, posts.FirstOrDefault());
                return;
            }
            var meta = new {status = 200, msg = "OK"};
            var blog = new {name = account, title = account, posts = posts.Length, updated = posts.Length == 0 ? 0 : Unix(posts[0]),
                            url = "http://" + account + ".tumblr.com/"};
            if (call == "info")
            {
                SendJson(response, 200, new {meta, response = new {blog}});
                return;
            }
            int offset;
            int.TryParse(q["offset"], out offset);
            var page = posts.Skip(offset).Take(Math.Min(Int(q["limit"], 20), 20)).Select(f =>
            {
                int width = 0, height = 0;
                try
                {
                    using (var image = Image.FromFile(f.FullName))
                    {
                        width = image.Width;
                        height = image.Height;
                    }
                }
                catch (Exception)
                {
                }
                return new {id = long.Parse(NumericId(f.Name)), type = "photo", timestamp = Unix(f),
                            photos = new[] {new {original_size = new {url = ImageUrl(account, f), width, height}}}};
            });
            SendJson(response, 200, new {meta, response = new {blog, posts = page, total_posts = posts.Length}});
        }

        #endregion

        #region Instagram API v1

        private void Instagram(HttpListenerResponse response, string[] p, NameValueCollection q)
        {
            if (p.Length == 1 && p[0] == "search")
            {
                string name = q["q"] ?? "";
                var users = Directory.GetDirectories(_folder).Select(Path.GetFileName)
                    .Where(a => a.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                    .Select(a => new {id = NumericId(a), username = a, full_name = a, profile_picture = Picture(a)});
                SendJson(response, 200, new {meta = new {code = 200}, data = users});
                return;
            }
            string account = FindAccount(a => NumericId(a) == p[0]);
            bool media = p.Length == 3 && p[1] == "media" && p[2] == "recent";
            if (account == null || (p.Length != 1 && !media))
            {
                SendJson(response, 400, new {meta = new {code = 400, error_type = "APINotFoundError", error_message = "this user does not exist"}});
                return;
            }
            FileInfo[] posts = Posts(account);
            if (!media)
            {
                var user = new {id = p[0], username = account, full_name = account, profile_picture = Picture(account),
                                counts = new {media = posts.Length}};
                SendJson(response, 200, new {meta = new {code = 200}, data = user});
                return;
            }
            int count = Int(q["count"], 20);
            var rest = posts.SkipWhile(f => q["max_id"] != null && f.Name != q["max_id"]).Skip(q["max_id"] != null ? 1 : 0).ToArray();
            var page = rest.Take(count).ToArray();
            object pagination = new object();
            if (rest.Length > count)
            {
                string last = page[page.Length - 1].Name;
                string nextUrl = string.Format("{0}instagram/v1/users/{1}/media/recent/?client_id={2}&count={3}&min_timestamp=0&max_id={4}",
                                               BaseAddress, p[0], Uri.EscapeDataString(q["client_id"] ?? ""), count, Uri.EscapeDataString(last));
                pagination = new {next_url = nextUrl, next_max_id = last};
            }
            var data = page.Select(f => new {id = f.Name, type = "image", created_time = Unix(f).ToString(),
                                             images = new {standard_resolution = new {url = ImageUrl(account, f)}}});
            SendJson(response, 200, new {meta = new {code = 200}, data, pagination});
        }

        private string Picture(string account)
        {
            FileInfo newest = Posts(account).FirstOrDefault();
            return newest == null ? "" : ImageUrl(account, newest);
        }

        #endregion

        #region Flickr REST

        private void Flickr(HttpListenerResponse response, NameValueCollection q)
        {
            string account = null;
            switch (q["method"])
            {
                case "flickr.urls.lookupUser":
                    string name = (q["url"] ?? "").TrimEnd('/');
                    name = name.Substring(name.LastIndexOf('/') + 1);
                    account = FindAccount(a => a.Equals(name, StringComparison.OrdinalIgnoreCase));
                    break;
                case "flickr.people.getInfo":
                case "flickr.people.getPublicPhotos":
                    account = FindAccount(a => NumericId(a) + "@N00" == q["user_id"]);
                    break;
            }
            if (account == null)
            {
                SendJson(response, 200, new {stat = "fail", code = 1, message = "User not found"});
                return;
            }
            string nsid = NumericId(account) + "@N00";
            FileInfo[] posts = Posts(account);
            if (q["method"] == "flickr.urls.lookupUser")
            {
                SendJson(response, 200, new {user = new {id = nsid, username = new {_content = account}}, stat = "ok"});
            }
            else if (q["method"] == "flickr.people.getInfo")
            {
                var person = new {id = nsid, nsid, iconserver = "0", iconfarm = 0, username = new {_content = account},
                                  realname = new {_content = account}, photos = new {count = new {_content = posts.Length}}};
                SendJson(response, 200, new {person, stat = "ok"});
            }
            else
            {
                int perPage = Int(q["per_page"], 100);
                int page = Int(q["page"], 1);
                var photo = posts.Skip((page - 1) * perPage).Take(perPage).Select(f => new {id = NumericId(f.Name), title = f.Name,
                                                                                         dateupload = Unix(f).ToString(), url_o = ImageUrl(account, f)});
                var photos = new {page, pages = (posts.Length + perPage - 1) / perPage, perpage = perPage, total = posts.Length, photo};
                SendJson(response, 200, new {photos, stat = "ok"});
            }
        }

        #endregion
    }
}
