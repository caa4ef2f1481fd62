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
    /// Flickr engine: finds the user's NSID, reads the profile, buddy icon and newest photo, then
    /// pages through the public photos to queue new image URLs.
    /// </summary>
    public class FlickrEngine : DefaultEngine
    {
        #region Urls and Signatures

        private const string ApiKey = "YOUR_FLICKR_API_KEY";

        /// <summary>
        /// Photos asked for per page.
        /// </summary>
        private const int PageSize = 20;

        private static string RestUrl { get { return Settings.Default.FlickrApiAddress; } }
        private const string UserUrl = "https://www.flickr.com/photos/{0}/";
        private const string LookupUserQueryString = "method=flickr.urls.lookupUser&api_key={0}&url={1}&format=json&nojsoncallback=1";
        private const string InfoQueryString = "method=flickr.people.getInfo&api_key={0}&user_id={1}&format=json&nojsoncallback=1";
        private const string PhotoQueryString = "method=flickr.people.getPublicPhotos&api_key={0}&user_id={1}&extras=url_o,date_upload&per_page={2}&page={3}&format=json&nojsoncallback=1";

        #endregion

        #region CheckUrl

        public override void CheckUrl(BlogItem blogItem, bool loadAvatar)
        {
            // The user lookup runs only when no NSID is stored yet; if it is still empty
            // afterwards, the blog is marked dead and nothing else is requested.
            if (String.IsNullOrEmpty(blogItem.BlogUserId))
            {
                string blogAddress = FlickrParser.GetBlogAddress(blogItem.BlogUrl);

                string lookupUserResponse = WebHelper.GetResponse(RestUrl,
                                                                  string.Format(LookupUserQueryString, ApiKey,
                                                                                Uri.EscapeDataString(string.Format(UserUrl, blogAddress))),
                                                                  WebHelper.RequestType.GET);

                FlickrParser.ParseLookupUserResponse(lookupUserResponse, blogItem);
            }

            if (String.IsNullOrEmpty(blogItem.BlogUserId))
            {
                blogItem.Dead = true;
                return;
            }

            string infoResponse = WebHelper.GetResponse(RestUrl,
                                                        string.Format(InfoQueryString, ApiKey, blogItem.BlogUserId),
                                                        WebHelper.RequestType.GET);
            string avatarUrl;
            FlickrParser.ParseInfoResponse(infoResponse, blogItem, out avatarUrl);
            if (!blogItem.Dead)
            {
                // Only one photo is asked for here, just to read the newest post date.
                string photoResponse = WebHelper.GetResponse(RestUrl,
                                                             string.Format(PhotoQueryString, ApiKey, blogItem.BlogUserId, 1, 1),
                                                             WebHelper.RequestType.GET);

                var parsedPhotoResponse = FlickrParser.ParsePhotoResponse(photoResponse);
                if (parsedPhotoResponse.Count == 1 && parsedPhotoResponse[0].Ok)
                {
                    // LastUpdate only moves forward; an older newest-post date leaves it
                    // unchanged.
                    if ((blogItem.LastUpdate.HasValue && (parsedPhotoResponse[0].PostDate > blogItem.LastUpdate)) ||
                        (blogItem.LastUpdate == null))
                        blogItem.LastUpdate = parsedPhotoResponse[0].PostDate;
                }

                // The avatar is fetched only on request or when none is stored, and any failure
                // keeps the old avatar; it is scaled to 32 by 32.
                if (loadAvatar || blogItem.Avatar == null)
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

            // count of passed posts
            int cont = 0;
            // number of the page to parse
            int page = 1;
            // next url to parse
            string nextUrl =
                string.Format("{0}?{1}", RestUrl,
                              string.Format(PhotoQueryString, ApiKey, blogItem.BlogUserId, PageSize, page));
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
                var photoResponse = FlickrParser.ParsePhotoResponse(response);
                // The page after this one, unless this one reaches the blog's photo count.
                string followingUrl = page * PageSize < blogItem.TotalPostCount
                                          ? string.Format("{0}?{1}", RestUrl,
                                                          string.Format(PhotoQueryString, ApiKey, blogItem.BlogUserId, PageSize, page + 1))
                                          : "";
                page++;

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
