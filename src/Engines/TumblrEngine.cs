using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using BlogBot.Helpers;
using BlogBot.Parsers;
using BlogBot.Properties;

namespace BlogBot.Engines
{
    /// <summary>
    /// Tumblr engine: reads the blog's information and avatar, then pages through its photo posts
    /// to queue new image URLs.
    /// </summary>
    public class TumblrEngine : DefaultEngine
    {
        #region Urls and Signatures

        private const string ApiKey = "YOUR_TUMBLR_API_KEY";

        /// <summary>
        /// Posts asked for per page; the API gives at most 20.
        /// </summary>
        private const int PageSize = 20;

        private static string InfoUrl { get { return Settings.Default.TumblrApiAddress + "blog/{0}/info"; } }
        private static string PhotoUrl { get { return Settings.Default.TumblrApiAddress + "blog/{0}/posts/photo"; } }
        private static string AvatarUrl { get { return Settings.Default.TumblrApiAddress + "blog/{0}/avatar/32"; } }
        private const string GeneralQueryString = "api_key={0}";
        private const string PhotoQueryString = "api_key={0}&offset={1}&limit={2}";

        #endregion

        #region CheckUrl

        public override void CheckUrl(BlogItem blogItem, bool loadAvatar)
        {
            string blogAddress = TumblrParser.GetBlogAddress(blogItem.BlogUrl);

            string infoResponse = WebHelper.GetResponse(string.Format(InfoUrl, blogAddress),
                                                        string.Format(GeneralQueryString, ApiKey),
                                                        WebHelper.RequestType.GET);
            DateTime? lastUpdate;
            TumblrParser.ParseInfoResponse(infoResponse, blogItem, out lastUpdate);
            if (!blogItem.Dead)
            {
                // LastUpdate only moves forward; an older update time leaves it unchanged.
                if (lastUpdate.HasValue &&
                    ((blogItem.LastUpdate.HasValue && (lastUpdate > blogItem.LastUpdate)) ||
                     (blogItem.LastUpdate == null)))
                    blogItem.LastUpdate = lastUpdate;

                // The avatar is fetched only on request or when none is stored, and any failure
                // keeps the old avatar; it is scaled to 32 by 32.
                if (loadAvatar || blogItem.Avatar == null)
                {
                    try
                    {
                        Image loadedAvatar = WebHelper.GetImage(string.Format(AvatarUrl, blogAddress));
                        if (loadedAvatar != null)
                        {
                            var smallAvatar = new Bitmap(loadedAvatar, new Size(32, 32));
                            blogItem.Avatar = smallAvatar;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            blogItem.SmartEnable();
        }

        #endregion

        #region DoScan

        public override void DoScan(BlogItem blogItem, BackgroundWorker currentWorker)
        {
            // check url
            CheckUrl(blogItem, false);

            if (blogItem.Dead)
            {
                return;
            }

            string blogAddress = TumblrParser.GetBlogAddress(blogItem.BlogUrl);
            // count of passed posts
            int cont = 0;
            // offset of the page to parse
            int offset = 0;
            // next url to parse
            string nextUrl =
                string.Format("{0}?{1}", string.Format(PhotoUrl, blogAddress),
                              string.Format(PhotoQueryString, ApiKey, offset, PageSize));
            // count of totalPosts
            int totalCount = 0;
            // while for url navigation (loop breaking inside)
            while (nextUrl != "")
            {
                // check if user sent cancel
                if (currentWorker.CancellationPending)
                {
                    return;
                }
                // check pause, no comments
                bool pauseReported = false;
                while (RunPaused)
                {
                    if (currentWorker.CancellationPending)
                    {
                        return;
                    }
                    if (pauseReported == false)
                    {
                        currentWorker.ReportProgress(0, RunProgressReportEventArgsFactory.GetPauseArgs());
                    }
                    pauseReported = true;
                    Thread.Sleep(PauseSleepValue);
                }
                // ok report passed
                currentWorker.ReportProgress(0, RunProgressReportEventArgsFactory.GetScanningProgressArgs(totalCount,
                                                                                                          blogItem.
                                                                                                              TotalPostCount));

                // navigate
                string response = WebHelper.GetResponse(nextUrl, "", WebHelper.RequestType.GET);
                // Cleared before parsing, so a page that yields no Ok post, or a stop, ends the
                // paging.
                nextUrl = "";
                // parse
                var photoResponse = TumblrParser.ParsePhotoResponse(response);
                // The page after this one, unless this one reaches the blog's post count.
                offset += PageSize;
                string followingUrl = offset < blogItem.TotalPostCount
                                          ? string.Format("{0}?{1}", string.Format(PhotoUrl, blogAddress),
                                                          string.Format(PhotoQueryString, ApiKey, offset, PageSize))
                                          : "";

                foreach (LinkParsingResult parsedPhotoResponse in photoResponse)
                {
                    if (currentWorker.CancellationPending)
                    {
                        return;
                    }
                    totalCount++;
                    // ok report passed
                    currentWorker.ReportProgress(0,
                                                 RunProgressReportEventArgsFactory.GetScanningProgressArgs(totalCount,
                                                                                                           blogItem.
                                                                                                               TotalPostCount));

                    if (parsedPhotoResponse.Ok)
                    {
                        // A post older than OnlyDownloadFrom counts toward the stop condition, and
                        // its images are not queued unless a full scan was forced.
                        if (blogItem.OnlyDownloadFrom.HasValue)
                        {
                            if (parsedPhotoResponse.PostDate < blogItem.OnlyDownloadFrom)
                            {
                                if (!blogItem.ForceFullScan)
                                {
                                    cont++;
                                    parsedPhotoResponse.Images.Clear();
                                }
                            }
                        }

                        foreach (string image in parsedPhotoResponse.Images)
                        {
                            if (currentWorker.CancellationPending)
                            {
                                return;
                            }
                            //add links and verify downloaded or dead
                            var dataLayer = new BlogBotDataLayer();

                            if (dataLayer.DownloadedImageUrlExists(blogItem, image) || dataLayer.PendingImageUrlExists(blogItem, image))
                            {
                                // a full scan that downloads all goes on through the history, otherwise stop on this link
                                if (!blogItem.ForceFullScan || !blogItem.FullScanDownloadAll)
                                {
                                    cont++;
                                    break;
                                }
                            }
                            // A dead URL always stops the scan of this post's images, with no
                            // count.
                            if (dataLayer.DeadImageUrlExists(blogItem, image))
                            {
                                break;
                            }
                            if (!dataLayer.PendingImageUrlExists(blogItem, image))
                            {
                                dataLayer.AddPendingImageUrl(blogItem, image);
                                cont = 0;
                                blogItem.PendingImagesCount++;
                            }
                        }

                        //temporaly matches between image count and post count
                        if (cont >= Settings.Default.StopAfter && !blogItem.ForceFullScan)
                        {
                            nextUrl = "";
                            break;
                        }

                        nextUrl = followingUrl;
                    }
                }
                //sleep between requests
                if (currentWorker.CancellationPending)
                {
                    return;
                }
                Thread.Sleep(Program.IsRegistered
                                 ? Settings.Default.ThreadSleepValue
                                 : Limitations.SleepValue);
            }
            // robotic note
            blogItem.LastPostCount = blogItem.TotalPostCount;
            blogItem.LastScan = DateTime.Now;
            blogItem.ForceFullScan = false;
            blogItem.FullScanDownloadAll = false;
        }
        #endregion

    }
}
