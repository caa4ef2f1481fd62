/*
 * Lets the user enter a blog URL and check it before moving on. Typing enables the check link and
 * disables Next. Clicking the link builds a BlogItem from the text, passes it to the engine chosen
 * by BlogType, and reads the item's Dead flag to decide the outcome. BlogType must be set before
 * the check link is clicked. BlogUrl and InfoBlogItem expose the result to the wizard.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BlogBot.Engines;
using BlogBot.Helpers;
using BlogBot.Properties;

namespace BlogBot.UserControls
{
    public class BlogUrlControl : BaseNavigationControl
    {
        private Boolean _urlIsOk;
        private BlogItem _blogItem;
        private IContainer components;
        private TextBox BlogUrlTextBox;
        private LinkLabel CheckUrlLink;

        public BlogUrlControl()
        {
            InitializeComponent();
        }

        #region Event handlers

        /// <summary>
        /// Any edit disables Next, so a URL that passed a check must be checked again after it is
        /// changed.
        /// </summary>
        private void BlogUrlTextBoxTextChanged(object sender, EventArgs e)
        {
            CheckUrlLink.Enabled = !(BlogUrlTextBox.Text == "");
            NextEnabled = false;
        }

        #endregion Event handlers

        public string BlogUrl
        {
            // Returns the empty string unless the last check succeeded.
            get { return (_urlIsOk) ? BlogUrlTextBox.Text : ""; }
        }

        public Enums.BlogTypes BlogType { private get; set; }

        public BlogItem InfoBlogItem
        {
            get { return _blogItem; }
        }

        #region Event handlers

        private void CheckUrlLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link is disabled while CheckUrl runs, and it stays disabled after a success
            // until the text changes.
            CheckUrlLink.Enabled = false;
            _blogItem = new BlogItem {BlogUrl = BlogUrlTextBox.Text};
            DefaultEngine engine = EngineHelper.GetEngine(BlogType);
            engine.CheckUrl(_blogItem, true);
            // On failure the link is re-enabled so the same text can be retried.
            if (_blogItem.Dead)
            {
                CheckUrlLink.Enabled = true;
                _urlIsOk = false;
                MessageBox.Show(this, Resources.BlogUrlControlInvalidUrlText, Resources.BlogUrlControlInvalidUrlCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            else
            {
                _urlIsOk = true;
                MessageBox.Show(this, Resources.BlogUrlControlValidUrlText, Resources.BlogUrlControlValidUrlCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                NextEnabled = true;
            }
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(BlogUrlControl));
            this.BlogUrlTextBox = new System.Windows.Forms.TextBox();
            this.CheckUrlLink = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // BlogUrlTextBox
            // 
            resources.ApplyResources(this.BlogUrlTextBox, "BlogUrlTextBox");
            this.BlogUrlTextBox.Name = "BlogUrlTextBox";
            this.BlogUrlTextBox.TextChanged += new System.EventHandler(this.BlogUrlTextBoxTextChanged);
            // 
            // CheckUrlLink
            // 
            this.CheckUrlLink.ActiveLinkColor = System.Drawing.Color.Blue;
            resources.ApplyResources(this.CheckUrlLink, "CheckUrlLink");
            this.CheckUrlLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.CheckUrlLink.Name = "CheckUrlLink";
            this.CheckUrlLink.TabStop = true;
            this.CheckUrlLink.VisitedLinkColor = System.Drawing.Color.Blue;
            this.CheckUrlLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CheckUrlLinkLinkClicked);
            // 
            // BlogUrlControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CheckUrlLink);
            this.Controls.Add(this.BlogUrlTextBox);
            this.Name = "BlogUrlControl";
            this.Controls.SetChildIndex(this.BlogUrlTextBox, 0);
            this.Controls.SetChildIndex(this.CheckUrlLink, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
