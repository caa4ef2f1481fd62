using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using BlogBot.Helpers;
using BlogBot.Parsers;
using BlogBot.Properties;

namespace BlogBot.Engines
{
    /// <summary>
    /// Base of the engines whose API pages by number (Tumblr and Flickr): DoScan pages through the
    /// posts as InstagramEngine does, with the page addresses and the parser of the subclass.
    /// </summary>
    public abstract class PagedEngine : DefaultEngine
    {
        /// <summary>
        /// Posts asked for per page; Tumblr's API gives at most 20.
        /// </summary>
        protected const int PageSize = 20;

        /// <summary>
        /// The address of the given page of the blog's posts, counted from 0.
        /// </summary>
        protected abstract string GetPageUrl(BlogItem blogItem, int page);

        protected abstract List<LinkParsingResult> ParsePage(string response);

        /// <summary>
        /// Loads the avatar from the address, unless it is empty, scaled to 32 by 32; any failure keeps
        /// the old avatar.
        /// </summary>
        protected static void LoadAvatar(BlogItem blogItem, string avatarUrl)
        {
            if (avatarUrl != "")
            {
                try
                {
                    Image loadedAvatar = WebHelper.GetImage(avatarUrl);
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

        #region DoScan

        public override void DoScan(BlogItem blogItem, BackgroundWorker currentWorker)
        {
            // check url
            CheckUrl(blogItem, false);

            if (blogItem.Dead)
            {
                return;
            }

            // count of passed posts
            int cont = 0;
            // number of the page to parse, from 0
            int page = 0;
            // next url to parse
            string nextUrl = GetPageUrl(blogItem, page);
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
                var photoResponse = ParsePage(response);
                // The page after this one, unless this one reaches the blog's post count.
                page++;
                string followingUrl = page * PageSize < blogItem.TotalPostCount ? GetPageUrl(blogItem, page) : "";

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
