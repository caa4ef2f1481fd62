/*
 * A small dialog that, once shown, runs the chosen filter on the UI thread over each file directly
 * in the blog's download folder. It counts the files the filter returns true for. It then shows
 * that count with the action named in the settings and enables OK.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BlogBot.Helpers;
using BlogBot.Properties;

namespace BlogBot.Forms
{
    /// <summary>
    /// Runs one filter over the files already in a blog's folder (not its subfolders) once the
    /// dialog is shown, then reports how many matched and what was done with them.
    /// </summary>
    public class ApplyFilterForm : Form
    {
        public enum FilterType
        {
            TumblrPlaceholders,
            BlankAndEmpty
        }

        #region Members

        private readonly BlogItem _blogItem;
        /// <summary>
        /// Picks both the filter and the settings entry whose action text is shown.
        /// </summary>
        private readonly FilterType _filterType;

        #endregion

        #region Public Methods

        public ApplyFilterForm(BlogItem blogItem, FilterType filterType)
        {
            InitializeComponent();

            _blogItem = blogItem;
            _filterType = filterType;
            Text = _blogItem.BlogName;
            // This text stays until the Shown handler replaces it.
            MessageLabel.Text = string.Format(Resources.ApplyFilterProcessingText, FilterName);
        }

        #endregion

        #region Private Methods

        private string FilterName
        {
            get { return _filterType == FilterType.TumblrPlaceholders ? Resources.ApplyFilterFilterNamePlaceholdersText : Resources.ApplyFilterFilterNameBlankText; }
        }

        /// <summary>
        /// The whole scan runs on the UI thread in this handler, so the dialog does not respond
        /// until every file is checked.
        /// </summary>
        private void ApplyFilterFormShown(object sender, EventArgs e)
        {
            // Paints the processing text before the files are read.
            Refresh();

            int count = 0;
            // A blog that has downloaded nothing yet may have no folder.
            string[] files = Directory.Exists(_blogItem.DownloadFolder) ? Directory.GetFiles(_blogItem.DownloadFolder) : new string[0];
            foreach (string file in files)
            {
                // For BlankAndEmpty the || stops early: the empty check runs only on files the
                // blank check did not match, and each file is counted once.
                bool filtered = _filterType == FilterType.TumblrPlaceholders
                    ? ImageFilterHelper.FilterTumblrPlaceHolderImage(file)
                    : ImageFilterHelper.FilterBlankImage(file) || ImageFilterHelper.FilterEmptyImage(file);
                if (filtered)
                {
                    count++;
                }
            }

            if (count > 0)
            {
                // The setting holds the name that ends one of the ApplyFilterAction* texts.
                string action = _filterType == FilterType.TumblrPlaceholders ? Settings.Default.FilterTumblrImages : Settings.Default.FilterBlankImages;
                Text = Resources.ApplyFilterDoneCaption;
                // If the settings value names no ApplyFilterAction text, GetString returns null
                // and the action is left blank in the message.
                MessageLabel.Text = string.Format(Resources.ApplyFilterDoneText, count, FilterName, Resources.ResourceManager.GetString("ApplyFilterAction" + action));
            }
            else
            {
                Text = Resources.ApplyFilterNothingCaption;
                MessageLabel.Text = string.Format(Resources.ApplyFilterNothingText, FilterName);
            }
            // OK stays disabled from InitializeComponent until the filter has finished, so the
            // dialog cannot be dismissed with it mid-run.
            OkButton.Enabled = true;
        }

        #endregion

        #region Designer Code

        private Label MessageLabel;
        private Button OkButton;

        private void InitializeComponent()
        {
            this.MessageLabel = new System.Windows.Forms.Label();
            this.OkButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // MessageLabel
            // 
            this.MessageLabel.Location = new System.Drawing.Point(12, 12);
            this.MessageLabel.Name = "MessageLabel";
            this.MessageLabel.Size = new System.Drawing.Size(336, 52);
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Enabled = false;
            this.OkButton.Location = new System.Drawing.Point(273, 72);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 24);
            this.OkButton.TabIndex = 0;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            // 
            // ApplyFilterForm
            // 
            this.AcceptButton = this.OkButton;
            this.ClientSize = new System.Drawing.Size(360, 108);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.MessageLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ApplyFilterForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Shown += new System.EventHandler(this.ApplyFilterFormShown);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
