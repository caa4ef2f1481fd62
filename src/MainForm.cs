/*
 * Lists the stored blogs and runs an update that takes the enabled blogs from a queue and hands
 * them, one at a time, to an engine chosen by blog type. Update and Full scan fill the queue and
 * call StartNextBlog, which starts an engine and returns. The engine's RunDone event then saves
 * that blog and calls StartNextBlog again, so the run moves forward event by event until the queue
 * is empty. Progress reports update the running row and count downloads, and error reports ask the
 * user how the engine goes on. Stop and an Abort answer clear the queue, so the run ends after the
 * current blog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BlogBot.Engines;
using BlogBot.Forms;
using BlogBot.Helpers;
using BlogBot.Properties;

namespace BlogBot
{
    /// <summary>
    /// The main window: lists the stored blogs and runs Update, which scans and downloads every
    /// enabled blog in turn, one engine at a time.
    /// </summary>
    public class MainForm : Form
    {
        #region Members

        /// <summary>
        /// Blogs of the current Update still waiting for their turn.
        /// </summary>
        private readonly Queue<MainListViewItem> _runQueue = new Queue<MainListViewItem>();
        /// <summary>
        /// The blog being scanned and downloaded, and its engine; both null while no run is active.
        /// </summary>
        private MainListViewItem _runningItem;
        private DefaultEngine _engine;
        /// <summary>
        /// Number of blogs queued when the run started; StartNextBlog shows it next to _runNumber,
        /// as in blog 2 of 5.
        /// </summary>
        private int _runCount;
        /// <summary>
        /// Counts every dequeued blog, including one skipped because its folder could not be made.
        /// So the shown position can jump: with three blogs and a failing second folder, the label
        /// goes from 1 of 3 to 3 of 3.
        /// </summary>
        private int _runNumber;
        /// <summary>
        /// Images reported as downloaded across all blogs of the run, shown in the final status
        /// text.
        /// </summary>
        private int _downloadedCount;
        /// <summary>
        /// Set when the queue is dropped by Stop or an Abort answer; the final status then leaves
        /// out the done text.
        /// </summary>
        private bool _runStopped;

        #endregion

        #region Constructors

        public MainForm()
        {
            InitializeComponent();

            // The first use of the data layer creates the database.
            foreach (var blogItem in new BlogBotDataLayer().GetAllBlogItems())
            {
                AddListItem(blogItem);
            }
            // Leaves the list buttons and Update usable and gives the pause button its text, which
            // the designer code never sets.
            SetRunning(false);
        }

        #endregion

        #region Blog List

        private void AddListItem(BlogItem blogItem)
        {
            // A blog added without an avatar shows none.
            if (blogItem.Avatar != null)
            {
                // The avatar is stored under the blog's Id as text, the same key MainListViewItem
                // sets as its ImageKey, so the row finds its icon through it.
                BlogImageList.Images.Add(blogItem.Id.ToString(), blogItem.Avatar);
            }
            BlogListView.Items.Add(new MainListViewItem(blogItem));
        }

        /// <summary>
        /// The selected row, or null after telling the user that none is selected.
        /// </summary>
        private MainListViewItem GetSelectedItem()
        {
            if (BlogListView.SelectedItems.Count == 0)
            {
                MessageBox.Show(this, Resources.MainFormNoBlogsSelectedText, Resources.MainFormNoBlogsSelectedCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            // The list allows only one selection, so the first selected item is the only one.
            return (MainListViewItem)BlogListView.SelectedItems[0];
        }

        private void AddButtonClick(object sender, EventArgs e)
        {
            using (var wizard = new AddBlogWizardForm(BlogListView.Items))
            {
                if (wizard.ShowDialog(this) == DialogResult.OK)
                {
                    // Saved before the row is added, so a save that throws leaves no row for an
                    // unsaved blog.
                    new BlogBotDataLayer().SaveBlogItem(wizard.NewBlogItem);
                    AddListItem(wizard.NewBlogItem);
                }
            }
        }

        private void EditButtonClick(object sender, EventArgs e)
        {
            var item = GetSelectedItem();
            if (item == null)
            {
                return;
            }
            // The running blog is shown read-only, since its engine is changing it.
            using (var editForm = new EditBlogForm(item.MyBlogItem, item == _runningItem))
            {
                if (editForm.ShowDialog(this) == DialogResult.OK)
                {
                    new BlogBotDataLayer().SaveBlogItem(item.MyBlogItem);
                }
            }
            // The dialog's dead-link buttons change the counts however it was closed.
            item.RefreshColumns();
        }

        private void DeleteButtonClick(object sender, EventArgs e)
        {
            var item = GetSelectedItem();
            if (item == null)
            {
                return;
            }
            // A blog the run still holds, whether running or waiting, is kept, because its row and
            // item are used when its turn comes or when its engine finishes.
            if (item == _runningItem || _runQueue.Contains(item))
            {
                MessageBox.Show(this, string.Format(Resources.MainFormCannotDeleteText, item.MyBlogItem.BlogName), Resources.MainFormCannotDeleteCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Button2 makes No the default answer, so pressing Enter does not delete.
            if (MessageBox.Show(this, string.Format(Resources.MainFormDeleteBlogQuestionText, item.MyBlogItem.BlogName), Resources.ApplicationPleaseConfirmCaption,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                new BlogBotDataLayer().DeleteBlogItem(item.MyBlogItem);
                BlogListView.Items.Remove(item);
            }
        }

        #endregion

        #region Update Run

        private void UpdateButtonClick(object sender, EventArgs e)
        {
            // Only enabled blogs are queued, and each queued row shows the enqueued status until
            // its turn.
            foreach (MainListViewItem item in BlogListView.Items)
            {
                if (item.MyBlogItem.Enabled)
                {
                    item.Status = Resources.MainListViewItemEnqueuedStatus;
                    _runQueue.Enqueue(item);
                }
            }
            // With no enabled blog the count is 0, and StartNextBlog ends the run at once with a
            // report of 0 downloads.
            _runCount = _runQueue.Count;
            _runNumber = 0;
            _downloadedCount = 0;
            _runStopped = false;
            // Update and Full scan are disabled before the first engine starts, so the queue is
            // not filled twice during a run.
            SetRunning(true);
            StartNextBlog();
        }

        /// <summary>
        /// Asks how the selected blog is scanned in full, flags it, and starts the same run as Update.
        /// </summary>
        private void FullScanButtonClick(object sender, EventArgs e)
        {
            var item = GetSelectedItem();
            if (item == null)
            {
                return;
            }
            // Cancel, the default answer, changes nothing; Yes sets FullScanDownloadAll and No
            // clears it.
            var answer = MessageBox.Show(this, string.Format(Resources.MainFormFullScanOptionText, item.MyBlogItem.BlogName), Resources.MainFormFullScanOptionCaption,
                                         MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);
            if (answer == DialogResult.Cancel)
            {
                return;
            }
            // Only the selected blog gets the flags, but the run that follows still covers every
            // enabled blog.
            item.MyBlogItem.ForceFullScan = true;
            item.MyBlogItem.FullScanDownloadAll = answer == DialogResult.Yes;
            UpdateButtonClick(sender, e);
        }

        /// <summary>
        /// Starts the engine of the next queued blog whose download folder exists or can be made;
        /// when none is left the run ends.
        /// </summary>
        private void StartNextBlog()
        {
            while (_runQueue.Count > 0)
            {
                var item = _runQueue.Dequeue();
                _runNumber++;
                try
                {
                    // The folder is made before the engine starts. On failure the row's status is
                    // cleared and the loop tries the next queued blog instead of ending the run.
                    Directory.CreateDirectory(item.MyBlogItem.DownloadFolder);
                }
                catch (Exception ex)
                {
                    item.Status = "";
                    MessageBox.Show(this, string.Format(Resources.ApplicationCouldntCreateDownloadFolderText, item.MyBlogItem.DownloadFolder, ex.Message), Resources.ApplicationSomethingHappenedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }
                _runningItem = item;
                _runningItem.Status = Resources.MainListViewItemScanningBlogStatus;
                RunStatusLabel.Text = string.Format(Resources.MainFormUpdateProgressText, item.MyBlogItem.BlogName, _runNumber, _runCount);
                _engine = EngineHelper.GetEngine(item.MyBlogItem.BlogType);
                // Handlers are attached to each engine and removed again in EngineRunDone before
                // the next engine gets them.
                _engine.RunProgressReport += EngineRunProgressReport;
                _engine.RunDone += EngineRunDone;
                // A pause pressed during the previous blog holds this one too.
                _engine.RunPaused = PauseButton.Checked;
                _engine.StartScan(item.MyBlogItem);
                // The run goes on inside the engine; EngineRunDone calls back here for the next
                // blog.
                return;
            }
            // Reached when the queue is empty: after the last blog, on a run with no enabled
            // blogs, or after Stop or Abort.
            SetRunning(false);
            RunStatusLabel.Text = string.Format(Resources.MainFormUpdateDoneReportText, _downloadedCount);
            // With 7 downloads and no stop, the label shows the done text followed by the 7-image
            // report; after a stop it shows only the report.
            if (!_runStopped)
            {
                RunStatusLabel.Text = Resources.MainFormUpdateDoneText + " " + RunStatusLabel.Text;
            }
        }

        private void EngineRunProgressReport(object sender, RunProgressReportEventArgs args)
        {
            _runningItem.UpdateStatus(args);
            if (args.ReportType == Enums.ProgressReportType.ImageDownloaded)
            {
                _downloadedCount++;
            }
            // The worker thread waits until ErrorResolution is set; on Abort the engine stops itself.
            var resolution = DialogResult.None;
            if (args.ReportType == Enums.ProgressReportType.Timeout)
            {
                resolution = MessageBox.Show(this, string.Format(Resources.MainFormTimeoutErrorText, args.ImageUrl), Resources.MainFormTimeoutErrorCaption,
                                             MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
            }
            else if (args.ReportType == Enums.ProgressReportType.DownloadError)
            {
                resolution = MessageBox.Show(this, string.Format(Resources.MainFormDownloadErrorText, args.Exception.Message), Resources.MainFormDownloadErrorCaption,
                                             MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
            }
            // Abort also empties the queue, so the run ends after this blog; Retry and Ignore only
            // go back to the engine.
            if (resolution == DialogResult.Abort)
            {
                DropQueue();
            }
            args.ErrorResolution = resolution;
        }

        /// <summary>
        /// Saves the finished blog, with what its run found, and goes on with the next one.
        /// </summary>
        private void EngineRunDone(object sender, EventArgs args)
        {
            _engine.RunProgressReport -= EngineRunProgressReport;
            _engine.RunDone -= EngineRunDone;
            _engine = null;
            // The blog is saved whatever the outcome, so what the run changed is kept even after a
            // stop.
            new BlogBotDataLayer().SaveBlogItem(_runningItem.MyBlogItem);
            // Only StopButtonClick sets Cancelling, so a stopped blog ends as aborted. A dead blog
            // shows the invalid text, and any other blog keeps its last progress report.
            if (_runningItem.Status == Resources.MainListViewItemCancellingStatus)
            {
                _runningItem.Status = Resources.MainListViewItemScanAbortedStatus;
            }
            else if (_runningItem.MyBlogItem.Dead)
            {
                _runningItem.Status = Resources.ApplicationBlogItemInvalidText;
            }
            _runningItem.RefreshColumns();
            // Cleared before StartNextBlog, which sets it again if another blog starts.
            _runningItem = null;
            StartNextBlog();
        }

        /// <summary>
        /// CheckOnClick flips Checked before Click is raised, so Checked already holds the new
        /// state here. The button is enabled only while a run is active, which is when _engine is
        /// set.
        /// </summary>
        private void PauseButtonClick(object sender, EventArgs e)
        {
            _engine.RunPaused = PauseButton.Checked;
            PauseButton.Text = PauseButton.Checked ? "Resume" : "Pause";
        }

        private void StopButtonClick(object sender, EventArgs e)
        {
            // The running blog ends through RunDone.
            DropQueue();
            // The status is set before StopScan, so EngineRunDone can tell a stopped blog from one
            // that finished.
            _runningItem.Status = Resources.MainListViewItemCancellingStatus;
            _engine.StopScan();
        }

        /// <summary>
        /// Ends the run after the running blog: the queued blogs are not updated.
        /// </summary>
        private void DropQueue()
        {
            // Rows still waiting lose their enqueued status, since they will not run.
            foreach (var item in _runQueue)
            {
                item.Status = "";
            }
            _runQueue.Clear();
            _runStopped = true;
        }

        private void SetRunning(bool running)
        {
            UpdateButton.Enabled = !running;
            FullScanButton.Enabled = !running;
            PauseButton.Enabled = running;
            // Each start and end of a run clears the pause, so StartNextBlog gives the first
            // engine of a new run an unpaused state.
            PauseButton.Checked = false;
            PauseButton.Text = "Pause";
            StopButton.Enabled = running;
        }

        #endregion

        // ===============================================================================================================
        // DESIGNER CODE
        // ===============================================================================================================
        #region /* DESIGNER CODE */

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: six list columns, 16 by 16 avatar icons, and toolbar buttons wired to
        /// the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MainToolStrip = new System.Windows.Forms.ToolStrip();
            this.AddButton = new System.Windows.Forms.ToolStripButton();
            this.EditButton = new System.Windows.Forms.ToolStripButton();
            this.DeleteButton = new System.Windows.Forms.ToolStripButton();
            this.UpdateButton = new System.Windows.Forms.ToolStripButton();
            this.FullScanButton = new System.Windows.Forms.ToolStripButton();
            this.PauseButton = new System.Windows.Forms.ToolStripButton();
            this.StopButton = new System.Windows.Forms.ToolStripButton();
            this.BlogListView = new System.Windows.Forms.ListView();
            this.BlogImageList = new System.Windows.Forms.ImageList(this.components);
            this.MainStatusStrip = new System.Windows.Forms.StatusStrip();
            this.RunStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.MainToolStrip.SuspendLayout();
            this.MainStatusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainToolStrip
            // 
            this.MainToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.MainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddButton,
            this.EditButton,
            this.DeleteButton,
            new System.Windows.Forms.ToolStripSeparator(),
            this.UpdateButton,
            this.FullScanButton,
            this.PauseButton,
            this.StopButton});
            this.MainToolStrip.Name = "MainToolStrip";
            // 
            // AddButton
            // 
            this.AddButton.Name = "AddButton";
            this.AddButton.Text = "Add";
            this.AddButton.Click += new System.EventHandler(this.AddButtonClick);
            // 
            // EditButton
            // 
            this.EditButton.Name = "EditButton";
            this.EditButton.Text = "Edit";
            this.EditButton.Click += new System.EventHandler(this.EditButtonClick);
            // 
            // DeleteButton
            // 
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Text = "Delete";
            this.DeleteButton.Click += new System.EventHandler(this.DeleteButtonClick);
            // 
            // UpdateButton
            // 
            this.UpdateButton.Name = "UpdateButton";
            this.UpdateButton.Text = "Update";
            this.UpdateButton.Click += new System.EventHandler(this.UpdateButtonClick);
            // 
            // FullScanButton
            // 
            this.FullScanButton.Name = "FullScanButton";
            this.FullScanButton.Text = "Full scan";
            this.FullScanButton.Click += new System.EventHandler(this.FullScanButtonClick);
            // 
            // PauseButton
            // 
            this.PauseButton.CheckOnClick = true;
            this.PauseButton.Name = "PauseButton";
            this.PauseButton.Click += new System.EventHandler(this.PauseButtonClick);
            // 
            // StopButton
            // 
            this.StopButton.Name = "StopButton";
            this.StopButton.Text = "Stop";
            this.StopButton.Click += new System.EventHandler(this.StopButtonClick);
            // 
            // BlogListView
            // 
            this.BlogListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            new System.Windows.Forms.ColumnHeader {Text = "Blog", Width = 180},
            new System.Windows.Forms.ColumnHeader {Text = "Type", Width = 80},
            new System.Windows.Forms.ColumnHeader {Text = "Status", Width = 260},
            new System.Windows.Forms.ColumnHeader {Text = "Pending", Width = 70},
            new System.Windows.Forms.ColumnHeader {Text = "Downloaded", Width = 80},
            new System.Windows.Forms.ColumnHeader {Text = "Dead", Width = 60}});
            this.BlogListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BlogListView.FullRowSelect = true;
            this.BlogListView.HideSelection = false;
            this.BlogListView.MultiSelect = false;
            this.BlogListView.Name = "BlogListView";
            this.BlogListView.SmallImageList = this.BlogImageList;
            this.BlogListView.View = System.Windows.Forms.View.Details;
            // 
            // BlogImageList
            // 
            this.BlogImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.BlogImageList.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // MainStatusStrip
            // 
            this.MainStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.RunStatusLabel});
            this.MainStatusStrip.Name = "MainStatusStrip";
            // 
            // RunStatusLabel
            // 
            this.RunStatusLabel.Name = "RunStatusLabel";
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 400);
            this.Controls.Add(this.BlogListView);
            this.Controls.Add(this.MainStatusStrip);
            this.Controls.Add(this.MainToolStrip);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BlogBot";
            this.MainToolStrip.ResumeLayout(false);
            this.MainToolStrip.PerformLayout();
            this.MainStatusStrip.ResumeLayout(false);
            this.MainStatusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.ToolStrip MainToolStrip;
        internal System.Windows.Forms.ToolStripButton AddButton;
        internal System.Windows.Forms.ToolStripButton EditButton;
        internal System.Windows.Forms.ToolStripButton DeleteButton;
        internal System.Windows.Forms.ToolStripButton UpdateButton;
        internal System.Windows.Forms.ToolStripButton FullScanButton;
        internal System.Windows.Forms.ToolStripButton PauseButton;
        internal System.Windows.Forms.ToolStripButton StopButton;
        internal System.Windows.Forms.ListView BlogListView;
        private System.Windows.Forms.ImageList BlogImageList;
        private System.Windows.Forms.StatusStrip MainStatusStrip;
        internal System.Windows.Forms.ToolStripStatusLabel RunStatusLabel;

        #endregion
    }
}
