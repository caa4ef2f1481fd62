/*
 * Shows a blog's details and lets the user rename it, as a page built on BaseNavigationControl.
 * Setting CurrentBlogItem fills the name box, post count, last-update text and avatar, and
 * remembers the name as loaded. IsBlogNameChanged later compares the box with that saved name, and
 * NewBlogName returns what was typed. Editing the name gates the inherited Next link, which is
 * disabled while the box is empty.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BlogBot.Properties;
using JCS.Common;

namespace BlogBot.UserControls
{
    public class BlogInfoControl : BaseNavigationControl
    {
        private String _savedBlogName;
        private IContainer components;
        private PictureBox AvatarPictureBox;
        private Label BlogPostsLabel;
        private TextBox BlogNameTextBox;
        private Label BlogUpdatedLabel;

        public BlogInfoControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only; a null value throws on the first line because value.BlogName is read.
        /// Assigning the text box fires its TextChanged handler when the text differs, so
        /// NextEnabled follows the loaded name.
        /// </summary>
        public BlogItem CurrentBlogItem
        {
            set
            {
                _savedBlogName = value.BlogName;
                BlogNameTextBox.Text = value.BlogName;
                BlogPostsLabel.Text = String.Format(Resources.BlogInfoControlPostCountText, value.TotalPostCount);
                BlogUpdatedLabel.Text = String.Format(Resources.BlogInfoControlLastUpdatedText,
                                                      FormatHelper.FormatDate(value.LastUpdate, false));
                AvatarPictureBox.Image = value.Avatar;
            }
        }

        public string NewBlogName
        {
            get { return BlogNameTextBox.Text; }
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so changing only letter case counts as a
        /// change.
        /// </summary>
        public Boolean IsBlogNameChanged
        {
            get { return BlogNameTextBox.Text != _savedBlogName; }
        }

        #region Event handlers

        private void BlogNameTextBoxTextChanged(object sender, EventArgs e)
        {
            NextEnabled = !(BlogNameTextBox.Text == "");
        }

        #endregion Event handlers

        #region Disposal

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed;
        /// otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Disposal

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(BlogInfoControl));
            this.AvatarPictureBox = new System.Windows.Forms.PictureBox();
            this.BlogPostsLabel = new System.Windows.Forms.Label();
            this.BlogNameTextBox = new System.Windows.Forms.TextBox();
            this.BlogUpdatedLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.AvatarPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // AvatarPictureBox
            // 
            resources.ApplyResources(this.AvatarPictureBox, "AvatarPictureBox");
            this.AvatarPictureBox.Name = "AvatarPictureBox";
            this.AvatarPictureBox.TabStop = false;
            // 
            // BlogPostsLabel
            // 
            resources.ApplyResources(this.BlogPostsLabel, "BlogPostsLabel");
            this.BlogPostsLabel.AutoEllipsis = true;
            this.BlogPostsLabel.Name = "BlogPostsLabel";
            // 
            // BlogNameTextBox
            // 
            resources.ApplyResources(this.BlogNameTextBox, "BlogNameTextBox");
            this.BlogNameTextBox.Name = "BlogNameTextBox";
            this.BlogNameTextBox.TextChanged += new System.EventHandler(this.BlogNameTextBoxTextChanged);
            // 
            // BlogUpdatedLabel
            // 
            resources.ApplyResources(this.BlogUpdatedLabel, "BlogUpdatedLabel");
            this.BlogUpdatedLabel.AutoEllipsis = true;
            this.BlogUpdatedLabel.Name = "BlogUpdatedLabel";
            // 
            // BlogInfoControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.BlogUpdatedLabel);
            this.Controls.Add(this.BlogNameTextBox);
            this.Controls.Add(this.BlogPostsLabel);
            this.Controls.Add(this.AvatarPictureBox);
            this.Name = "BlogInfoControl";
            this.Controls.SetChildIndex(this.AvatarPictureBox, 0);
            this.Controls.SetChildIndex(this.BlogPostsLabel, 0);
            this.Controls.SetChildIndex(this.BlogNameTextBox, 0);
            this.Controls.SetChildIndex(this.BlogUpdatedLabel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.AvatarPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
