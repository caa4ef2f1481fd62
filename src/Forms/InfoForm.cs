/*
 * Shows a fixed caption and text for one InfoType in a dialog whose height comes from a resource
 * string.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using BlogBot.Properties;

namespace BlogBot.Forms
{
    /// <summary>
    /// The topics that an info icon explains.
    /// </summary>
    public enum InfoType
    {
        BlogFiltersTumblrPlaceholder,
        BlogFiltersBlankPlaceholder,
        BlogRetryDeadLinks
    }

    /// <summary>
    /// Shows the caption and text of one topic, in a dialog as high as the topic's Height text says.
    /// </summary>
    public class InfoForm : Form
    {
        #region Public Methods

        public InfoForm(InfoType infoType)
        {
            InitializeComponent();

            string height;
            switch (infoType)
            {
                case InfoType.BlogFiltersTumblrPlaceholder:
                    Text = Resources.InfoFormFilterPlaceholdersCaption;
                    InfoLabel.Text = Resources.InfoFormFilterPlaceholdersText;
                    height = Resources.InfoFormFilterPlaceholdersHeight;
                    break;
                case InfoType.BlogRetryDeadLinks:
                    Text = Resources.InfoFormRetryDeadLinksCaption;
                    InfoLabel.Text = Resources.InfoFormRetryDeadLinksText;
                    height = Resources.InfoFormRetryDeadLinksHeight;
                    break;
                // The default case also serves BlogFiltersBlankPlaceholder and any value without
                // its own case.
                default:
                    Text = Resources.InfoFormFilterBlankCaption;
                    InfoLabel.Text = Resources.InfoFormFilterBlankAndEmptyText;
                    height = Resources.InfoFormFilterBlankAndEmptyHeight;
                    break;
            }
            // The height text must be a whole number in invariant form, or int.Parse throws. It
            // sets the outer window height; the label, anchored on all sides, grows with it while
            // OK, anchored bottom right, moves down.
            Height = int.Parse(height, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Designer Code

        private Label InfoLabel;
        private Button OkButton;

        private void InitializeComponent()
        {
            this.InfoLabel = new System.Windows.Forms.Label();
            this.OkButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // InfoLabel
            // 
            this.InfoLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.InfoLabel.Location = new System.Drawing.Point(12, 12);
            this.InfoLabel.Name = "InfoLabel";
            this.InfoLabel.Size = new System.Drawing.Size(336, 68);
            // 
            // OkButton
            // 
            this.OkButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Location = new System.Drawing.Point(273, 88);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 24);
            this.OkButton.TabIndex = 0;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            // 
            // InfoForm
            // 
            this.AcceptButton = this.OkButton;
            this.ClientSize = new System.Drawing.Size(360, 124);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.InfoLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InfoForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
