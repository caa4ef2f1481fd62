using System;
using System.Drawing;

namespace BlogBot.Helpers
{
    // SKELETON
    public static class WebHelper
    {
        public enum RequestType
        {
            GET
        }

        public enum SaveOption
        {
            Ignore
        }

        public static string GetResponse(string url, string query, RequestType requestType) { throw new NotImplementedException(); }
        public static void DownloadImageFile(string url, string filePath, SaveOption saveOption, int timeout) { throw new NotImplementedException(); }
        public static Image GetImage(string url) { throw new NotImplementedException(); }
    }
}
