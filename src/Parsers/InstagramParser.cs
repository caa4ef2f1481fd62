using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace BlogBot.Parsers
{
    /// <summary>
    /// Reads the answers of the Instagram API v1: the user search, the user's profile and a page of
    /// the user's recent media.
    /// </summary>
    public static class InstagramParser
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The user name from an address such as http://instagram.com/name/, or a bare name.
        /// </summary>
        public static string GetBlogAddress(string blogUrl)
        {
            string address = blogUrl.Trim().TrimEnd('/');
            return address.Substring(address.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Sets BlogUserId to the id of the user whose name is exactly the blog's; leaves it as it is
        /// when there is none.
        /// </summary>
        public static void ParseSearchUserResponse(string response, BlogItem blogItem)
        {
            string userName = GetBlogAddress(blogItem.BlogUrl);
            JObject json = Parse(response);
            if (json == null || !(json["data"] is JArray))
            {
                return;
            }
            foreach (JToken user in json["data"])
            {
                if ((string)user["username"] == userName)
                {
                    blogItem.BlogUserId = (string)user["id"];
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the blog's name and post count from the user's profile, and gives the address of the
        /// profile picture ("" when none); a missing or failed answer marks the blog dead.
        /// </summary>
        public static void ParseInfoResponse(string response, BlogItem blogItem, out string avatarUrl)
        {
            avatarUrl = "";
            JObject json = Parse(response);
            blogItem.Dead = json == null || (int?)json.SelectToken("meta.code") != 200 || !(json["data"] is JObject);
            if (blogItem.Dead)
            {
                return;
            }
            JToken data = json["data"];
            string fullName = (string)data["full_name"];
            // A stored blog keeps the name the user gave it.
            if (String.IsNullOrEmpty(blogItem.BlogName))
            {
                blogItem.BlogName = String.IsNullOrEmpty(fullName) ? (string)data["username"] : fullName;
            }
            blogItem.TotalPostCount = (long?)data.SelectToken("counts.media") ?? 0;
            avatarUrl = (string)data["profile_picture"] ?? "";
        }

        /// <summary>
        /// One result per post of the page, each with the post's date, its image and the address of
        /// the next page; an empty or invalid answer gives no result.
        /// </summary>
        public static List<LinkParsingResult> ParsePhotoResponse(string response)
        {
            var results = new List<LinkParsingResult>();
            JObject json = Parse(response);
            if (json == null || !(json["data"] is JArray))
            {
                return results;
            }
            string nextUrl = (string)json.SelectToken("pagination.next_url") ?? "";
            foreach (JToken post in json["data"])
            {
                var result = new LinkParsingResult {NextUrl = nextUrl};
                var createdTime = (long?)post["created_time"];
                var url = (string)post.SelectToken("images.standard_resolution.url");
                if (createdTime.HasValue && !String.IsNullOrEmpty(url))
                {
                    result.Ok = true;
                    result.PostDate = Epoch.AddSeconds(createdTime.Value).ToLocalTime();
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
