/*
 * Provides a wizard-style page frame with a header, a page-info label, Back and Next links and a
 * separator line, which derived pages extend with their own fields. Callers set the header and
 * page position through write-only properties and SetPageNumber, and subscribe to BackPressed and
 * NextPressed. The link click handlers raise those events with this control as sender. Derived
 * pages toggle NextEnabled from their own input handlers to gate progress.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BlogBot.Properties;

namespace BlogBot.UserControls
{
    public class BaseNavigationControl : UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private Label HeaderLabel;
        private Label PageInfoLabel;
        private JCS.Components.Line line1;
        private LinkLabel BackLink;
        private LinkLabel NextLink;

        #region Public Event Handlers

        public delegate void BackPressedDelegate(object sender, EventArgs args);

        /// <summary>
        /// Raised when the Back link is clicked; with no subscribers the click does nothing.
        /// </summary>
        public event BackPressedDelegate BackPressed;

        public delegate void NextPressedDelegate(object sender, EventArgs args);

        public event NextPressedDelegate NextPressed;

        #endregion Public Event Handlers

        #region Constructor

        public BaseNavigationControl()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Write-only, so the header text cannot be read back through this control.
        /// </summary>
        public string HeaderText
        {
            set { HeaderLabel.Text = value; }
        }

        /// <summary>
        /// Enabled and Visible are separate: SetPageNumber hides Back on the first page whatever
        /// this value is.
        /// </summary>
        public bool BackEnabled
        {
            set { BackLink.Enabled = value; }
        }

        public bool NextEnabled
        {
            set { NextLink.Enabled = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Expects 1-based page numbers. For example, SetPageNumber(1, 3) hides Back and formats
        /// the step text with 1 and 3, while SetPageNumber(3, 3) also renames Next to the done
        /// text. This method changes the Next text only when the two numbers are equal and does not
        /// restore it on other pages.
        /// </summary>
        public void SetPageNumber(int currentPage, int totalPages)
        {
            BackLink.Visible = currentPage > 1;
            PageInfoLabel.Text = string.Format(Resources.BaseNavigationControlStepInfoText, currentPage, totalPages);
            if (currentPage == totalPages)
            {
                NextLink.Text = Resources.BaseNavigationControlDoneLinkText;
            }
        }

        #endregion Methods

        #region Event handlers

        private void BackLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.BackPressed != null)
            {
                this.BackPressed(this, new EventArgs());
            }
        }

        private void NextLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.NextPressed != null)
            {
                this.NextPressed(this, new EventArgs());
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
            if (disposing && components != null)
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof (BaseNavigationControl));
            this.HeaderLabel = new System.Windows.Forms.Label();
            this.PageInfoLabel = new System.Windows.Forms.Label();
            this.BackLink = new System.Windows.Forms.LinkLabel();
            this.NextLink = new System.Windows.Forms.LinkLabel();
            this.line1 = new JCS.Components.Line();
            this.SuspendLayout();
            // 
            // HeaderLabel
            // 
            resources.ApplyResources(this.HeaderLabel, "HeaderLabel");
            this.HeaderLabel.Name = "HeaderLabel";
            // 
            // PageInfoLabel
            // 
            resources.ApplyResources(this.PageInfoLabel, "PageInfoLabel");
            this.PageInfoLabel.ForeColor = System.Drawing.Color.Green;
            this.PageInfoLabel.Name = "PageInfoLabel";
            // 
            // BackLink
            // 
            this.BackLink.ActiveLinkColor = System.Drawing.Color.Blue;
            resources.ApplyResources(this.BackLink, "BackLink");
            this.BackLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.BackLink.Name = "BackLink";
            this.BackLink.TabStop = true;
            this.BackLink.VisitedLinkColor = System.Drawing.Color.Blue;
            this.BackLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.BackLinkLinkClicked);
            // 
            // NextLink
            // 
            this.NextLink.ActiveLinkColor = System.Drawing.Color.Blue;
            resources.ApplyResources(this.NextLink, "NextLink");
            this.NextLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.NextLink.Name = "NextLink";
            this.NextLink.TabStop = true;
            this.NextLink.VisitedLinkColor = System.Drawing.Color.Blue;
            this.NextLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.NextLinkLinkClicked);
            // 
            // line1
            // 
            resources.ApplyResources(this.line1, "line1");
            this.line1.Name = "line1";
            this.line1.TabStop = false;
            // 
            // BaseNavigationControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.BackLink);
            this.Controls.Add(this.NextLink);
            this.Controls.Add(this.line1);
            this.Controls.Add(this.PageInfoLabel);
            this.Controls.Add(this.HeaderLabel);
            this.DoubleBuffered = true;
            this.Name = "BaseNavigationControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
