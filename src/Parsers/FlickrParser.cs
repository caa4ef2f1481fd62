using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace BlogBot.Parsers
{
    /// <summary>
    /// Reads the answers of the Flickr REST API (JSON): the user lookup, the user's profile and a
    /// page of the user's public photos.
    /// </summary>
    public static class FlickrParser
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private const string BuddyIconUrl = "https://farm{0}.staticflickr.com/{1}/buddyicons/{2}.jpg";

        /// <summary>
        /// The user name from an address such as https://www.flickr.com/photos/name/, or a bare name.
        /// </summary>
        public static string GetBlogAddress(string blogUrl)
        {
            string address = blogUrl.Trim().TrimEnd('/');
            return address.Substring(address.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Sets BlogUserId to the NSID of the user found; leaves it as it is when there is none.
        /// </summary>
        public static void ParseLookupUserResponse(string response, BlogItem blogItem)
        {
            JObject json = Parse(response);
            if (json == null || (string)json["stat"] != "ok" || !(json["user"] is JObject))
            {
                return;
            }
            blogItem.BlogUserId = (string)json["user"]["id"];
        }

        /// <summary>
        /// Sets the blog's name and photo count from the user's profile, and gives the address of the
        /// buddy icon ("" when the user has none, that is when iconserver is 0); a missing or failed
        /// answer marks the blog dead.
        /// </summary>
        public static void ParseInfoResponse(string response, BlogItem blogItem, out string avatarUrl)
        {
            avatarUrl = "";
            JObject json = Parse(response);
            blogItem.Dead = json == null || (string)json["stat"] != "ok" || !(json["person"] is JObject);
            if (blogItem.Dead)
            {
                return;
            }
            JToken person = json["person"];
            string realName = (string)person.SelectToken("realname._content");
            // A stored blog keeps the name the user gave it.
            if (String.IsNullOrEmpty(blogItem.BlogName))
            {
                blogItem.BlogName = String.IsNullOrEmpty(realName) ? (string)person.SelectToken("username._content") : realName;
            }
            blogItem.TotalPostCount = (long?)person.SelectToken("photos.count._content") ?? 0;
            if (((int?)person["iconserver"] ?? 0) > 0)
            {
                avatarUrl = string.Format(BuddyIconUrl, (int?)person["iconfarm"], (string)person["iconserver"], (string)person["nsid"]);
            }
        }

        /// <summary>
        /// One result per photo of the page, each with its upload date and its original; an empty or
        /// invalid answer gives no result. The engine builds the address of the next page itself, so
        /// NextUrl stays "".
        /// </summary>
        public static List<LinkParsingResult> ParsePhotoResponse(string response)
        {
            var results = new List<LinkParsingResult>();
            JObject json = Parse(response);
            if (json == null || !(json.SelectToken("photos.photo") is JArray))
            {
                return results;
            }
            foreach (JToken photo in json.SelectToken("photos.photo"))
            {
                var result = new LinkParsingResult();
                var dateUpload = (long?)photo["dateupload"];
                var url = (string)photo["url_o"];
                if (dateUpload.HasValue && !String.IsNullOrEmpty(url))
                {
                    result.Ok = true;
                    result.PostDate = Epoch.AddSeconds(dateUpload.Value).ToLocalTime();
                    result.Images.Add(url);
                }
                results.Add(result);
            }
            return results;
        }

        private static JObject Parse(string response)
        {
            try
            {
                return JObject.Parse(response);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
