/*
 * Carries one progress report from a scanning or downloading worker to the window, sent through
 * BackgroundWorker.ReportProgress. The static factory builds each report type with just the fields
 * it uses. For reports that need an answer, the window writes ErrorResolution on its own thread
 * while the worker thread reads it.
 */
using System;
using System.Windows.Forms;

namespace BlogBot.Engines
{
    /// <summary>
    /// One progress report of a run. For Timeout and DownloadError reports the worker thread waits
    /// until the window sets ErrorResolution.
    /// </summary>
    public class RunProgressReportEventArgs : EventArgs
    {
        /// <summary>
        /// Backs ErrorResolution as a volatile int, so a value written on the window's thread is
        /// seen by the worker thread that reads it, without locking.
        /// </summary>
        private volatile int _errorResolution;

        public RunProgressReportEventArgs(Enums.ProgressReportType reportType)
        {
            ReportType = reportType;
            // None is the starting value, and it stays until the window picks an answer.
            ErrorResolution = DialogResult.None;
        }

        public Enums.ProgressReportType ReportType { get; private set; }

        public string ImageUrl { get; set; }

        public string FileName { get; set; }

        public Exception Exception { get; set; }

        public long CurrentCount { get; set; }

        public long TotalCount { get; set; }

        public DialogResult ErrorResolution
        {
            get { return (DialogResult)_errorResolution; }
            // The cast keeps the DialogResult numbers, and every DialogResult member fits in the
            // int.
            set { _errorResolution = (int)value; }
        }
    }

    /// <summary>
    /// Builds the reports that the engines send.
    /// </summary>
    public static class RunProgressReportEventArgsFactory
    {
        public static RunProgressReportEventArgs GetPauseArgs()
        {
            return new RunProgressReportEventArgs(Enums.ProgressReportType.RunPaused);
        }

        public static RunProgressReportEventArgs GetScanningProgressArgs(long currentCount, long totalCount)
        {
            // Both counts come from the caller; in PagedEngine's scan, 45 posts seen of a blog's
            // 200 sends 45 and 200.
            return new RunProgressReportEventArgs(Enums.ProgressReportType.ScanningProgress) {CurrentCount = currentCount, TotalCount = totalCount};
        }

        /// <summary>
        /// Each factory sets only the fields its type uses. ImageUrl, FileName and Exception stay
        /// null on the other types, and the counts stay 0 outside ScanningProgress.
        /// </summary>
        public static RunProgressReportEventArgs GetDownloadingImageArgs(string imageUrl, string fileName)
        {
            return new RunProgressReportEventArgs(Enums.ProgressReportType.DownloadingImage) {ImageUrl = imageUrl, FileName = fileName};
        }

        public static RunProgressReportEventArgs GetImageDownloadedArgs(string imageUrl, string fileName)
        {
            return new RunProgressReportEventArgs(Enums.ProgressReportType.ImageDownloaded) {ImageUrl = imageUrl, FileName = fileName};
        }

        public static RunProgressReportEventArgs GetTimeoutArgs(string imageUrl, string fileName)
        {
            return new RunProgressReportEventArgs(Enums.ProgressReportType.Timeout) {ImageUrl = imageUrl, FileName = fileName};
        }

        public static RunProgressReportEventArgs GetRetryingArgs(string imageUrl, string fileName)
        {
            return new RunProgressReportEventArgs(Enums.ProgressReportType.Retrying) {ImageUrl = imageUrl, FileName = fileName};
        }

        public static RunProgressReportEventArgs GetPossibleNetworkErrorArgs(Exception exception)
        {
            return new RunProgressReportEventArgs(Enums.ProgressReportType.PossibleNetworkError) {Exception = exception};
        }

        public static RunProgressReportEventArgs GetDownloadErrorArgs(Exception exception)
        {
            return new RunProgressReportEventArgs(Enums.ProgressReportType.DownloadError) {Exception = exception};
        }

        public static RunProgressReportEventArgs GetDownloadAbortedArgs(Exception exception)
        {
            return new RunProgressReportEventArgs(Enums.ProgressReportType.DownloadAborted) {Exception = exception};
        }
    }
}
