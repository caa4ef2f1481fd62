using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BlogBot.DataLayer;
using JCS.Common;
using BlogBot.Engines;
using BlogBot.Helpers;
using BlogBot.Properties;

namespace BlogBot.Forms
{
    /// <summary>
    /// Class EditBlogForm
    /// </summary>
    public partial class EditBlogForm : Form
    {
        #region Members

        private BlogItem _blogItem;
        /// <summary>
        /// When true, the name, enabled flag, folder, OK and dead-link actions are disabled.
        /// </summary>
        private bool _locked;
        /// <summary>
        /// True only after Cancel is clicked. It lets the form close with an empty folder.
        /// </summary>
        private bool _isCancelling;

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="EditBlogForm"/> class.
        /// </summary>
        /// <param name="blogItem">The blogItem.</param>
        /// <param name="locked">if set to <c>true</c> [locked].</param>
        public EditBlogForm(BlogItem blogItem, bool locked)
        {
            //
            // The InitializeComponent() call is required for Windows Forms 
            // designer support.
            //
            InitializeComponent();

            _blogItem = blogItem;
            _locked = locked;

            // Posts the total has that the last count lacks, floored at zero. Total 120 and last
            // 100 give 20; total 90 and last 100 would give -10, shown as 0.
            long missingPosts = _blogItem.TotalPostCount - _blogItem.LastPostCount;
            if (missingPosts < 0)
            {
                missingPosts = 0;
            }

            Text = _blogItem.BlogName;
            NameTextBox.Text = _blogItem.BlogName;
            EnabledCheckBox.Checked = _blogItem.Enabled;
            BlogTypeLabel.Text = _blogItem.BlogType.ToString();
            BlogNameLinkLabel.Text = _blogItem.BlogUrl;
            DownloadLocationTextBox.Text = _blogItem.DownloadFolder;
            LastScanLabel.Text = _blogItem.LastScan.HasValue ? FormatHelper.FormatDate(_blogItem.LastScan) : Resources.ApplicationNeverText;
            LastUpdateLabel.Text = _blogItem.LastUpdate.HasValue ? FormatHelper.FormatDate(_blogItem.LastUpdate) : Resources.ApplicationUnknownText;
            // Shows "unknown" only when both the last count and the missing posts are zero.
            PostsLabel.Text = _blogItem.LastPostCount + missingPosts > 0 ? string.Format(Resources.EditBlogFormPostsText, _blogItem.LastPostCount, missingPosts) : Resources.ApplicationUnknownText;
            // Shows "unknown" only when both the downloaded and pending counts are zero.
            ImagesLabel.Text = _blogItem.DownloadedImagesCount + _blogItem.PendingImagesCount > 0 ? string.Format(Resources.EditBlogFormDownloadedText, _blogItem.DownloadedImagesCount, _blogItem.PendingImagesCount) : Resources.ApplicationUnknownText;
            DeadLinksLabel.Text = _blogItem.DeadLinksCount.ToString(CultureInfo.InvariantCulture);
                        
            // Offered only for Tumblr blogs, and only when the Tumblr image filter setting isn't
            // "None".
            ApplyTumblrFilterButton.Enabled = _blogItem.BlogType == Enums.BlogTypes.Tumblr && Settings.Default.FilterTumblrImages != "None";
            RetryDeadLinksButton.Enabled = _blogItem.DeadLinksCount > 0;
            
            if (_blogItem.Avatar != null)
            {
                AvatarPictureBox.Image = _blogItem.Avatar;
            }

            // When the dialog opens unlocked, the engine for this blog type checks the URL. This
            // must stay above the Dead test, which reads the item after the check.
            if (!_locked)
            {
                DefaultEngine engine = EngineHelper.GetEngine(_blogItem.BlogType);
                engine.CheckUrl(_blogItem, false);
            }

            if (_blogItem.Dead)
            {
                ErrorToolTip.SetToolTip(BlogNameLinkLabel, Resources.ApplicationBlogItemInvalidText);
                BlogNameLinkLabel.LinkColor = Color.Red;
                BlogNameLinkLabel.ActiveLinkColor = Color.Red;
                BlogNameLinkLabel.VisitedLinkColor = Color.Red;
                UrlErrorPictureBox.Visible = true;
                // A dead blog is also locked, so the block below makes it read-only. This line
                // must stay above that block.
                _locked = true;
            }

            if (_locked)
            {
                // box1 holds the borderless name box; the grey marks it as read-only.
                box1.BackColor = Color.FromArgb(240, 240, 240);
                NameTextBox.ReadOnly = true;
                EnabledCheckBox.Enabled = false;
                DownloadLocationTextBox.Enabled = false;
                ChangeDownloadLocationLinkLabel.Enabled = false;
                OkButton.Enabled = false;
                RetryDeadLinksButton.Enabled = false;
                ClearAllDeadLinksButton.Enabled = false;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Handles the Click event of OkButton controls.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OkButtonClick(object sender, EventArgs e)
        {
            // With the folder box empty the closing is blocked, and the blog keeps its values.
            if (!string.IsNullOrEmpty(DownloadLocationTextBox.Text))
            {
                _blogItem.BlogName = NameTextBox.Text;
                _blogItem.DownloadFolder = DownloadLocationTextBox.Text;
                _blogItem.Enabled = EnabledCheckBox.Checked;
            }

            // Set before Close so the caller's ShowDialog returns OK. CloseButton returns Cancel
            // through its designer DialogResult.
            DialogResult = DialogResult.OK;

            Close();
        }

        /// <summary>
        /// Handles the Click event of the CloseButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void CancelButtonClick(object sender, EventArgs e)
        {
            // Set before Close so the FormClosing handler skips the empty-folder check.
            _isCancelling = true;
            Close();
        }

        /// <summary>
        /// Handles the LinkClicked event of ChangeDownloadLocationLinkLabel.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void ChangeDownloadLocationLinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The folder picker starts at the current folder only when one is set.
            if (!string.IsNullOrEmpty(_blogItem.DownloadFolder))
            {
                DownloadFolderBrowserDialog.SelectedPath = _blogItem.DownloadFolder;
            }

            if (DownloadFolderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                DownloadLocationTextBox.Text = DownloadFolderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Handles the FormClosing event of the EditBlogFormForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FormClosingEventArgs"/> instance containing the event data.</param>
        private void EditBlogFormFormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is blocked while the folder box is empty, unless Cancel was pressed. This
            // covers OK and the title-bar close button, which leave _isCancelling false.
            if (string.IsNullOrEmpty(DownloadLocationTextBox.Text) && !_isCancelling)
            {
                MessageBox.Show(this, Resources.EditBlogFormFolderMissingText, Resources.EditBlogFormFolderMissingCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the ApplyTumblrFilterButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ApplyTumblrFilterButtonClick(object sender, EventArgs e)
        {
            ApplyFilterForm filterForm = new ApplyFilterForm(_blogItem, ApplyFilterForm.FilterType.TumblrPlaceholders);
            filterForm.ShowDialog(this);
        }
        private void ApplyBlankFilterButtonClick(object sender, EventArgs e)
        {
            ApplyFilterForm filterForm = new ApplyFilterForm(_blogItem, ApplyFilterForm.FilterType.BlankAndEmpty);
            filterForm.ShowDialog(this);
        }
        private void RetryDeadLinksButtonClick(object sender, EventArgs e)
        {
            // Disabled first so one open dialog can't requeue the same links twice.
            RetryDeadLinksButton.Enabled = false;
            BlogBotDataLayer dataLayer = new BlogBotDataLayer();
            dataLayer.RequeueDeadLinks(_blogItem);
            // The message shows the dead-link count before it is moved into pending below, so this
            // order matters.
            MessageBox.Show(this, string.Format(Resources.EditBlogFormRetryDeadLinksText, _blogItem.DeadLinksCount), Resources.EditBlogFormRetryDeadLinksCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);    
            // With 5 pending and 3 dead, this gives 8 pending and 0 dead.
            _blogItem.PendingImagesCount += _blogItem.DeadLinksCount;
            _blogItem.DeadLinksCount = 0;
        }

        /// <summary>
        /// Handles the Click event of the InfoPictureBox2 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void InfoPictureBox2Click(object sender, EventArgs e)
        {
            InfoForm infoForm = new InfoForm(InfoType.BlogFiltersTumblrPlaceholder);
            infoForm.ShowDialog(this);
        }
        private void InfoPictureBox3Click(object sender, EventArgs e)
        {
            InfoForm infoForm = new InfoForm(InfoType.BlogRetryDeadLinks);
            infoForm.ShowDialog(this);
        }
        private void InfoPictureBox4Click(object sender, EventArgs e)
        {
            InfoForm infoForm = new InfoForm(InfoType.BlogFiltersBlankPlaceholder);
            infoForm.ShowDialog(this);
        }

        /// <summary>
        /// Handles the Click event of the ClearAllDeadLinksButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void ClearAllDeadLinksButtonClick(object sender, EventArgs e)
        {
            // "No" is the default button because the dead links are deleted from the data layer.
            if (MessageBox.Show(this, Resources.EditBlogFormRemoveDeadLinksQuestion, Resources.ApplicationPleaseConfirmCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                ClearAllDeadLinksButton.Enabled = false;
                //Delete from data
                BlogBotDataLayer dataLayer = new BlogBotDataLayer();
                dataLayer.ClearDeadLinks(_blogItem);
                _blogItem.DeadLinksCount = 0;
                MessageBox.Show(this, Resources.EditBlogFormMaintenanceDoneText, Resources.EditBlogFormMaintenanceDoneCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
        }

        private void BlogNameLinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Opens the blog address with the shell's default handler. Any failure is shown to
                // the user instead of being thrown.
                System.Diagnostics.Process.Start(BlogNameLinkLabel.Text);
            }
            catch (Exception)
            {
                MessageBox.Show(this, string.Format(Resources.ApplicationOpenUrlErrorText, BlogNameLinkLabel.Text), Resources.ApplicationSomethingHappenedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        #endregion
    }
}
