using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using BlogBot.DataLayer;
using BlogBot.Helpers;
using BlogBot.Properties;

namespace BlogBot.Engines
{
    /// <summary>
    /// Base for the per-site engines: subclasses supply CheckUrl and DoScan, and this class runs
    /// the scan and then the download of pending URLs on one BackgroundWorker.
    /// </summary>
    public abstract class DefaultEngine
    {
        public const int PauseSleepValue = 300;
        /// <summary>
        /// Base pause before an automatic retry after a timeout; the actual pause grows with each
        /// attempt as attempt number times this value.
        /// </summary>
        public const int AutoretrySleepValue = 2000;
        /// <summary>
        /// Timeout passed to the download grows by this much per automatic retry, so the first
        /// retry uses 3000 and the tenth uses 30000.
        /// </summary>
        public const int AutoretryIncrement = 3000;
        /// <summary>
        /// A timing-out file gets this many automatic retries before the user or the TimeoutAction
        /// setting decides.
        /// </summary>
        public const int NumberOfAutoretries = 10;

        public delegate void RunProgressReportDelegate(object sender, RunProgressReportEventArgs args);

        public event RunProgressReportDelegate RunProgressReport;

        public delegate void RunDoneDelegate(object sender, EventArgs args);

        public event RunDoneDelegate RunDone;

        public bool RunPaused { get; set; }

        public abstract void CheckUrl(BlogItem blogItem, bool loadAvatar);

        public abstract void DoScan(BlogItem blogItem, BackgroundWorker currentWorker);

        public bool FilterFileType { get; private set; }
        public WebHelper.SaveOption SaveOption { get; set; }

        #region Scan and Download

        /// <summary>
        ///     Create the background worker object to perform download on a separate thread so as not to freeze (Hang) the
        ///     main Window (UI).
        /// </summary>
        private BackgroundWorker _myWorker;

        /// <summary>
        ///     Sets the default save option and determines whether file types are filtered.
        /// </summary>
        public DefaultEngine()
        {
            // FilterFileType is set when any one of the four file-type settings is off; only then
            // does each download go through FileHelper.IsFileWanted.
            SaveOption = WebHelper.SaveOption.Ignore;
            FilterFileType = false;
            if (!Settings.Default.DownloadJpgFiles)
            {
                FilterFileType = true;
            }
            if (!Settings.Default.DownloadPngFiles)
            {
                FilterFileType = true;
            }
            if (!Settings.Default.DownloadGifFiles)
            {
                FilterFileType = true;
            }
            if (!Settings.Default.DownloadOtherFiles)
            {
                FilterFileType = true;
            }
        }

        /// <summary>
        ///     Starts the scan.
        /// </summary>
        public void StartScan(BlogItem blogItem)
        {
            // The worker is created lazily and destroyed when a run completes, so each run gets a
            // fresh worker with its handlers attached once.
            if (_myWorker == null)
            {
                CreateMyWorker();
            }
            // A second StartScan while a run is busy is silently ignored rather than queued.
            if ((_myWorker != null) && (!_myWorker.IsBusy))
            {
                _myWorker.RunWorkerAsync(blogItem);
            }
        }

        /// <summary>
        ///     Initializes the background worker thread that work will be done on.
        /// </summary>
        private void CreateMyWorker()
        {
            _myWorker = new BackgroundWorker
                        {
                            WorkerReportsProgress = true,
                            WorkerSupportsCancellation = true
                        };

            _myWorker.DoWork += MyWorkerDoWork;
            _myWorker.ProgressChanged += MyWorkerProgressChanged;
            _myWorker.RunWorkerCompleted += MyWorkerRunWorkerCompleted;
        }

        /// <summary>
        ///     Destroys the background worker thread instance.
        /// </summary>
        private void DestroyMyWorker()
        {
            // Handlers are removed before Dispose so the discarded worker keeps no reference back
            // to this engine.
            _myWorker.DoWork -= MyWorkerDoWork;
            _myWorker.ProgressChanged -= MyWorkerProgressChanged;
            _myWorker.RunWorkerCompleted -= MyWorkerRunWorkerCompleted;
            _myWorker.Dispose();
            _myWorker = null;
        }

        /// <summary>
        ///     This is the event handler method for the "background worker thread-DoWork'. Do not attempt to add user to gui
        ///     features with this method (ie. TextBoxes).
        /// </summary>
        private void MyWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            var blogItem = e.Argument as BlogItem;
            // Download runs straight after the scan on the same worker thread; a cancel during the
            // scan skips the download entirely.
            DoScan(blogItem, _myWorker);
            if (!_myWorker.CancellationPending)
            {
                DoDownload(blogItem, _myWorker);
            }
        }

        /// <summary>
        ///     This is the event handler method for the "background worker thread-ProgressChanged'. This method is expressly
        ///     created for just this purpose.
        /// </summary>
        private void MyWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the thread that started the worker, so RunProgressReport subscribers may
            // touch controls; the worker thread only passes data through ReportProgress.
            var cArgs = e.UserState as RunProgressReportEventArgs;
            if (RunProgressReport != null)
            {
                RunProgressReport(this, cArgs);
            }
        }

        /// <summary>
        ///     Fires upon the 'Background Worker' thread completing it process. This allows us to do any cleanup and restore gui
        ///     buttons to their appropriate state.
        /// </summary>
        private void MyWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // RunDone is raised before the worker is destroyed, so handlers still see the worker
            // as it was when it finished. An error that ended the worker is reported first.
            if ((e.Error != null) && (RunProgressReport != null))
            {
                RunProgressReport(this, RunProgressReportEventArgsFactory.GetDownloadAbortedArgs(e.Error));
            }
            if (RunDone != null)
            {
                RunDone(this, new EventArgs());
            }
            DestroyMyWorker();
        }

        #endregion

        #region Scan

        /// <summary>
        ///     Handles the stopping of the scan process.
        /// </summary>
        public void StopScan()
        {
            // When no run is active, RunDone is raised straight away so the UI is reset the same
            // way as after a real finish.
            if (_myWorker != null)
            {
                if (_myWorker.IsBusy)
                {
                    // Let the thread know that it is asked to stop it's process
                    _myWorker.CancelAsync();
                }
                else
                {
                    // Destroy the object as we are already done
                    DestroyMyWorker();
                    // Signal that the process is over
                    if (RunDone != null)
                    {
                        RunDone(this, new EventArgs());
                    }
                }
            }
            else
            {
                // Signal that the process is over
                if (RunDone != null)
                {
                    RunDone(this, new EventArgs());
                }
            }
        }

        private enum QuitDownloadReason
        {
            None,
            CancelRequested,
            ManuallyAborted,
            MaxLimitReached
        }

        /// <summary>
        /// Downloads pending URLs one at a time until PendingImagesCount reaches zero, a cancel is
        /// seen, or an unregistered copy reaches Limitations.MaxDownloads; every outcome of a file
        /// that leaves it non-pending must also decrement PendingImagesCount, or this loop never
        /// ends.
        /// </summary>
        public void DoDownload(BlogItem blogItem, BackgroundWorker currentWorker)
        {
            // Variable to track how many items have been downloaded during this session.
            long itemsDownloaded = 0;

            // Records the first reason why the download is being stopped.
            QuitDownloadReason reasonToQuit = QuitDownloadReason.None;

            // Keep going until we run out of images to download
            while (blogItem.PendingImagesCount > 0)
            {
                // Check to see if a cancellation of the operation has been requested.
                if (currentWorker.CancellationPending)
                {
                    break;
                }

                // Variable to make sure we only report that the process has been paused only once (until unpause occurs) 
                bool pauseReported = false;
                // Run the pause checking logic only if user has asked to pause the run
                while (RunPaused)
                {
                    // Yup! We were asked to pause and now we need to check if we were asked to quit while being in pause mode
                    if (currentWorker.CancellationPending)
                    {
                        // Keep the first reason that was recorded.
                        if (reasonToQuit == QuitDownloadReason.None)
                        {
                            reasonToQuit = QuitDownloadReason.CancelRequested;
                        }
                        break;
                    }
                    if (pauseReported == false)
                    {
                        // Report Pause Mode
                        currentWorker.ReportProgress(0, RunProgressReportEventArgsFactory.GetPauseArgs());
                    }
                    pauseReported = true;
                    // Sleep for a while so as not to poll this in a constant loop
                    Thread.Sleep(PauseSleepValue);
                }
                // Check again if we were asked to cancel (multiple locations)
                if (currentWorker.CancellationPending)
                {
                    break;
                }

                // Create an instance of the DataLayer so as to access database methods
                var dataLayer = new BlogBotDataLayer();
                // Retrieve the next URL from the database that is pending download.
                string imageUrl = dataLayer.GetNextPendingImageUrl(blogItem);
                // Strip out unnecessary URL portion
                string FileName = imageUrl;
                // Only the part after the last slash is used; a name without an extension gets
                // ".jpg". Two URLs ending in the same name map to the same local file.
                if (FileName.Contains("/"))
                {
                    FileName = FileName.Substring(FileName.LastIndexOf('/') + 1);
                    if (!FileName.Contains("."))
                    {
                        FileName = FileName + ".jpg";
                    }
                }

                // filePath is built before the type check because IsFileWanted decides from the
                // path.
                string filePath = Path.Combine(blogItem.DownloadFolder, FileName);

                // Report out we are downloading a specific file (without the url)
                currentWorker.ReportProgress(0, RunProgressReportEventArgsFactory.GetDownloadingImageArgs(imageUrl, FileName));

                // Variable to overall control the repeating of downloads
                bool downloadAgain = true;
                // Variable that sets whether we are in RETRY mode versus passive download mode
                bool retryDownloadAgain = false;
                // Variable that sets when we are in the auto-retry mode
                bool autoretryEnabled = false;

                int autoretriesCount = 0;
                int autoretryTimeout = 0;
                // Reset for every file, so the growing timeout and pause never carry over to the
                // next URL.
                int autoretryPause = AutoretrySleepValue;

                // Loop to deal with downloading a file whilst having the option to retry the download over and over
                while ((downloadAgain) || (retryDownloadAgain) || (autoretryEnabled))
                {
                    // Variable to throw an appropriate error from our underlying code
                    Exception downloadException = null;

                    // Check to see if the cancellation of the application has been requested.
                    if (currentWorker.CancellationPending)
                    {
                        if (reasonToQuit == QuitDownloadReason.None)
                        {
                            reasonToQuit = QuitDownloadReason.CancelRequested;
                        }
                        break;
                    }

                    // Encapsulate the downloading of the file in an exception:
                    try
                    {
                        // Stop All Downloads
                        downloadAgain = false;
                        // No Retrying is on at first!
                        retryDownloadAgain = false;

                        int secondsTimeout = 0;
                        // A timeout of 0 is passed on the first attempt and only the automatic
                        // retries pass their growing value.
                        if (autoretryEnabled)
                        {
                            Thread.Sleep(autoretryPause);
                            secondsTimeout = autoretryTimeout;
                        }

                        // A skipped file type still counts as downloaded and moves to the
                        // downloaded list below, so it is not queued again.
                        if ((FilterFileType == false) || FileHelper.IsFileWanted(filePath))
                        {
                            // Actually attempt to download the file
                            WebHelper.DownloadImageFile(imageUrl, filePath, SaveOption, secondsTimeout);

                            var outputFile = new FileInfo(filePath);
                            // A zero-length result is deleted and fetched once more; if the delete
                            // fails the file is kept as it is.
                            if (outputFile.Exists && (outputFile.Length == 0))
                            {
                                try
                                {
                                    outputFile.Delete();
                                }
                                catch (Exception)
                                {
                                }
                                outputFile.Refresh();
                                if (!outputFile.Exists)
                                {
                                    WebHelper.DownloadImageFile(imageUrl, filePath, SaveOption, secondsTimeout);
                                }
                            }
                        }
                        // When file is successfully downloaded we track it
                        // (a link that a full scan queued again is counted as downloaded already)
                        if (!dataLayer.DownloadedImageUrlExists(blogItem, imageUrl))
                        {
                            blogItem.DownloadedImagesCount = blogItem.DownloadedImagesCount + 1;
                        }
                        blogItem.PendingImagesCount = blogItem.PendingImagesCount - 1;

                        /*
                         * Steps to Filter up to 5 x 1px by 1px images that could be between images served to tumblr viewers
                         */
                        if ((blogItem.BlogType == Enums.BlogTypes.Tumblr) && (Settings.Default.FilterTumblrImages != "None"))
                        {
                            // If the path of the downloaded file is valid (not an empty path)
                            if (File.Exists(filePath))
                            {
                                ImageFilterHelper.FilterTumblrPlaceHolderImage(filePath);
                            }
                        }

                        if (Settings.Default.FilterBlankImages != "None")
                        {
                            // If the path of the downloaded file is valid (not an empty path)
                            if (File.Exists(filePath))
                            {
                                ImageFilterHelper.FilterBlankImage(filePath);
                            }
                            // If the path of the downloaded file is valid (not an empty path)
                            if (File.Exists(filePath))
                            {
                                ImageFilterHelper.FilterEmptyImage(filePath);
                            }
                        }

                        // Do database housekeeping
                        dataLayer.MovePendingImageUrlToDownloaded(blogItem, imageUrl);

                        // Report out the downloaded URL
                        currentWorker.ReportProgress(0, RunProgressReportEventArgsFactory.GetImageDownloadedArgs(imageUrl, FileName));
                        // Increment the total amount of downloaded items
                        itemsDownloaded++;
                        autoretryEnabled = false;
                    }
                    catch (WebException ex)
                    {
                        // Deal with dead links first and the prime example we test is a typically Not Found error
                        if (ex.Status == WebExceptionStatus.ProtocolError)
                        {
                            dataLayer.MovePendingImageUrlToDead(blogItem, imageUrl);
                            blogItem.DeadLinksCount++;
                            blogItem.PendingImagesCount--;
                            break;
                        }
                        // ...slightly different error, possibly a network problem.
                        if (ex.Status == WebExceptionStatus.NameResolutionFailure)
                        {
                            currentWorker.ReportProgress(0, RunProgressReportEventArgsFactory.GetPossibleNetworkErrorArgs(ex));
                            // The link stays pending for the next run, and this run stops.
                            currentWorker.CancelAsync();
                            break;
                        }
                        if (ex.Status == WebExceptionStatus.UnknownError)
                        {
                            // The innermost exception is shown, since an UnknownError usually
                            // wraps the real cause.
                            downloadException = ex;
                            while (downloadException.InnerException != null)
                            {
                                downloadException = downloadException.InnerException;
                            }
                        }
                        else if (ex.Status == WebExceptionStatus.Timeout)
                        {
                            if (autoretriesCount < NumberOfAutoretries)
                            {
                                // continue skips the user prompt below; the next pass sleeps
                                // autoretryPause and then retries with autoretryTimeout.
                                autoretryEnabled = true;
                                autoretriesCount = autoretriesCount + 1;
                                autoretryTimeout = autoretriesCount * AutoretryIncrement;
                                autoretryPause = autoretriesCount * AutoretrySleepValue;
                                continue;
                            }
                            autoretryEnabled = false;
                            // With the "Handle" setting, a timeout that has used all automatic
                            // retries is marked dead without a prompt.
                            if (Settings.Default.TimeoutAction == "Handle")
                            {
                                dataLayer.MovePendingImageUrlToDead(blogItem, imageUrl);
                                blogItem.DeadLinksCount++;
                                blogItem.PendingImagesCount--;
                                break;
                            }

                            // Set the and link args event to throw
                            var timedOutArgs = RunProgressReportEventArgsFactory.GetTimeoutArgs(imageUrl, FileName);
                            // Report that we timed out attempting to download the file
                            currentWorker.ReportProgress(0, timedOutArgs);

                            // Loop until the user has reported one of 3 end results
                            while (timedOutArgs.ErrorResolution == DialogResult.None)
                            {
                                Thread.Sleep(PauseSleepValue);
                                // Do nothing, wait for a response from the user
                            }

                            // Handle the user response 
                            switch (timedOutArgs.ErrorResolution)
                            {
                                // #1 - Cancel the 'background worked' thread. The next download loop will handle the canceling fine.
                                case DialogResult.Abort:
                                    // Only flags the cancel; the check at the top of the retry
                                    // loop or after it stops the run.
                                    currentWorker.CancelAsync();
                                    if (reasonToQuit == QuitDownloadReason.None)
                                    {
                                        reasonToQuit = QuitDownloadReason.ManuallyAborted;
                                    }
                                    // Stop this file from being further attempted to be downloaded.
                                    retryDownloadAgain = false;
                                    break;

                                    // #2 - Retry Mode
                                case DialogResult.Retry:
                                    // The URL stays pending and the loop tries it again; the
                                    // automatic retry counter is not reset, so a new timeout on
                                    // this file goes straight back to the prompt.
                                    retryDownloadAgain = true;
                                    currentWorker.ReportProgress(0, RunProgressReportEventArgsFactory.GetRetryingArgs(imageUrl, FileName));
                                    // Do not do the database tasks as this item needs to remain pending as we are attempting a retry 
                                    break;

                                    // #3 - The user does not care about the file, kill it off... it should not be added to the download again list
                                    // as we missed it and don't know why we missed it
                                case DialogResult.Ignore:
                                    // Ignoring a file moves it to the dead list and decrements the
                                    // pending count, so the outer loop can finish.
                                    retryDownloadAgain = false;
                                    dataLayer.MovePendingImageUrlToDead(blogItem, imageUrl);
                                    blogItem.DeadLinksCount++;
                                    blogItem.PendingImagesCount--;
                                    break;
                            }
                        }
                        else
                        {
                            downloadException = ex;
                        }
                    }
                    catch (IOException ex)
                    {
                        // Since we are streaming and saving to a local file an IO Exception can be thrown when the file is "locked" by another program
                        downloadException = ex;
                    }
                    catch (Exception ex)
                    {
                        // Any other errors are left to this general exception catch
                        downloadException = ex;
                    }

                    // Check to see if we hit some type of error
                    if (downloadException != null)
                    {
                        // An error was hit, so we need to tell the user about it
                        RunProgressReportEventArgs args = RunProgressReportEventArgsFactory.GetDownloadErrorArgs(downloadException);
                        // Any recorded error, including a timeout's UnknownError cause, leads to
                        // the same abort, retry or ignore prompt.
                        currentWorker.ReportProgress(0, args);

                        // Loop until the user has reported one of 3 end results
                        while (args.ErrorResolution == DialogResult.None)
                        {
                            Thread.Sleep(PauseSleepValue);
                            // Do nothing, wait for a response from the user
                        }

                        // Handle the user response 
                        switch (args.ErrorResolution)
                        {
                                // #1 - Cancel the 'background worked' thread. The next download loop will handle the canceling fine.
                            case DialogResult.Abort:
                                currentWorker.CancelAsync();
                                // Stop this file from being further attempted to be downloaded.
                                retryDownloadAgain = false;
                                if (reasonToQuit == QuitDownloadReason.None)
                                {
                                    reasonToQuit = QuitDownloadReason.ManuallyAborted;
                                }
                                currentWorker.ReportProgress(0, RunProgressReportEventArgsFactory.GetDownloadAbortedArgs(downloadException));
                                break;

                                // #2 - Retry Mode
                            case DialogResult.Retry:

                                retryDownloadAgain = true;
                                // Do not do the database tasks as this item needs to remain pending as we are attempting a retry 
                                break;

                                // #3 - The user does not care about the file, kill it off... it should not be added to the download again list
                                // as we missed it and don't know why we missed it
                            case DialogResult.Ignore:
                                retryDownloadAgain = false;
                                dataLayer.MovePendingImageUrlToDead(blogItem, imageUrl);
                                blogItem.DeadLinksCount++;
                                blogItem.PendingImagesCount--;
                                break;
                        }
                    }
                }
                // Check to see if the download limit was reached or the cancellation of the application has been requested.
                if ((!Program.IsRegistered && (itemsDownloaded >= Limitations.MaxDownloads)) || currentWorker.CancellationPending)
                {
                    break;
                }
                // Sleep for a while before going in for another file
                Thread.Sleep(Program.IsRegistered ? Settings.Default.ThreadSleepValue : Limitations.SleepValue);
            }
            // Runs on every exit from the loop, including a cancel.
            blogItem.SmartEnable();
        }

        #endregion
    }
}
