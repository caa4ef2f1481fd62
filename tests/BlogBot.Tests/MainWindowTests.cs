/*
 * Drives MainForm and MainListViewItem directly: stored blogs appear at start, each progress
 * report type sets a row's status text, and Update and Full scan runs download from a
 * WebServiceStub into temporary folders. Each instance calls TestEnvironment.Init, so the shared
 * database sits under the test application-data folder before any blog is saved. The run tests
 * first show the form and install WindowContext so callbacks posted during the run reach the
 * form's thread. They then leave only their own blog enabled and click a button. WaitForRun pumps
 * messages until UpdateButton is enabled again, and the test then checks files, stored counts and
 * list columns.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BlogBot.Engines;
using BlogBot.Properties;
using Xunit;

namespace BlogBot.Tests
{
    /// <summary>
    /// The main window: the stored blogs at start, the status shown per progress report, and an
    /// Update run against the web-service stand-in.
    /// </summary>
    public class MainWindowTests
    {
        public MainWindowTests()
        {
            // Init has an empty body. Calling it forces TestEnvironment's static constructor to
            // run, which sets XDG_CONFIG_HOME to a fresh temporary folder first.
            TestEnvironment.Init();
        }

        private static BlogItem SaveBlog(string name, string folder)
        {
            // The blog is written to the database before any MainForm is built, so the form loads
            // it. A new GUID keeps it apart from blogs left by earlier tests in the shared
            // database.
            var blogItem = new BlogItem(Guid.NewGuid(), Enums.BlogTypes.Instagram, name, name, folder, true, null);
            new BlogBotDataLayer().SaveBlogItem(blogItem);
            return blogItem;
        }

        [Fact]
        public void ListsStoredBlogsAtStart()
        {
            // The random suffix keeps the name unique among blogs stored by other tests.
            var blogItem = SaveBlog("listed" + Guid.NewGuid().ToString("N"), Path.GetTempPath());
            using (var form = new MainForm())
            {
                // Single by Id picks this test's row among the other stored blogs, and it fails if
                // the row is missing or listed twice.
                var item = form.BlogListView.Items.Cast<MainListViewItem>().Single(i => i.MyBlogItem.Id == blogItem.Id);
                Assert.Equal(blogItem.BlogName, item.Text);
                // Column 1 shows the blog type by its name.
                Assert.Equal("Instagram", item.SubItems[1].Text);
            }
        }

        /// <summary>
        /// Each row gives a report type, the resource name whose text the status must equal, and
        /// the format arguments for that text. PossibleNetworkError and DownloadError expect the
        /// same text.
        /// </summary>
        [Theory]
        [InlineData(Enums.ProgressReportType.ScanningProgress, "MainListViewItemScanningPostStatus", 3L, 7L)]
        [InlineData(Enums.ProgressReportType.DownloadingImage, "MainListViewItemDownloadingImageStatus", "a.jpg")]
        [InlineData(Enums.ProgressReportType.ImageDownloaded, "MainListViewItemDownloadedImageStatus", "a.jpg")]
        [InlineData(Enums.ProgressReportType.ScanAborted, "MainListViewItemScanAbortedStatus")]
        [InlineData(Enums.ProgressReportType.DownloadAborted, "MainListViewItemDownloadAbortedStatus", "boom")]
        [InlineData(Enums.ProgressReportType.RunPaused, "MainListViewItemPausedStatus")]
        [InlineData(Enums.ProgressReportType.Timeout, "MainListViewItemDownloadTimeoutStatus", "a.jpg")]
        [InlineData(Enums.ProgressReportType.PossibleNetworkError, "MainListViewItemDownloadErrorStatus", "boom")]
        [InlineData(Enums.ProgressReportType.DownloadError, "MainListViewItemDownloadErrorStatus", "boom")]
        [InlineData(Enums.ProgressReportType.Retrying, "MainListViewItemRetryingStatus", "a.jpg")]
        public void ProgressReportSetsStatus(Enums.ProgressReportType reportType, string textName, params object[] textArgs)
        {
            var item = new MainListViewItem(new BlogItem {BlogName = "b", PendingImagesCount = 2});
            // Every field is filled at once so each report type can pick the one it uses: 3 and 7
            // for scanning, "a.jpg" for file events and the message "boom" for errors.
            var args = new RunProgressReportEventArgs(reportType) {FileName = "a.jpg", Exception = new Exception("boom"), CurrentCount = 3, TotalCount = 7};
            item.UpdateStatus(args);
            Assert.Equal(string.Format(Resources.ResourceManager.GetString(textName), textArgs), item.Status);
            // Column 3 must show the pending count, 2, whatever the report type.
            Assert.Equal("2", item.SubItems[3].Text);
        }

        /// <summary>
        /// Posts to the window's own thread. Mono's WindowsFormsSynchronizationContext posts to the thread
        /// that made the first control, and xUnit may run this test class on another thread.
        /// </summary>
        private class WindowContext : SynchronizationContext
        {
            private readonly Control _window;

            public WindowContext(Control window)
            {
                _window = window;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                // BeginInvoke queues the callback on the thread that owns the window's handle and
                // returns at once, and the DoEvents loop in WaitForRun then runs it. Send is not
                // overridden, so it keeps the base behaviour of running on the calling thread.
                _window.BeginInvoke(d, new[] {state});
            }
        }

        /// <summary>
        /// Shows the window and returns the blog's row; blogs stored by other tests stay out of its runs.
        /// </summary>
        private static MainListViewItem ShowWithOnlyEnabled(MainForm form, BlogItem blogItem)
        {
            // The run reports through the window's message loop, as under Application.Run. The dialogs that
            // the window opens would otherwise put Mono's own context back.
            form.Show();
            // Set after Show, so the handle that BeginInvoke needs already exists.
            SynchronizationContext.SetSynchronizationContext(new WindowContext(form));
            // Keeps WinForms from installing its own context again when the window opens dialogs.
            // The Disposed handler sets the flag back to true so later tests get the usual
            // behaviour.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            form.Disposed += (sender, e) => WindowsFormsSynchronizationContext.AutoInstall = true;
            var item = form.BlogListView.Items.Cast<MainListViewItem>().Single(i => i.MyBlogItem.Id == blogItem.Id);
            foreach (MainListViewItem other in form.BlogListView.Items)
            {
                // Only this test's blog stays enabled, so the run skips blogs that other tests
                // left in the database. Only the in-memory items change.
                other.MyBlogItem.Enabled = other == item;
            }
            return item;
        }

        /// <summary>
        /// Waits, through the window's message loop, until the run started by Update ends.
        /// </summary>
        private static void WaitForRun(MainForm form)
        {
            // The button must be disabled right after the click. Otherwise the loop below would
            // exit at once, before the run had started.
            Assert.False(form.UpdateButton.Enabled);
            var deadline = DateTime.Now.AddSeconds(60);
            while (!form.UpdateButton.Enabled && DateTime.Now < deadline)
            {
                // DoEvents runs the callbacks posted through WindowContext, including the one that
                // re-enables the button. The 60-second deadline limits a run that hangs, and the
                // assert below then fails the test.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(form.UpdateButton.Enabled);
        }

        [Fact]
        public void UpdateDownloadsEnabledBlogsAndSavesCounts()
        {
            string root = TestAccounts.NewRoot();
            // The stub serves walker_0.jpg, walker_1.png and walker_2.jpg from root/walker, while
            // the blog downloads into a separate folder under the same root.
            TestAccounts.MakeAccount(root, "walker", 3);
            string folder = Path.Combine(root, "downloads", "walker");
            var blogItem = SaveBlog("walker", folder);
            using (TestAccounts.StartStub(root))
            using (var form = new MainForm())
            {
                var item = ShowWithOnlyEnabled(form, blogItem);
                form.UpdateButton.PerformClick();
                WaitForRun(form);
                Assert.Equal(3, Directory.GetFiles(folder).Length);
                var saved = new BlogBotDataLayer().GetAllBlogItems().Single(b => b.Id == blogItem.Id);
                Assert.Equal(3, saved.DownloadedImagesCount);
                Assert.Equal(0, saved.PendingImagesCount);
                Assert.NotNull(saved.LastScan);
                // Column 4 shows the downloaded count, which must agree with the three files and
                // the stored DownloadedImagesCount.
                Assert.Equal("3", item.SubItems[4].Text);
                Assert.Contains(string.Format(Resources.MainFormUpdateDoneReportText, 3), form.RunStatusLabel.Text);
            }
        }

        [Fact]
        public void FullScanAsksFirstThenQueuesOlderPostsOrFetchesMissingFilesAgain()
        {
            string root = TestAccounts.NewRoot();
            TestAccounts.MakeAccount(root, "archive", 3);
            string folder = Path.Combine(root, "downloads", "archive");
            var blogItem = SaveBlog("archive", folder);
            // Added with "only posts published from now on": every post of the account is older.
            blogItem.OnlyDownloadFrom = DateTime.Now;
            // Saved again so the form reads the cutoff together with the rest of the blog.
            new BlogBotDataLayer().SaveBlogItem(blogItem);
            using (TestAccounts.StartStub(root))
            using (var form = new MainForm())
            {
                var item = ShowWithOnlyEnabled(form, blogItem);
                // With no row selected, the click may only open the no-blogs dialog. The list
                // compared holds the captions of the dialogs opened during the click.
                Assert.Equal(new[] { Resources.MainFormNoBlogsSelectedCaption }, WizardAndDialogTests.Dialogs(() => form.FullScanButton.PerformClick()));
                item.Selected = true;
                // Once the row is selected, the full-scan option dialog opens. Without a given
                // answer the click starts no run, so UpdateButton stays enabled and ForceFullScan
                // stays unset.
                Assert.Equal(new[] { Resources.MainFormFullScanOptionCaption }, WizardAndDialogTests.Dialogs(() => form.FullScanButton.PerformClick()));
                Assert.True(form.UpdateButton.Enabled);
                Assert.False(item.MyBlogItem.ForceFullScan);

                // No: the older posts are queued and downloaded.
                WizardAndDialogTests.Dialogs(() => form.FullScanButton.PerformClick(), DialogResult.No);
                // A disabled FullScanButton right after the answer shows that a run has started.
                Assert.False(form.FullScanButton.Enabled);
                WaitForRun(form);
                Assert.Equal(3, Directory.GetFiles(folder).Length);
                Assert.False(item.MyBlogItem.ForceFullScan);

                // Yes: the links already downloaded are queued again, and only the missing files are fetched.
                string kept = Path.Combine(folder, "archive_0.jpg");
                // The final assert requires this timestamp to be unchanged, while the count of 3
                // requires the two deleted files to be back.
                File.SetLastWriteTimeUtc(kept, TestAccounts.NewestPostUtc);
                File.Delete(Path.Combine(folder, "archive_1.png"));
                File.Delete(Path.Combine(folder, "archive_2.jpg"));
                WizardAndDialogTests.Dialogs(() => form.FullScanButton.PerformClick(), DialogResult.Yes);
                WaitForRun(form);
                Assert.Equal(3, Directory.GetFiles(folder).Length);
                Assert.Equal(TestAccounts.NewestPostUtc, File.GetLastWriteTimeUtc(kept));
                // The flag is expected to be cleared once the run ends.
                Assert.False(item.MyBlogItem.FullScanDownloadAll);
                var saved = new BlogBotDataLayer().GetAllBlogItems().Single(b => b.Id == blogItem.Id);
                // Pending 0 and downloaded 3: fetching the two missing files again does not raise
                // the stored count above the three distinct links.
                Assert.Equal(new long[] { 0, 3 }, new[] { saved.PendingImagesCount, saved.DownloadedImagesCount });
                Assert.Equal(new[] { "0", "3" }, new[] { item.SubItems[3].Text, item.SubItems[4].Text });
            }
        }
    }
}
