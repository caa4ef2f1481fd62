/*
 * Runs the Tumblr and Flickr engines from EngineHelper.GetEngine against a WebServiceStub that
 * serves accounts made in a temporary root, with downloads going to a second temporary folder.
 * Each instance starts its own stub, which repoints the API-address settings. Dispose stops the
 * stub, reloads the settings to undo that change and deletes both folders. Each test builds an
 * account with TestAccounts.MakeAccount and creates a BlogItem from a URL or a bare name. It then
 * calls CheckUrl, StartScan with its RunDone event, or DoScan, and checks the blog's fields
 * together with the data layer's downloaded and pending URL records.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using BlogBot.Engines;
using BlogBot.Helpers;
using BlogBot.Properties;
using WebServices;
using Xunit;

namespace BlogBot.Tests
{
    /// <summary>
    /// The Tumblr and Flickr engines against the web-service stand-in: CheckUrl, a scan with its
    /// download, and the "only new posts" rule over two pages.
    /// </summary>
    public class TumblrFlickrEngineTests : IDisposable
    {
        private readonly string _root = TestAccounts.NewRoot();
        private readonly string _downloads = TestAccounts.NewRoot();
        private readonly WebServiceStub _stub;

        public TumblrFlickrEngineTests()
        {
            TestEnvironment.Init();
            _stub = TestAccounts.StartStub(_root);
        }

        public void Dispose()
        {
            _stub.Dispose();
            // Reload discards the in-memory addresses set by StartStub, so a later test does not
            // reach a stopped stub.
            Settings.Default.Reload();
            Directory.Delete(_root, true);
            Directory.Delete(_downloads, true);
        }

        private BlogItem NewBlog(Enums.BlogTypes type, string address)
        {
            // The name starts empty, and CheckUrl is expected to fill it in. Every blog downloads
            // into the shared _downloads folder.
            return new BlogItem(Guid.NewGuid(), type, "", address, _downloads, true, null);
        }

        private string ImageUrl(int index)
        {
            // Must give exactly the URL the stub serves, because the data-layer lookups match the
            // string. Like MakeAccount, an even index gives .jpg and an odd one .png, so index 1
            // is sunset_1.png.
            return _stub.BaseAddress + "files/sunset/sunset_" + index + (index % 2 == 0 ? ".jpg" : ".png");
        }

        private static void Scan(BlogItem blog)
        {
            // The tests assert right after DoScan returns. WorkerReportsProgress is set because
            // BackgroundWorker.ReportProgress throws when it is false.
            EngineHelper.GetEngine(blog.BlogType).DoScan(blog, new BackgroundWorker {WorkerReportsProgress = true});
        }

        [Theory]
        [InlineData(Enums.BlogTypes.Tumblr, "http://{0}.tumblr.com/")]
        [InlineData(Enums.BlogTypes.Tumblr, "{0}")]
        [InlineData(Enums.BlogTypes.Flickr, "https://www.flickr.com/photos/{0}/")]
        [InlineData(Enums.BlogTypes.Flickr, "{0}")]
        public void CheckUrlReadsTheAccountAndMarksAnUnknownOneDead(Enums.BlogTypes type, string address)
        {
            TestAccounts.MakeAccount(_root, "sunset", 3);
            DefaultEngine engine = EngineHelper.GetEngine(type);
            BlogItem blog = NewBlog(type, string.Format(address, "sunset"));
            // Kept for a reference comparison: CheckUrl replaces the avatar only when the service
            // provides one.
            Image builtIn = blog.Avatar;

            engine.CheckUrl(blog, true);

            Assert.False(blog.Dead);
            Assert.Equal("sunset", blog.BlogName);
            Assert.Equal(3, blog.TotalPostCount);
            // The blog stores the newest post date in local time, hence ToLocalTime on the UTC
            // constant.
            Assert.Equal(TestAccounts.NewestPostUtc.ToLocalTime(), blog.LastUpdate);
            // Tumblr serves an avatar; the stand-in's Flickr user has no buddy icon (iconserver 0).
            if (type == Enums.BlogTypes.Tumblr)
            {
                Assert.NotSame(builtIn, blog.Avatar);
                Assert.Equal(new Size(32, 32), blog.Avatar.Size);
            }
            else
            {
                Assert.Same(builtIn, blog.Avatar);
            }

            BlogItem unknown = NewBlog(type, string.Format(address, "nobody"));
            // An address with no account folder under the root must leave the blog marked dead.
            engine.CheckUrl(unknown, true);
            Assert.True(unknown.Dead);
        }

        [Theory]
        [InlineData(Enums.BlogTypes.Tumblr)]
        [InlineData(Enums.BlogTypes.Flickr)]
        public void ScanThenDownloadFetchesEveryPostOnce(Enums.BlogTypes type)
        {
            TestAccounts.MakeAccount(_root, "sunset", 3);
            BlogItem blog = NewBlog(type, "sunset");
            DefaultEngine engine = EngineHelper.GetEngine(type);
            using (var done = new ManualResetEvent(false))
            {
                // StartScan returns before the run finishes. RunDone releases the waiting thread,
                // and the 60-second limit fails the test if the run never ends.
                engine.RunDone += (sender, args) => done.Set();
                engine.StartScan(blog);
                Assert.True(done.WaitOne(60000));
            }

            Assert.Equal(new[] {"sunset_0.jpg", "sunset_1.png", "sunset_2.jpg"},
                         Directory.GetFiles(_downloads).Select(Path.GetFileName).OrderBy(name => name));
            var dataLayer = new BlogBotDataLayer();
            // Each of the three URLs must be recorded as downloaded, and this record is what lets
            // the second scan skip them.
            Assert.All(Enumerable.Range(0, 3), i => Assert.True(dataLayer.DownloadedImageUrlExists(blog, ImageUrl(i))));
            Assert.Equal(3, blog.DownloadedImagesCount);

            // A second scan of the same account queues nothing, because all three URLs are already
            // recorded as downloaded.
            Scan(blog);
            Assert.Equal(0, blog.PendingImagesCount);
        }

        [Theory]
        [InlineData(Enums.BlogTypes.Tumblr)]
        [InlineData(Enums.BlogTypes.Flickr)]
        public void OnlyNewPostsQueuesNoOlderPostAcrossPages(Enums.BlogTypes type)
        {
            // Posts 0..21 (a full page of 20 and two on the next) are new, 22..24 are older.
            TestAccounts.MakeAccount(_root, "sunset", 25);
            BlogItem blog = NewBlog(type, "sunset");
            // Post 21 carries exactly the cutoff date and still counts as new, so the cutoff is
            // inclusive: URLs 0 to 21 are queued, 22 pending in all.
            blog.OnlyDownloadFrom = TestAccounts.PostDateUtc(21).ToLocalTime();

            Scan(blog);

            var dataLayer = new BlogBotDataLayer();
            // Checks all 25 URLs both ways: indexes up to 21 must be queued and 22 to 24 must not
            // be, across the page break after post 19.
            Assert.All(Enumerable.Range(0, 25), i => Assert.Equal(i <= 21, dataLayer.PendingImageUrlExists(blog, ImageUrl(i))));
            Assert.Equal(22, blog.PendingImagesCount);
        }
    }
}
