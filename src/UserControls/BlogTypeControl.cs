using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BlogBot.UserControls
{
    /// <summary>
    /// Page for choosing the kind of blog to add, one radio button per blog type.
    /// </summary>
    public class BlogTypeControl : BaseNavigationControl
    {
        private IContainer components;
        private RadioButton TumblrRadioButton;
        private RadioButton InstagramRadioButton;
        private RadioButton FlickrRadioButton;

        public BlogTypeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tumblr while no button is checked; read it only after Next is pressed.
        /// </summary>
        public Enums.BlogTypes BlogType
        {
            get
            {
                if (InstagramRadioButton.Checked)
                {
                    return Enums.BlogTypes.Instagram;
                }
                return FlickrRadioButton.Checked ? Enums.BlogTypes.Flickr : Enums.BlogTypes.Tumblr;
            }
        }

        #region Event handlers

        private void RadioButtonCheckedChanged(object sender, EventArgs e)
        {
            // The three buttons share this handler; Next stays off until one of them is checked.
            NextEnabled = (TumblrRadioButton.Checked || InstagramRadioButton.Checked || FlickrRadioButton.Checked);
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(BlogTypeControl));
            this.TumblrRadioButton = new System.Windows.Forms.RadioButton();
            this.InstagramRadioButton = new System.Windows.Forms.RadioButton();
            this.FlickrRadioButton = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // TumblrRadioButton
            // 
            resources.ApplyResources(this.TumblrRadioButton, "TumblrRadioButton");
            this.TumblrRadioButton.Name = "TumblrRadioButton";
            this.TumblrRadioButton.TabStop = true;
            this.TumblrRadioButton.UseVisualStyleBackColor = true;
            this.TumblrRadioButton.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // InstagramRadioButton
            // 
            resources.ApplyResources(this.InstagramRadioButton, "InstagramRadioButton");
            this.InstagramRadioButton.Name = "InstagramRadioButton";
            this.InstagramRadioButton.TabStop = true;
            this.InstagramRadioButton.UseVisualStyleBackColor = true;
            this.InstagramRadioButton.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // FlickrRadioButton
            // 
            resources.ApplyResources(this.FlickrRadioButton, "FlickrRadioButton");
            this.FlickrRadioButton.Name = "FlickrRadioButton";
            this.FlickrRadioButton.TabStop = true;
            this.FlickrRadioButton.UseVisualStyleBackColor = true;
            this.FlickrRadioButton.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // BlogTypeControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FlickrRadioButton);
            this.Controls.Add(this.InstagramRadioButton);
            this.Controls.Add(this.TumblrRadioButton);
            this.Name = "BlogTypeControl";
            this.Controls.SetChildIndex(this.TumblrRadioButton, 0);
            this.Controls.SetChildIndex(this.InstagramRadioButton, 0);
            this.Controls.SetChildIndex(this.FlickrRadioButton, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
