using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace BlogBot.Parsers
{
    /// <summary>
    /// Reads the answers of the Tumblr API v2: the blog's information and a page of its photo posts.
    /// </summary>
    public static class TumblrParser
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The blog identifier (name.tumblr.com) from an address such as http://name.tumblr.com/, from
        /// name.tumblr.com, or from a bare name.
        /// </summary>
        public static string GetBlogAddress(string blogUrl)
        {
            string address = blogUrl.Trim();
            if (address.Contains("://"))
            {
                address = address.Substring(address.IndexOf("://") + 3);
            }
            address = address.Split('/')[0];
            return address.Contains(".") ? address : address + ".tumblr.com";
        }

        /// <summary>
        /// Sets the blog's name and post count from its information, and gives the time of its last
        /// update (null when none); a missing or failed answer marks the blog dead.
        /// </summary>
        public static void ParseInfoResponse(string response, BlogItem blogItem, out DateTime? lastUpdate)
        {
            lastUpdate = null;
            JObject json = Parse(response);
            blogItem.Dead = json == null || (int?)json.SelectToken("meta.status") != 200 || !(json.SelectToken("response.blog") is JObject);
            if (blogItem.Dead)
            {
                return;
            }
            JToken blog = json.SelectToken("response.blog");
            string title = (string)blog["title"];
            // A stored blog keeps the name the user gave it.
            if (String.IsNullOrEmpty(blogItem.BlogName))
            {
                blogItem.BlogName = String.IsNullOrEmpty(title) ? (string)blog["name"] : title;
            }
            blogItem.TotalPostCount = (long?)blog["posts"] ?? 0;
            var updated = (long?)blog["updated"];
            if (updated.HasValue)
            {
                lastUpdate = Epoch.AddSeconds(updated.Value).ToLocalTime();
            }
        }

        /// <summary>
        /// One result per post of the page, each with the post's date and the original size of each
        /// of its photos; an empty or invalid answer gives no result. The engine builds the address
        /// of the next page itself, so NextUrl stays "".
        /// </summary>
        public static List<LinkParsingResult> ParsePhotoResponse(string response)
        {
            var results = new List<LinkParsingResult>();
            JObject json = Parse(response);
            if (json == null || !(json.SelectToken("response.posts") is JArray))
            {
                return results;
            }
            foreach (JToken post in json.SelectToken("response.posts"))
            {
                var result = new LinkParsingResult();
                var timestamp = (long?)post["timestamp"];
                if (timestamp.HasValue && post["photos"] is JArray)
                {
                    foreach (JToken photo in post["photos"])
                    {
                        var url = (string)photo.SelectToken("original_size.url");
                        if (!String.IsNullOrEmpty(url))
                        {
                            result.Images.Add(url);
                        }
                    }
                    result.Ok = result.Images.Count > 0;
                    result.PostDate = Epoch.AddSeconds(timestamp.Value).ToLocalTime();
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
