using System;
using System.Drawing;
using System.IO;
using System.Net;

namespace BlogBot.Helpers
{
    /// <summary>
    /// Web access of the engines: API requests, image downloads and small images such as avatars.
    /// </summary>
    public static class WebHelper
    {
        public enum RequestType
        {
            GET
        }

        public enum SaveOption
        {
            /// <summary>
            /// A file already at the path is kept and not fetched again.
            /// </summary>
            Ignore
        }

        #region Requests

        /// <summary>
        /// Returns the body of the answer, or "" when the request fails.
        /// </summary>
        public static string GetResponse(string url, string query, RequestType requestType)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(String.IsNullOrEmpty(query) ? url : url + "?" + query);
                request.Method = requestType.ToString();
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Saves the file at the path; a WebException goes to the caller, and no partial file is left
        /// behind. A timeout of 0 keeps the default, anything else is in milliseconds.
        /// </summary>
        public static void DownloadImageFile(string url, string filePath, SaveOption saveOption, int timeout)
        {
            if (saveOption == SaveOption.Ignore && File.Exists(filePath))
            {
                return;
            }
            var request = (HttpWebRequest)WebRequest.Create(url);
            if (timeout != 0)
            {
                request.Timeout = timeout;
                request.ReadWriteTimeout = timeout;
            }
            try
            {
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var file = File.Create(filePath))
                {
                    stream.CopyTo(file);
                }
            }
            catch (Exception)
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                throw;
            }
        }

        /// <summary>
        /// Loads the image at the address.
        /// </summary>
        public static Image GetImage(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                // The image reads from this stream for as long as it lives, so it stays open.
                var memory = new MemoryStream();
                stream.CopyTo(memory);
                return Image.FromStream(memory);
            }
        }

        #endregion
    }
}
