/*
 * Looks up an Instagram account for a blog, refreshes its profile, avatar and newest post date,
 * then pages through the account's recent media to queue image URLs that are not yet stored.
 * CheckUrl fills BlogUserId and other BlogItem fields through InstagramParser and can mark the
 * blog dead. DoScan calls CheckUrl first and returns at once for a dead blog. DoScan runs on the
 * background worker that DefaultEngine.StartScan starts, and the pending URLs it adds are what
 * DefaultEngine.DoDownload fetches afterwards. Pause and cancel requests are checked between
 * requests, posts and images.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using BlogBot.DataLayer;
using BlogBot.Helpers;
using BlogBot.Parsers;
using BlogBot.Properties;

namespace BlogBot.Engines
{
    public class InstagramEngine : DefaultEngine
    {
        #region Urls and Signatures

        private const string ClientId = "YOUR_INSTAGRAM_CLIENT_ID";

        /// <summary>
        /// Each address is rebuilt from the InstagramApiAddress setting whenever it is read, so a
        /// changed setting applies to the next request; InfoUrl and PhotoUrl take the user id in
        /// their {0} slot.
        /// </summary>
        private static string SearchUserUrl { get { return Settings.Default.InstagramApiAddress + "users/search"; } }
        private static string InfoUrl { get { return Settings.Default.InstagramApiAddress + "users/{0}/"; } }
        private static string PhotoUrl { get { return Settings.Default.InstagramApiAddress + "users/{0}/media/recent/"; } }
        private const string SearchUserQueryString = "client_id={0}&q={1}";
        private const string GeneralQueryString = "client_id={0}";
        private const string PhotoQueryString = "client_id={0}&count={1}&min_timestamp=0";

        #endregion

        #region CheckUrl

        public override void CheckUrl(BlogItem blogItem, bool loadAvatar)
        {
            // The user search runs only when no user id is stored yet; the parser is expected to
            // set BlogUserId from the search result.
            if (String.IsNullOrEmpty(blogItem.BlogUserId))
            {
                string blogAddress = InstagramParser.GetBlogAddress(blogItem.BlogUrl);

                string searchUserResponse = WebHelper.GetResponse(SearchUserUrl,
                                                                  string.Format(SearchUserQueryString, ClientId,
                                                                                blogAddress),
                                                                  WebHelper.RequestType.GET);

                InstagramParser.ParseSearchUserResponse(searchUserResponse, blogItem);
            }

            // An id that is still empty marks the blog dead and returns before SmartEnable, so no
            // further request is made.
            if (String.IsNullOrEmpty(blogItem.BlogUserId))
            {
                blogItem.Dead = true;
                return;
            }

            string infoResponse = WebHelper.GetResponse(string.Format(InfoUrl, blogItem.BlogUserId),
                                                        string.Format(GeneralQueryString, ClientId),
                                                        WebHelper.RequestType.GET);
            string avatarUrl;
            InstagramParser.ParseInfoResponse(infoResponse, blogItem, out avatarUrl);
            // ParseInfoResponse can set Dead itself, and then neither the newest photo nor the
            // avatar is fetched.
            if (!blogItem.Dead)
            {
                string photoResponse = WebHelper.GetResponse(string.Format(PhotoUrl, blogItem.BlogUserId),
                                                             string.Format(PhotoQueryString, ClientId, 1),
                                                             WebHelper.RequestType.GET);

                var parsedPhotoResponse = InstagramParser.ParsePhotoResponse(photoResponse);
                // LastUpdate only moves forward: it is set when it was null or when the newest
                // post is later than it, and an older post date leaves it unchanged.
                if (parsedPhotoResponse.Count == 1 && parsedPhotoResponse[0].Ok)
                {
                    if ((blogItem.LastUpdate.HasValue && (parsedPhotoResponse[0].PostDate > blogItem.LastUpdate)) ||
                        (blogItem.LastUpdate == null))
                        blogItem.LastUpdate = parsedPhotoResponse[0].PostDate;
                }

                if (loadAvatar || blogItem.Avatar == null)
                {
                    // An empty avatar URL skips the download, and a failed download or resize
                    // leaves the stored avatar as it was.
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
            }
            blogItem.SmartEnable();
        }

        #endregion

        #region DoScan

        /// <summary>
        /// Pages through recent media and queues new image URLs as pending, counting each one in
        /// PendingImagesCount. The bookkeeping after the loop runs only when paging ends without a
        /// cancel, so a cancelled scan keeps ForceFullScan and FullScanDownloadAll set.
        /// </summary>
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
            // next url to parse
            string nextUrl =
                string.Format("{0}?{1}", string.Format(PhotoUrl, blogItem.BlogUserId),
                              string.Format(PhotoQueryString, ClientId, blogItem.TotalPostCount));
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
                // Clearing nextUrl before parsing ends the loop unless an Ok result supplies its
                // NextUrl; when several results are Ok, the last one's NextUrl is used.
                nextUrl = "";
                // parse
                var photoResponse = InstagramParser.ParsePhotoResponse(response);

                // if there are problems, take a coffee and check your settings
                foreach (LinkParsingResult parsedPhotoResponse in photoResponse)
                {
                    if (currentWorker.CancellationPending)
                    {
                        return;
                    }
                    // totalCount counts every parsed result, Ok or not, and is reported against
                    // TotalPostCount.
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
                                    // cont counts posts that add nothing new; a post that is too
                                    // old adds one, and its cleared image list skips the image
                                    // loop.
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

                            // The break stops at the first known image of a post, so such a post
                            // adds one to cont; in a full scan that downloads all, a downloaded
                            // image falls through and is queued again unless it is dead or already
                            // pending.
                            if (dataLayer.DownloadedImageUrlExists(blogItem, image) || dataLayer.PendingImageUrlExists(blogItem, image))
                            {
                                // a full scan that downloads all goes on through the history, otherwise stop on this link
                                if (!blogItem.ForceFullScan || !blogItem.FullScanDownloadAll)
                                {
                                    cont++;
                                    break;
                                }
                            }
                            // A dead link ends this post's image loop without changing cont.
                            if (dataLayer.DeadImageUrlExists(blogItem, image))
                            {
                                break;
                            }
                            if (!dataLayer.PendingImageUrlExists(blogItem, image))
                            {
                                dataLayer.AddPendingImageUrl(blogItem, image);
                                // A new image resets cont, so StopAfter measures posts since the
                                // last new image; with StopAfter 3, three posts that each hit a
                                // known image end paging, but a new image in the second post
                                // starts the count again.
                                cont = 0;
                                blogItem.PendingImagesCount++;
                            }
                        }

                        //temporaly matches between image count and post count
                        if (cont >= Settings.Default.StopAfter && !blogItem.ForceFullScan)
                        {
                            // Clearing nextUrl ends paging after this page; a forced full scan
                            // never stops here.
                            nextUrl = "";
                            break;
                        }

                        nextUrl = parsedPhotoResponse.NextUrl;
                    }
                }
                //sleep between requests
                if (currentWorker.CancellationPending)
                {
                    return;
                }
                // Unregistered copies wait Limitations.SleepValue between pages instead of the
                // ThreadSleepValue setting.
                Thread.Sleep(Program.IsRegistered
                                 ? Settings.Default.ThreadSleepValue
                                 : Limitations.SleepValue);
            }
            // robotic note
            blogItem.LastPostCount = blogItem.TotalPostCount;
            blogItem.LastScan = DateTime.Now;
            // The full-scan flags are reset so the next scan goes back to stopping on known links.
            blogItem.ForceFullScan = false;
            blogItem.FullScanDownloadAll = false;
        }
        #endregion

    }
}
