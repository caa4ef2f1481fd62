/*
 * Keeps one list row in step with its BlogItem. RefreshColumns rewrites the name, type and count
 * columns from the item. The status column is written only through Status, either by the form or
 * by UpdateStatus from a progress report, so a status survives later count refreshes.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BlogBot.Engines;
using BlogBot.Properties;

namespace BlogBot
{
    /// <summary>
    /// A row of the main list: the blog's name, type, status and link counts. The status column
    /// shows the latest progress report of the blog's run.
    /// </summary>
    public class MainListViewItem : ListViewItem
    {
        /// <summary>
        /// Third column, after name and type, under the Status header.
        /// </summary>
        private const int StatusColumn = 2;

        public MainListViewItem(BlogItem blogItem)
        {
            MyBlogItem = blogItem;
            // The key AddListItem stores the avatar under; a blog without an avatar has no image
            // under it, so the row shows none.
            ImageKey = blogItem.Id.ToString();
            // Five empty sub-items after the item's own text give six columns, one per header, so
            // indexes 1 to 5 exist before RefreshColumns writes them.
            SubItems.AddRange(new[] {"", "", "", "", ""});
            RefreshColumns();
        }

        public BlogItem MyBlogItem { get; private set; }

        public string Status
        {
            get { return SubItems[StatusColumn].Text; }
            set { SubItems[StatusColumn].Text = value; }
        }

        /// <summary>
        /// Shows the blog's name, type and counts as they stand now; a disabled blog is greyed.
        /// </summary>
        public void RefreshColumns()
        {
            Text = MyBlogItem.BlogName;
            SubItems[1].Text = MyBlogItem.BlogType.ToString();
            SubItems[3].Text = MyBlogItem.PendingImagesCount.ToString(CultureInfo.CurrentCulture);
            SubItems[4].Text = MyBlogItem.DownloadedImagesCount.ToString(CultureInfo.CurrentCulture);
            SubItems[5].Text = MyBlogItem.DeadLinksCount.ToString(CultureInfo.CurrentCulture);
            ForeColor = MyBlogItem.Enabled ? SystemColors.WindowText : SystemColors.GrayText;
        }

        /// <summary>
        /// Shows a progress report of the blog's run as its status, with the counts it changed.
        /// </summary>
        public void UpdateStatus(RunProgressReportEventArgs args)
        {
            // Report types not listed here leave the status as it was, but the counts are still
            // refreshed below.
            switch (args.ReportType)
            {
                case Enums.ProgressReportType.ScanningProgress:
                    // A scan at post 40 of 200 passes 40 and 200 into the status text.
                    Status = string.Format(Resources.MainListViewItemScanningPostStatus, args.CurrentCount, args.TotalCount);
                    break;
                case Enums.ProgressReportType.DownloadingImage:
                    Status = string.Format(Resources.MainListViewItemDownloadingImageStatus, args.FileName);
                    break;
                case Enums.ProgressReportType.ImageDownloaded:
                    Status = string.Format(Resources.MainListViewItemDownloadedImageStatus, args.FileName);
                    break;
                case Enums.ProgressReportType.ScanAborted:
                    Status = Resources.MainListViewItemScanAbortedStatus;
                    break;
                case Enums.ProgressReportType.DownloadAborted:
                    Status = string.Format(Resources.MainListViewItemDownloadAbortedStatus, args.Exception.Message);
                    break;
                case Enums.ProgressReportType.RunPaused:
                    Status = Resources.MainListViewItemPausedStatus;
                    break;
                case Enums.ProgressReportType.Timeout:
                    Status = string.Format(Resources.MainListViewItemDownloadTimeoutStatus, args.FileName);
                    break;
                case Enums.ProgressReportType.Retrying:
                    Status = string.Format(Resources.MainListViewItemRetryingStatus, args.FileName);
                    break;
                case Enums.ProgressReportType.PossibleNetworkError:
                case Enums.ProgressReportType.DownloadError:
                    // Both error types share one text, and a report without an exception shows the
                    // generic unknown-error text.
                    Status = args.Exception != null
                                 ? string.Format(Resources.MainListViewItemDownloadErrorStatus, args.Exception.Message)
                                 : Resources.MainListViewItemUnknownDownloadErrorStatus;
                    break;
            }
            RefreshColumns();
        }
    }
}
