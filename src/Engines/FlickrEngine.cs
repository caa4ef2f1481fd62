using System;
using System.ComponentModel;
using System.Collections.Generic;
using BlogBot.Helpers;
using BlogBot.Parsers;
using BlogBot.Properties;

namespace BlogBot.Engines
{
    /// <summary>
    /// Flickr engine: finds the user's NSID, reads the profile, buddy icon and newest photo, then
    /// pages through the public photos to queue new image URLs.
    /// </summary>
    public class FlickrEngine : PagedEngine
    {
        #region Urls and Signatures

        private const string ApiKey = "YOUR_FLICKR_API_KEY";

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

                // The avatar is fetched only on request or when none is stored.
                if (loadAvatar || blogItem.Avatar == null)
                {
                    LoadAvatar(blogItem, avatarUrl);
                }
            }
            blogItem.SmartEnable();
        }

        #endregion

        #region Pages

        protected override string GetPageUrl(BlogItem blogItem, int page)
        {
            return string.Format("{0}?{1}", RestUrl, string.Format(PhotoQueryString, ApiKey, blogItem.BlogUserId, PageSize, page + 1));
        }

        protected override List<LinkParsingResult> ParsePage(string response)
        {
            return FlickrParser.ParsePhotoResponse(response);
        }

        #endregion

    }
}
