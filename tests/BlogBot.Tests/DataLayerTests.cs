/*
 * Tests BlogBotDataLayer on the database that TestEnvironment.Init prepares. The tests cover
 * saving and reloading blog items, moving image links between the pending, downloaded and dead
 * tables with the counts that follow, requeueing and clearing dead links, deleting a blog, and
 * creating the database on first use. xUnit builds a new instance of the class for each test, so
 * each test runs Init and gets its own data layer. Every blog is saved under a fresh Guid, and all
 * lookups go by that id, so rows from other tests don't affect the assertions.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using BlogBot.DataLayer;
using Xunit;

namespace BlogBot.Tests
{
    public class DataLayerTests
    {
        private readonly BlogBotDataLayer _dataLayer;

        public DataLayerTests()
        {
            TestEnvironment.Init();
            _dataLayer = new BlogBotDataLayer();
        }

        private BlogItem SavedBlog()
        {
            // Each call saves a new enabled Instagram blog with a 3x2 avatar under a new Guid, so
            // two calls give two independent blogs, as the delete test needs.
            var blogItem = new BlogItem(Guid.NewGuid(), Enums.BlogTypes.Instagram, "someone", "http://127.0.0.1/someone", "/tmp/someone", true, new Bitmap(3, 2));
            _dataLayer.SaveBlogItem(blogItem);
            return blogItem;
        }

        private BlogItem Load(BlogItem blogItem)
        {
            // This gives null when the blog is gone, which the delete test relies on, and throws
            // if the id was stored twice.
            return _dataLayer.GetAllBlogItems().SingleOrDefault(b => b.Id == blogItem.Id);
        }

        /// <summary>
        /// Pending/downloaded/dead counts of the blog as loaded.
        /// </summary>
        private string Counts(BlogItem blogItem)
        {
            var loaded = Load(blogItem);
            // For example, four added links and no moves give "4/0/0".
            return loaded.PendingImagesCount + "/" + loaded.DownloadedImagesCount + "/" + loaded.DeadLinksCount;
        }

        /// <summary>
        /// Every property but the avatar and the dirty flag, dates to the tick.
        /// </summary>
        private static string Fields(BlogItem blogItem)
        {
            // The avatar is left out because it is compared separately by size and pixel. Dates
            // are written as ticks because DateTime's default text stops at seconds and would hide
            // a lost fraction. A null LastScan reads back as null and prints as an empty value.
            return string.Join("|", typeof(BlogItem).GetProperties().Where(p => p.Name != "Avatar" && p.Name != "IsDirty")
                .Select(p => p.Name + "=" + (p.GetValue(blogItem) is DateTime date ? date.Ticks.ToString() : p.GetValue(blogItem))));
        }

        [Fact]
        public void SavedBlogLoadsBackEqualAndNotDirty_AndAnUpdateIsSaved()
        {
            var avatar = new Bitmap(3, 2);
            avatar.SetPixel(1, 1, Color.Red);
            // TotalPostCount is past the 32-bit range and the DateTime.Now values carry sub-second
            // ticks, so a narrowed column or a rounded date would fail the Fields comparison.
            var blogItem = new BlogItem(Guid.NewGuid(), Enums.BlogTypes.Tumblr, "every field", "http://127.0.0.1/every", "/tmp/every", false, avatar)
            {
                BlogUserId = "12345", Dead = true, LastPostCount = 7, TotalPostCount = 9000000000,
                LastUpdate = DateTime.Now.AddDays(-1), LastScan = DateTime.Now, OnlyDownloadFrom = DateTime.Now.AddDays(-30)
            };
            _dataLayer.SaveBlogItem(blogItem);
            // Saving clears the dirty flag on the item that was passed in, not only on copies
            // loaded later.
            Assert.False(blogItem.IsDirty);

            var loaded = Load(blogItem);
            Assert.Equal(Fields(blogItem), Fields(loaded));
            Assert.False(loaded.IsDirty);
            Assert.Equal(new Size(3, 2), loaded.Avatar.Size);
            // Checking one red pixel shows that the image content survives the round trip, not
            // just its size.
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)loaded.Avatar).GetPixel(1, 1).ToArgb());

            loaded.BlogName = "renamed";
            loaded.Enabled = true;
            loaded.LastScan = null;
            _dataLayer.SaveBlogItem(loaded);
            Assert.Equal(Fields(loaded), Fields(Load(blogItem)));
            // The second save of the same id must update the row: one row remains, not two.
            Assert.Single(_dataLayer.GetAllBlogItems(), b => b.Id == blogItem.Id);
        }

        [Fact]
        public void PendingLinksComeOldestFirst_AndMovesChangeTheCounts()
        {
            var blogItem = SavedBlog();
            var urls = new[] { "http://127.0.0.1/a/1.jpg", "http://127.0.0.1/b/c/2.png", "http://127.0.0.1/3", "http://127.0.0.1/d/4.gif" };
            foreach (var url in urls)
            {
                _dataLayer.AddPendingImageUrl(blogItem, url);
            }
            Assert.Equal("4/0/0", Counts(blogItem));
            // The next pending link is the oldest one added.
            Assert.Equal(urls[0], _dataLayer.GetNextPendingImageUrl(blogItem));

            _dataLayer.MovePendingImageUrlToDownloaded(blogItem, urls[0]);
            Assert.Equal(urls[1], _dataLayer.GetNextPendingImageUrl(blogItem));
            _dataLayer.MovePendingImageUrlToDead(blogItem, urls[1]);
            Assert.Equal(urls[2], _dataLayer.GetNextPendingImageUrl(blogItem));
            Assert.Equal("2/1/1", Counts(blogItem));
            Assert.True(_dataLayer.DownloadedImageUrlExists(blogItem, urls[0]) && _dataLayer.DeadImageUrlExists(blogItem, urls[1]));
            Assert.False(_dataLayer.PendingImageUrlExists(blogItem, urls[0]) || _dataLayer.PendingImageUrlExists(blogItem, urls[1]));

            // a link already in the target table stays there once
            _dataLayer.AddPendingImageUrl(blogItem, urls[0]);
            _dataLayer.MovePendingImageUrlToDownloaded(blogItem, urls[0]);
            // Pending went from 2 to 3 on the re-add and is back to 2, so the pending copy was
            // removed while downloaded kept a single row.
            Assert.Equal("2/1/1", Counts(blogItem));

            _dataLayer.MovePendingImageUrlToDownloaded(blogItem, urls[2]);
            _dataLayer.MovePendingImageUrlToDownloaded(blogItem, urls[3]);
            // When nothing is pending, the result is an empty string, not null.
            Assert.Equal("", _dataLayer.GetNextPendingImageUrl(blogItem));
            Assert.Equal("0/3/1", Counts(blogItem));
        }

        [Fact]
        public void DeadLinksAreRequeuedOrCleared_AndAFailedRequeueChangesNothing()
        {
            var blogItem = SavedBlog();
            var urls = new[] { "http://127.0.0.1/a/1.jpg", "http://127.0.0.1/a/2.jpg", "http://127.0.0.1/a/3.jpg" };
            foreach (var url in urls)
            {
                _dataLayer.AddPendingImageUrl(blogItem, url);
            }
            _dataLayer.MovePendingImageUrlToDead(blogItem, urls[0]);
            _dataLayer.MovePendingImageUrlToDead(blogItem, urls[1]);
            Assert.Equal("1/0/2", Counts(blogItem));

            _dataLayer.RequeueDeadLinks(blogItem);
            // Both dead links are back in pending, next to the one that never left it: 3/0/0.
            Assert.Equal("3/0/0", Counts(blogItem));
            Assert.All(urls, url => Assert.True(_dataLayer.PendingImageUrlExists(blogItem, url)));

            _dataLayer.MovePendingImageUrlToDead(blogItem, urls[0]);
            _dataLayer.MovePendingImageUrlToDead(blogItem, urls[1]);
            _dataLayer.ClearDeadLinks(blogItem);
            // ClearDeadLinks deletes the dead rows without requeueing them, so only urls[2]
            // remains, as pending.
            Assert.Equal("1/0/0", Counts(blogItem));

            // a dead link that is pending again makes the requeue's insert fail: its own error
            // surfaces (not a commit after the rollback) and both tables stay as they were
            _dataLayer.MovePendingImageUrlToDead(blogItem, urls[2]);
            _dataLayer.AddPendingImageUrl(blogItem, urls[2]);
            // Assert.Throws requires the exact type Exception, not a subclass of it.
            var exception = Assert.Throws<Exception>(() => _dataLayer.RequeueDeadLinks(blogItem));
            Assert.Contains(BlogItemSqlBuilder.MoveAllDeadLinksToPendingQuery, exception.Message);
            // Pending still holds urls[2] and dead still holds urls[2], so the failed requeue left
            // 1/0/1 untouched.
            Assert.Equal("1/0/1", Counts(blogItem));
        }

        [Fact]
        public void DeleteRemovesTheBlogAndItsLinksOnly()
        {
            var blogItem = SavedBlog();
            var other = SavedBlog();
            var urls = new[] { "http://127.0.0.1/a/1.jpg", "http://127.0.0.1/a/2.jpg", "http://127.0.0.1/a/3.jpg" };
            foreach (var url in urls)
            {
                _dataLayer.AddPendingImageUrl(blogItem, url);
                _dataLayer.AddPendingImageUrl(other, url);
            }
            _dataLayer.MovePendingImageUrlToDownloaded(blogItem, urls[0]);
            _dataLayer.MovePendingImageUrlToDead(blogItem, urls[1]);

            _dataLayer.DeleteBlogItem(blogItem);
            Assert.Null(Load(blogItem));
            Assert.All(urls, url => Assert.False(_dataLayer.PendingImageUrlExists(blogItem, url) || _dataLayer.DownloadedImageUrlExists(blogItem, url) || _dataLayer.DeadImageUrlExists(blogItem, url)));
            // The other blog shares the same URLs but keeps its three pending links.
            Assert.Equal("3/0/0", Counts(other));
        }

        [Fact]
        public void FirstUseOnAnEmptyApplicationDataFolderCreatesTheDatabase()
        {
            var appData = Directory.CreateDirectory(Path.Combine(TestEnvironment.AppData, "empty")).FullName;
            // On Mono the application-data folder follows XDG_CONFIG_HOME, so the data layer looks
            // in this empty folder and must create BlogBot/BlogBot.sdf there.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            try
            {
                Assert.Empty(new BlogBotDataLayer().GetAllBlogItems());
                var fileName = Path.Combine(appData, "BlogBot", "BlogBot.sdf");
                Assert.True(File.Exists(fileName));
                using (var database = new DatabaseHelper("Data Source=" + fileName))
                {
                    // A new database gets an Info row whose Version is "1".
                    Assert.Equal("1", database.ExecuteScalar<string>("SELECT [Value] FROM [Info] WHERE [Key]='Version'"));
                }
            }
            finally
            {
                // The variable is set back so that later tests use the shared test database again.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", TestEnvironment.AppData);
            }
        }
    }
}
