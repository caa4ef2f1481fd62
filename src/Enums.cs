/*
 * Lists the supported blog services and the kinds of progress report raised while scanning and
 * downloading.
 */
namespace BlogBot
{
    public class Enums
    {
        public enum BlogTypes
        {
            Tumblr,
            Instagram,
            Flickr
        }

        public enum ProgressReportType
        {
            ScanningProgress,
            DownloadingImage,
            ImageDownloaded,
            ScanAborted,
            DownloadAborted,
            RunPaused,
            Timeout,
            PossibleNetworkError,
            DownloadError,
            Retrying
        }
    }
}
