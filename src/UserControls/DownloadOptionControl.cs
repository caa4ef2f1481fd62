/*
 * Lets the user choose between downloading everything and downloading only new items. Until one of
 * the two radio buttons is checked, Next keeps whatever state it was given. DownloadAll reports
 * whether the Everything choice was made.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BlogBot.UserControls
{
    public class DownloadOptionControl : BaseNavigationControl
    {
        private IContainer components;
        private RadioButton EverythingRadioButton;
        private RadioButton OnlyNewRadioButton;

        public DownloadOptionControl()
        {
            InitializeComponent();
        }

        #region Event handlers

        /// <summary>
        /// Both buttons share this handler. Because they share a container, checking one unchecks
        /// the other, and the OR becomes true once either is chosen.
        /// </summary>
        private void RadioButtonCheckedChanged(object sender, EventArgs e)
        {
            NextEnabled = (EverythingRadioButton.Checked || OnlyNewRadioButton.Checked);
        }

        #endregion Event handlers

        /// <summary>
        /// False both when OnlyNew is chosen and when neither button is checked.
        /// </summary>
        public Boolean DownloadAll
        {
            get { return EverythingRadioButton.Checked; }
        }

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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadOptionControl));
            this.EverythingRadioButton = new System.Windows.Forms.RadioButton();
            this.OnlyNewRadioButton = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // EverythingRadioButton
            // 
            resources.ApplyResources(this.EverythingRadioButton, "EverythingRadioButton");
            this.EverythingRadioButton.Name = "EverythingRadioButton";
            this.EverythingRadioButton.TabStop = true;
            this.EverythingRadioButton.UseVisualStyleBackColor = true;
            this.EverythingRadioButton.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // OnlyNewRadioButton
            // 
            resources.ApplyResources(this.OnlyNewRadioButton, "OnlyNewRadioButton");
            this.OnlyNewRadioButton.Name = "OnlyNewRadioButton";
            this.OnlyNewRadioButton.TabStop = true;
            this.OnlyNewRadioButton.UseVisualStyleBackColor = true;
            this.OnlyNewRadioButton.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // DownloadOptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.OnlyNewRadioButton);
            this.Controls.Add(this.EverythingRadioButton);
            this.Name = "DownloadOptionControl";
            this.Controls.SetChildIndex(this.EverythingRadioButton, 0);
            this.Controls.SetChildIndex(this.OnlyNewRadioButton, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
