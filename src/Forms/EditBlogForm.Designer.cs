namespace BlogBot.Forms
{
    partial class EditBlogForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditBlogForm));
            this.CloseButton = new System.Windows.Forms.Button();
            this.OkButton = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.GeneralSettingsPage = new System.Windows.Forms.TabPage();
            this.BlogNameLinkLabel = new System.Windows.Forms.LinkLabel();
            this.DeadLinksLabel = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.ImagesLabel = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.PostsLabel = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.LastUpdateLabel = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.LastScanLabel = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.line3 = new JCS.Components.Line();
            this.BlogTypeLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.ChangeDownloadLocationLinkLabel = new System.Windows.Forms.LinkLabel();
            this.DownloadLocationTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.UrlErrorPictureBox = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.EnabledCheckBox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.line2 = new JCS.Components.Line();
            this.box1 = new JCS.Components.Box();
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.line1 = new JCS.Components.Line();
            this.AvatarPictureBox = new System.Windows.Forms.PictureBox();
            this.MaintenancePage = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ClearAllDeadLinksButton = new System.Windows.Forms.Button();
            this.InfoPictureBox3 = new System.Windows.Forms.PictureBox();
            this.RetryDeadLinksButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.InfoPictureBox4 = new System.Windows.Forms.PictureBox();
            this.ApplyBlankFilterButton = new System.Windows.Forms.Button();
            this.InfoPictureBox2 = new System.Windows.Forms.PictureBox();
            this.ApplyTumblrFilterButton = new System.Windows.Forms.Button();
            this.ErrorToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.DownloadFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.tabControl1.SuspendLayout();
            this.GeneralSettingsPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UrlErrorPictureBox)).BeginInit();
            this.box1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AvatarPictureBox)).BeginInit();
            this.MaintenancePage.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoPictureBox3)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoPictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.InfoPictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CancelButtonClick);
            // 
            // OkButton
            // 
            resources.ApplyResources(this.OkButton, "OkButton");
            this.OkButton.Name = "OkButton";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButtonClick);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.GeneralSettingsPage);
            this.tabControl1.Controls.Add(this.MaintenancePage);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // GeneralSettingsPage
            // 
            this.GeneralSettingsPage.Controls.Add(this.BlogNameLinkLabel);
            this.GeneralSettingsPage.Controls.Add(this.DeadLinksLabel);
            this.GeneralSettingsPage.Controls.Add(this.label9);
            this.GeneralSettingsPage.Controls.Add(this.ImagesLabel);
            this.GeneralSettingsPage.Controls.Add(this.label8);
            this.GeneralSettingsPage.Controls.Add(this.PostsLabel);
            this.GeneralSettingsPage.Controls.Add(this.label7);
            this.GeneralSettingsPage.Controls.Add(this.LastUpdateLabel);
            this.GeneralSettingsPage.Controls.Add(this.label6);
            this.GeneralSettingsPage.Controls.Add(this.LastScanLabel);
            this.GeneralSettingsPage.Controls.Add(this.label5);
            this.GeneralSettingsPage.Controls.Add(this.line3);
            this.GeneralSettingsPage.Controls.Add(this.BlogTypeLabel);
            this.GeneralSettingsPage.Controls.Add(this.label4);
            this.GeneralSettingsPage.Controls.Add(this.ChangeDownloadLocationLinkLabel);
            this.GeneralSettingsPage.Controls.Add(this.DownloadLocationTextBox);
            this.GeneralSettingsPage.Controls.Add(this.label3);
            this.GeneralSettingsPage.Controls.Add(this.UrlErrorPictureBox);
            this.GeneralSettingsPage.Controls.Add(this.label1);
            this.GeneralSettingsPage.Controls.Add(this.EnabledCheckBox);
            this.GeneralSettingsPage.Controls.Add(this.label2);
            this.GeneralSettingsPage.Controls.Add(this.line2);
            this.GeneralSettingsPage.Controls.Add(this.box1);
            this.GeneralSettingsPage.Controls.Add(this.line1);
            this.GeneralSettingsPage.Controls.Add(this.AvatarPictureBox);
            this.GeneralSettingsPage.ForeColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.GeneralSettingsPage, "GeneralSettingsPage");
            this.GeneralSettingsPage.Name = "GeneralSettingsPage";
            this.GeneralSettingsPage.UseVisualStyleBackColor = true;
            // 
            // BlogNameLinkLabel
            // 
            this.BlogNameLinkLabel.ActiveLinkColor = System.Drawing.Color.Blue;
            resources.ApplyResources(this.BlogNameLinkLabel, "BlogNameLinkLabel");
            this.BlogNameLinkLabel.Name = "BlogNameLinkLabel";
            this.BlogNameLinkLabel.TabStop = true;
            this.BlogNameLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this.BlogNameLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.BlogNameLinkLabelLinkClicked);
            // 
            // DeadLinksLabel
            // 
            resources.ApplyResources(this.DeadLinksLabel, "DeadLinksLabel");
            this.DeadLinksLabel.ForeColor = System.Drawing.Color.Black;
            this.DeadLinksLabel.Name = "DeadLinksLabel";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // ImagesLabel
            // 
            resources.ApplyResources(this.ImagesLabel, "ImagesLabel");
            this.ImagesLabel.ForeColor = System.Drawing.Color.Black;
            this.ImagesLabel.Name = "ImagesLabel";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // PostsLabel
            // 
            resources.ApplyResources(this.PostsLabel, "PostsLabel");
            this.PostsLabel.ForeColor = System.Drawing.Color.Black;
            this.PostsLabel.Name = "PostsLabel";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // LastUpdateLabel
            // 
            resources.ApplyResources(this.LastUpdateLabel, "LastUpdateLabel");
            this.LastUpdateLabel.ForeColor = System.Drawing.Color.Black;
            this.LastUpdateLabel.Name = "LastUpdateLabel";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // LastScanLabel
            // 
            resources.ApplyResources(this.LastScanLabel, "LastScanLabel");
            this.LastScanLabel.ForeColor = System.Drawing.Color.Black;
            this.LastScanLabel.Name = "LastScanLabel";
            // 
            // label5
            // 
            this.label5.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // line3
            // 
            this.line3.Is3D = false;
            resources.ApplyResources(this.line3, "line3");
            this.line3.Name = "line3";
            this.line3.TabStop = false;
            // 
            // BlogTypeLabel
            // 
            this.BlogTypeLabel.AutoEllipsis = true;
            this.BlogTypeLabel.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.BlogTypeLabel, "BlogTypeLabel");
            this.BlogTypeLabel.Name = "BlogTypeLabel";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // ChangeDownloadLocationLinkLabel
            // 
            resources.ApplyResources(this.ChangeDownloadLocationLinkLabel, "ChangeDownloadLocationLinkLabel");
            this.ChangeDownloadLocationLinkLabel.Name = "ChangeDownloadLocationLinkLabel";
            this.ChangeDownloadLocationLinkLabel.TabStop = true;
            this.ChangeDownloadLocationLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this.ChangeDownloadLocationLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ChangeDownloadLocationLinkLabelLinkClicked);
            // 
            // DownloadLocationTextBox
            // 
            resources.ApplyResources(this.DownloadLocationTextBox, "DownloadLocationTextBox");
            this.DownloadLocationTextBox.Name = "DownloadLocationTextBox";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // UrlErrorPictureBox
            // 
            resources.ApplyResources(this.UrlErrorPictureBox, "UrlErrorPictureBox");
            this.UrlErrorPictureBox.Name = "UrlErrorPictureBox";
            this.UrlErrorPictureBox.TabStop = false;
            this.ErrorToolTip.SetToolTip(this.UrlErrorPictureBox, resources.GetString("UrlErrorPictureBox.ToolTip"));
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // EnabledCheckBox
            // 
            resources.ApplyResources(this.EnabledCheckBox, "EnabledCheckBox");
            this.EnabledCheckBox.ForeColor = System.Drawing.Color.Black;
            this.EnabledCheckBox.Name = "EnabledCheckBox";
            this.EnabledCheckBox.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // line2
            // 
            this.line2.Is3D = false;
            resources.ApplyResources(this.line2, "line2");
            this.line2.Name = "line2";
            this.line2.TabStop = false;
            // 
            // box1
            // 
            this.box1.BackColor = System.Drawing.Color.Transparent;
            this.box1.Controls.Add(this.NameTextBox);
            this.box1.Is3D = false;
            resources.ApplyResources(this.box1, "box1");
            this.box1.Name = "box1";
            this.box1.TabStop = false;
            // 
            // NameTextBox
            // 
            this.NameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.NameTextBox, "NameTextBox");
            this.NameTextBox.Name = "NameTextBox";
            // 
            // line1
            // 
            this.line1.Is3D = false;
            resources.ApplyResources(this.line1, "line1");
            this.line1.Name = "line1";
            this.line1.TabStop = false;
            // 
            // AvatarPictureBox
            // 
            resources.ApplyResources(this.AvatarPictureBox, "AvatarPictureBox");
            this.AvatarPictureBox.Name = "AvatarPictureBox";
            this.AvatarPictureBox.TabStop = false;
            // 
            // MaintenancePage
            // 
            this.MaintenancePage.Controls.Add(this.groupBox2);
            this.MaintenancePage.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.MaintenancePage, "MaintenancePage");
            this.MaintenancePage.Name = "MaintenancePage";
            this.MaintenancePage.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ClearAllDeadLinksButton);
            this.groupBox2.Controls.Add(this.InfoPictureBox3);
            this.groupBox2.Controls.Add(this.RetryDeadLinksButton);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // ClearAllDeadLinksButton
            // 
            resources.ApplyResources(this.ClearAllDeadLinksButton, "ClearAllDeadLinksButton");
            this.ClearAllDeadLinksButton.Name = "ClearAllDeadLinksButton";
            this.ClearAllDeadLinksButton.UseVisualStyleBackColor = true;
            this.ClearAllDeadLinksButton.Click += new System.EventHandler(this.ClearAllDeadLinksButtonClick);
            // 
            // InfoPictureBox3
            // 
            resources.ApplyResources(this.InfoPictureBox3, "InfoPictureBox3");
            this.InfoPictureBox3.Name = "InfoPictureBox3";
            this.InfoPictureBox3.TabStop = false;
            this.InfoPictureBox3.Click += new System.EventHandler(this.InfoPictureBox3Click);
            // 
            // RetryDeadLinksButton
            // 
            resources.ApplyResources(this.RetryDeadLinksButton, "RetryDeadLinksButton");
            this.RetryDeadLinksButton.Name = "RetryDeadLinksButton";
            this.RetryDeadLinksButton.UseVisualStyleBackColor = true;
            this.RetryDeadLinksButton.Click += new System.EventHandler(this.RetryDeadLinksButtonClick);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.InfoPictureBox4);
            this.groupBox1.Controls.Add(this.ApplyBlankFilterButton);
            this.groupBox1.Controls.Add(this.InfoPictureBox2);
            this.groupBox1.Controls.Add(this.ApplyTumblrFilterButton);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // InfoPictureBox4
            // 
            resources.ApplyResources(this.InfoPictureBox4, "InfoPictureBox4");
            this.InfoPictureBox4.Name = "InfoPictureBox4";
            this.InfoPictureBox4.TabStop = false;
            this.InfoPictureBox4.Click += new System.EventHandler(this.InfoPictureBox4Click);
            // 
            // ApplyBlankFilterButton
            // 
            resources.ApplyResources(this.ApplyBlankFilterButton, "ApplyBlankFilterButton");
            this.ApplyBlankFilterButton.Name = "ApplyBlankFilterButton";
            this.ApplyBlankFilterButton.UseVisualStyleBackColor = true;
            this.ApplyBlankFilterButton.Click += new System.EventHandler(this.ApplyBlankFilterButtonClick);
            // 
            // InfoPictureBox2
            // 
            resources.ApplyResources(this.InfoPictureBox2, "InfoPictureBox2");
            this.InfoPictureBox2.Name = "InfoPictureBox2";
            this.InfoPictureBox2.TabStop = false;
            this.InfoPictureBox2.Click += new System.EventHandler(this.InfoPictureBox2Click);
            // 
            // ApplyTumblrFilterButton
            // 
            resources.ApplyResources(this.ApplyTumblrFilterButton, "ApplyTumblrFilterButton");
            this.ApplyTumblrFilterButton.Name = "ApplyTumblrFilterButton";
            this.ApplyTumblrFilterButton.UseVisualStyleBackColor = true;
            this.ApplyTumblrFilterButton.Click += new System.EventHandler(this.ApplyTumblrFilterButtonClick);
            // 
            // EditBlogForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditBlogForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditBlogFormFormClosing);
            this.tabControl1.ResumeLayout(false);
            this.GeneralSettingsPage.ResumeLayout(false);
            this.GeneralSettingsPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UrlErrorPictureBox)).EndInit();
            this.box1.ResumeLayout(false);
            this.box1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AvatarPictureBox)).EndInit();
            this.MaintenancePage.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoPictureBox3)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoPictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.InfoPictureBox2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage GeneralSettingsPage;
        private System.Windows.Forms.CheckBox EnabledCheckBox;
        private System.Windows.Forms.Label label2;
        private JCS.Components.Line line2;
        private JCS.Components.Box box1;
        private JCS.Components.Line line1;
        private System.Windows.Forms.PictureBox AvatarPictureBox;
        private System.Windows.Forms.TextBox NameTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox UrlErrorPictureBox;
        private System.Windows.Forms.ToolTip ErrorToolTip;
        private System.Windows.Forms.LinkLabel ChangeDownloadLocationLinkLabel;
        private System.Windows.Forms.TextBox DownloadLocationTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label BlogTypeLabel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.FolderBrowserDialog DownloadFolderBrowserDialog;
        private JCS.Components.Line line3;
        private System.Windows.Forms.Label LastUpdateLabel;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label LastScanLabel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label PostsLabel;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label ImagesLabel;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label DeadLinksLabel;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TabPage MaintenancePage;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button ApplyTumblrFilterButton;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button RetryDeadLinksButton;
        private System.Windows.Forms.PictureBox InfoPictureBox2;
        private System.Windows.Forms.PictureBox InfoPictureBox3;
        private System.Windows.Forms.Button ClearAllDeadLinksButton;
        private System.Windows.Forms.PictureBox InfoPictureBox4;
        private System.Windows.Forms.Button ApplyBlankFilterButton;
        private System.Windows.Forms.LinkLabel BlogNameLinkLabel;
    }
}
