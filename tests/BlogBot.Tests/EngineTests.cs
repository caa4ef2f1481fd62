/*
 * Runs the Instagram engine against WebServiceStub, which serves account folders that TestAccounts
 * writes to a fresh root for each test; downloads go to a second fresh root. Most tests call the
 * engine's scan and download synchronously through Run and then check the files, the data layer's
 * link tables and the blog's counts. Two slow tests work differently: one starts a real scan and
 * waits for RunDone while another connection holds a database write lock, and one points a
 * download at a raw TCP listener that never answers. Dispose stops the stub, reloads the settings
 * that tests change and deletes both roots.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BlogBot.DataLayer;
using BlogBot.Engines;
using BlogBot.Helpers;
using BlogBot.Properties;
using WebServices;
using Xunit;

namespace BlogBot.Tests
{
    /// <summary>
    /// The Instagram engine and the download loop, through EngineHelper, against the web-service
    /// stand-in with an account "alice" of three posts.
    /// </summary>
    public class EngineTests : IDisposable
    {
        private readonly string _root;
        private readonly string _downloads;
        private readonly WebServiceStub _stub;

        public EngineTests()
        {
            TestEnvironment.Init();
            // Account folders and downloads are kept in separate roots, so the stub never serves a
            // downloaded file.
            _root = TestAccounts.NewRoot();
            _downloads = TestAccounts.NewRoot();
            TestAccounts.MakeAccount(_root, "alice", 3);
            _stub = TestAccounts.StartStub(_root);
        }

        public void Dispose()
        {
            _stub.Dispose();
            // Reload discards the unsaved setting changes that tests make, such as
            // DownloadJpgFiles and TimeoutAction.
            Settings.Default.Reload();
            Directory.Delete(_root, true);
            Directory.Delete(_downloads, true);
        }

        private BlogItem NewBlog(string name)
        {
            string folder = Path.Combine(_downloads, name);
            Directory.CreateDirectory(folder);
            // Only the URL names the account; BlogName and the counts start unset, and the engine
            // fills them in.
            return new BlogItem {Id = Guid.NewGuid(), BlogType = Enums.BlogTypes.Instagram, BlogUrl = "http://instagram.com/" + name, DownloadFolder = folder, Enabled = true};
        }

        private string ImageUrl(string fileName)
        {
            // This matches the stub's own image URLs for alice, because neither the account nor
            // the file names need escaping.
            return _stub.BaseAddress + "files/alice/" + fileName;
        }

        /// <summary>
        /// Scans (when asked) and downloads on a worker that is not running, so the reports arrive
        /// on this thread; an error question is answered with Abort instead of waiting.
        /// </summary>
        private static List<RunProgressReportEventArgs> Run(BlogItem blogItem, bool scan, bool download)
        {
            var reports = new List<RunProgressReportEventArgs>();
            DefaultEngine engine = EngineHelper.GetEngine(Enums.BlogTypes.Instagram);
            var worker = new BackgroundWorker {WorkerReportsProgress = true, WorkerSupportsCancellation = true};
            worker.ProgressChanged += (sender, e) =>
            {
                var args = (RunProgressReportEventArgs)e.UserState;
                reports.Add(args);
                if (args.ReportType == Enums.ProgressReportType.DownloadError || args.ReportType == Enums.ProgressReportType.Timeout)
                {
                    args.ErrorResolution = DialogResult.Abort;
                }
            };
            if (scan)
            {
                engine.DoScan(blogItem, worker);
            }
            if (download)
            {
                engine.DoDownload(blogItem, worker);
            }
            return reports;
        }

        [Fact]
        public void CheckUrlReadsTheAccountAndMarksAnUnknownOneDead()
        {
            DefaultEngine engine = EngineHelper.GetEngine(Enums.BlogTypes.Instagram);
            var blog = NewBlog("alice");
            engine.CheckUrl(blog, true);
            Assert.False(blog.Dead);
            Assert.Equal("alice", blog.BlogName);
            Assert.Equal(3, blog.TotalPostCount);
            // LastUpdate is the newest post's file time, read back in local time.
            Assert.Equal(TestAccounts.NewestPostUtc.ToLocalTime(), blog.LastUpdate);
            Assert.Equal(32, blog.Avatar.Width);

            var unknown = NewBlog("nobody");
            engine.CheckUrl(unknown, false);
            Assert.True(unknown.Dead);
            var gone = NewBlog("alice");
            // The stored user id matches no account, so the blog is marked dead even though its
            // URL names alice.
            gone.BlogUserId = "1";
            engine.CheckUrl(gone, false);
            Assert.True(gone.Dead);
        }

        [Fact]
        public void ScanThenDownloadFetchesEveryPostOnce()
        {
            var blog = NewBlog("alice");
            blog.BlogName = "Alice's photos";
            var reports = Run(blog, true, true);
            // A name the user has already set is kept through the scan and the download.
            Assert.Equal("Alice's photos", blog.BlogName);
            // The largest scanning count is 3, one for each of alice's posts.
            Assert.Equal(3, reports.FindAll(r => r.ReportType == Enums.ProgressReportType.ScanningProgress).ConvertAll(r => r.CurrentCount).Max());
            var dataLayer = new BlogBotDataLayer();
            foreach (string source in Directory.GetFiles(Path.Combine(_root, "alice")))
            {
                string name = Path.GetFileName(source);
                // Each post is saved under its own file name, byte for byte, and its link is
                // recorded as downloaded.
                Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(Path.Combine(blog.DownloadFolder, name)));
                Assert.True(dataLayer.DownloadedImageUrlExists(blog, ImageUrl(name)));
            }
            Assert.Equal(3, blog.DownloadedImagesCount);
            Assert.Equal(0, blog.PendingImagesCount);

            // A second scan queues nothing, because every link is already in the downloaded table.
            Run(blog, true, false);
            Assert.Equal(0, blog.PendingImagesCount);
            Assert.False(dataLayer.PendingImageUrlExists(blog, ImageUrl("alice_0.jpg")));
        }

        [Fact]
        public void OnlyNewPostsQueuesNoOlderPostUnlessAFullScanIsForced()
        {
            var blog = NewBlog("alice");
            // The cutoff is one hour before the newest post, so only alice_0, the newest, falls
            // after it.
            blog.OnlyDownloadFrom = TestAccounts.NewestPostUtc.ToLocalTime().AddHours(-1);
            Run(blog, true, false);
            var dataLayer = new BlogBotDataLayer();
            Assert.Equal(1, blog.PendingImagesCount);
            Assert.True(dataLayer.PendingImageUrlExists(blog, ImageUrl("alice_0.jpg")));
            Assert.False(dataLayer.PendingImageUrlExists(blog, ImageUrl("alice_1.png")));

            blog.ForceFullScan = true;
            Run(blog, true, false);
            // A forced full scan ignores the cutoff and adds the two older posts to the one
            // already queued.
            Assert.Equal(3, blog.PendingImagesCount);
        }

        [Fact]
        public void AnImageThatIsNotFoundBecomesADeadLink_AndAnUnknownHostStaysPendingAndEndsTheRun()
        {
            var blog = NewBlog("alice");
            Run(blog, true, false);
            // With the file gone, the stub answers 404 for its URL.
            File.Delete(Path.Combine(_root, "alice", "alice_1.png"));
            Run(blog, false, true);
            Assert.True(new BlogBotDataLayer().DeadImageUrlExists(blog, ImageUrl("alice_1.png")));
            Assert.False(File.Exists(Path.Combine(blog.DownloadFolder, "alice_1.png")));
            Assert.Equal(1, blog.DeadLinksCount);
            Assert.Equal(2, blog.DownloadedImagesCount);
            Assert.Equal(0, blog.PendingImagesCount);

            // Names under the .invalid domain never resolve, so this download fails at name
            // lookup.
            string unknown = "http://unknown-host.invalid/x.jpg";
            new BlogBotDataLayer().AddPendingImageUrl(blog, unknown);
            // The item's count is set by hand to match the one row just queued.
            blog.PendingImagesCount = 1;
            var run = Task.Run(() => Run(blog, false, true));
            // The 60 s wait makes a hung run fail the test instead of blocking it.
            Assert.True(run.Wait(TimeSpan.FromSeconds(60)));
            // The run ends on a PossibleNetworkError report, and the link stays pending rather
            // than being marked dead.
            Assert.Equal(Enums.ProgressReportType.PossibleNetworkError, run.Result.Last().ReportType);
            Assert.True(new BlogBotDataLayer().PendingImageUrlExists(blog, unknown));
            Assert.Equal(1, blog.PendingImagesCount);
        }

        /// <summary>
        /// Slow (about 30 s): the scan waits for SQLite's busy timeout before its insert fails.
        /// </summary>
        [Fact]
        [Trait("Category", "Slow")]
        public void AnErrorThatEndsTheWorkerIsReportedBeforeRunDone()
        {
            DefaultEngine engine = EngineHelper.GetEngine(Enums.BlogTypes.Instagram);
            var reports = new List<RunProgressReportEventArgs>();
            var done = new ManualResetEvent(false);
            // Reports arrive on the engine's worker thread, so the list is locked both here and
            // when it is read.
            engine.RunProgressReport += (sender, args) =>
            {
                lock (reports)
                {
                    reports.Add(args);
                }
            };
            engine.RunDone += (sender, args) => done.Set();
            // made by the program's first use, before the other copy opens it
            new BlogBotDataLayer();
            // another copy of the program holds a write on the database while the scan queues links
            using (var other = new DatabaseHelper("Data Source=" + Path.Combine(TestEnvironment.AppData, "BlogBot", "BlogBot.sdf")))
            {
                // The transaction plus a DELETE that matches no rows takes SQLite's write lock
                // without changing any data, so the scan's inserts wait and then fail.
                other.CreateTransaction();
                other.ExecuteNonQuery("DELETE FROM [Pending] WHERE 1 = 0");
                engine.StartScan(NewBlog("alice"));
                // 90 s leaves room for the roughly 30 s busy timeout and the rest of the scan.
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(90)));
            }
            lock (reports)
            {
                // There is exactly one DownloadAborted report, and its exception names the lock as
                // the cause.
                var aborted = reports.Single(r => r.ReportType == Enums.ProgressReportType.DownloadAborted);
                Assert.Contains("locked", aborted.Exception.ToString());
            }
        }

        [Fact]
        public void AFileTypeSwitchedOffIsNotFetched()
        {
            // JPG downloads are switched off, so of alice's posts only alice_1.png is fetched.
            Settings.Default.DownloadJpgFiles = false;
            var blog = NewBlog("alice");
            Run(blog, true, true);
            Assert.False(File.Exists(Path.Combine(blog.DownloadFolder, "alice_0.jpg")));
            Assert.False(File.Exists(Path.Combine(blog.DownloadFolder, "alice_2.jpg")));
            Assert.True(File.Exists(Path.Combine(blog.DownloadFolder, "alice_1.png")));
            // The skipped JPG links are not left pending.
            Assert.Equal(0, blog.PendingImagesCount);
        }

        [Fact]
        public void TheFreeVersionStopsAfterMaxDownloads()
        {
            // dave has one post more than the limit, so one link must remain pending after the
            // run.
            TestAccounts.MakeAccount(_root, "dave", Limitations.MaxDownloads + 1);
            var blog = NewBlog("dave");
            Run(blog, true, true);
            Assert.Equal(Limitations.MaxDownloads, blog.DownloadedImagesCount);
            Assert.Equal(1, blog.PendingImagesCount);
            Assert.Equal(Limitations.MaxDownloads, Directory.GetFiles(blog.DownloadFolder).Length);
        }

        /// <summary>
        /// Slow (about 375 s): the first attempt waits for HttpWebRequest's default timeout (100 s),
        /// then the ten automatic retries add their growing timeouts and pauses (165 s + 110 s).
        /// </summary>
        [Fact]
        [Trait("Category", "Slow")]
        public void ADownloadThatNeverAnswersIsRetriedTenTimesThenMarkedDead()
        {
            Settings.Default.TimeoutAction = "Handle";
            // The listener accepts connections but never reads or writes on them, so every request
            // times out. The kept clients hold their connections open until the count is taken.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var clients = new List<TcpClient>();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        lock (clients)
                        {
                            clients.Add(client);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }) {IsBackground = true}.Start();
            var blog = NewBlog("alice");
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/never.jpg";
            var dataLayer = new BlogBotDataLayer();
            dataLayer.AddPendingImageUrl(blog, url);
            blog.PendingImagesCount = 1;
            // Mono keeps a timed-out connection busy, so with the default limit of two the later
            // attempts would queue behind the first two and never reach the listener.
            ServicePointManager.FindServicePoint(new Uri(url)).ConnectionLimit = 20;

            Run(blog, false, true);
            // Stopping the listener makes AcceptTcpClient throw, which ends the accept thread
            // through its empty catch.
            listener.Stop();
            lock (clients)
            {
                // Each attempt opens its own connection: the first attempt plus each automatic
                // retry.
                Assert.Equal(1 + DefaultEngine.NumberOfAutoretries, clients.Count);
                clients.ForEach(c => c.Close());
            }
            Assert.True(dataLayer.DeadImageUrlExists(blog, url));
            Assert.False(dataLayer.PendingImageUrlExists(blog, url));
            Assert.Equal(1, blog.DeadLinksCount);
            Assert.Equal(0, blog.PendingImagesCount);
        }
    }
}
