using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace BlogBot.UserControls
{
    /// <summary>
    /// Page for choosing the folder that the blog's images are saved in.
    /// </summary>
    public class DownloadFolderControl : BaseNavigationControl
    {
        private IContainer components;
        private TextBox DownloadFolderTextBox;
        private LinkLabel BrowseLink;
        private FolderBrowserDialog DownloadFolderBrowserDialog;

        public DownloadFolderControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Proposes the folder BlogBot\name under the user's pictures folder, or under the user's
        /// home folder where there is no pictures folder. Any folder chosen before is replaced.
        /// </summary>
        public string BlogName
        {
            set
            {
                string parentFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                if (parentFolder == "")
                {
                    parentFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                }
                DownloadFolderTextBox.Text = Path.Combine(parentFolder, "BlogBot", value);
            }
        }

        public string DownloadFolder
        {
            get { return DownloadFolderTextBox.Text; }
        }

        #region Event handlers

        private void DownloadFolderTextBoxTextChanged(object sender, EventArgs e)
        {
            NextEnabled = !(DownloadFolderTextBox.Text == "");
        }

        private void BrowseLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The folder picker starts at the proposed folder.
            DownloadFolderBrowserDialog.SelectedPath = DownloadFolderTextBox.Text;
            if (DownloadFolderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                DownloadFolderTextBox.Text = DownloadFolderBrowserDialog.SelectedPath;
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadFolderControl));
            this.DownloadFolderTextBox = new System.Windows.Forms.TextBox();
            this.BrowseLink = new System.Windows.Forms.LinkLabel();
            this.DownloadFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // DownloadFolderTextBox
            // 
            resources.ApplyResources(this.DownloadFolderTextBox, "DownloadFolderTextBox");
            this.DownloadFolderTextBox.Name = "DownloadFolderTextBox";
            this.DownloadFolderTextBox.TextChanged += new System.EventHandler(this.DownloadFolderTextBoxTextChanged);
            // 
            // BrowseLink
            // 
            this.BrowseLink.ActiveLinkColor = System.Drawing.Color.Blue;
            resources.ApplyResources(this.BrowseLink, "BrowseLink");
            this.BrowseLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.BrowseLink.Name = "BrowseLink";
            this.BrowseLink.TabStop = true;
            this.BrowseLink.VisitedLinkColor = System.Drawing.Color.Blue;
            this.BrowseLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.BrowseLinkLinkClicked);
            // 
            // DownloadFolderControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.BrowseLink);
            this.Controls.Add(this.DownloadFolderTextBox);
            this.Name = "DownloadFolderControl";
            this.Controls.SetChildIndex(this.DownloadFolderTextBox, 0);
            this.Controls.SetChildIndex(this.BrowseLink, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
