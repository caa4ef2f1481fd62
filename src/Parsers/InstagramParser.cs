using System;
using System.Collections.Generic;

namespace BlogBot.Parsers
{
    // SKELETON
    public static class InstagramParser
    {
        public static string GetBlogAddress(string blogUrl) { throw new NotImplementedException(); }
        public static void ParseSearchUserResponse(string response, BlogItem blogItem) { throw new NotImplementedException(); }
        public static void ParseInfoResponse(string response, BlogItem blogItem, out string avatarUrl) { throw new NotImplementedException(); }
        public static List<LinkParsingResult> ParsePhotoResponse(string response) { throw new NotImplementedException(); }
    }
}
