/*
 * Serves PagedEngine for Tumblr. CheckUrl reads the blog's info, lets TumblrParser fill in the
 * blog and return its last update, and loads the avatar, while GetPageUrl and ParsePage feed the
 * page loop in DoScan. Every address starts with the API address from the settings, and the API
 * key goes in each query string.
 */
using System;
using System.Collections.Generic;
using BlogBot.Helpers;
using BlogBot.Parsers;
using BlogBot.Properties;

namespace BlogBot.Engines
{
    /// <summary>
    /// Tumblr engine: reads the blog's information and avatar, then pages through its photo posts
    /// to queue new image URLs.
    /// </summary>
    public class TumblrEngine : PagedEngine
    {
        #region Urls and Signatures

        private const string ApiKey = "YOUR_TUMBLR_API_KEY";

        /// <summary>
        /// These are read from the settings on every call, so a changed API address applies to the
        /// next request.
        /// </summary>
        private static string InfoUrl { get { return Settings.Default.TumblrApiAddress + "blog/{0}/info"; } }
        private static string PhotoUrl { get { return Settings.Default.TumblrApiAddress + "blog/{0}/posts/photo"; } }
        private static string AvatarUrl { get { return Settings.Default.TumblrApiAddress + "blog/{0}/avatar/32"; } }
        private const string GeneralQueryString = "api_key={0}";
        private const string PhotoQueryString = "api_key={0}&offset={1}&limit={2}";

        #endregion

        #region CheckUrl

        public override void CheckUrl(BlogItem blogItem, bool loadAvatar)
        {
            // The same blog address goes into the info, avatar and page addresses.
            string blogAddress = TumblrParser.GetBlogAddress(blogItem.BlogUrl);

            string infoResponse = WebHelper.GetResponse(string.Format(InfoUrl, blogAddress),
                                                        string.Format(GeneralQueryString, ApiKey),
                                                        WebHelper.RequestType.GET);
            DateTime? lastUpdate;
            // The parser works on the blog item and returns the update time through lastUpdate;
            // Dead is checked only after it runs.
            TumblrParser.ParseInfoResponse(infoResponse, blogItem, out lastUpdate);
            if (!blogItem.Dead)
            {
                // LastUpdate only moves forward; an older update time leaves it unchanged.
                if (lastUpdate.HasValue &&
                    ((blogItem.LastUpdate.HasValue && (lastUpdate > blogItem.LastUpdate)) ||
                     (blogItem.LastUpdate == null)))
                    blogItem.LastUpdate = lastUpdate;

                // The avatar is fetched only on request or when none is stored.
                if (loadAvatar || blogItem.Avatar == null)
                {
                    LoadAvatar(blogItem, string.Format(AvatarUrl, blogAddress));
                }
            }
            // SmartEnable runs whether or not the blog is dead.
            blogItem.SmartEnable();
        }

        #endregion

        #region Pages

        protected override string GetPageUrl(BlogItem blogItem, int page)
        {
            // Page numbers become offsets, so page 2 asks for offset 40 with limit 20.
            return string.Format("{0}?{1}", string.Format(PhotoUrl, TumblrParser.GetBlogAddress(blogItem.BlogUrl)),
                                 string.Format(PhotoQueryString, ApiKey, page * PageSize, PageSize));
        }

        protected override List<LinkParsingResult> ParsePage(string response)
        {
            return TumblrParser.ParsePhotoResponse(response);
        }

        #endregion

    }
}
