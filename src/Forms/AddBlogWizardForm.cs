/*
 * Runs a five-page wizard dialog that builds a new BlogItem step by step. All five page controls
 * are created in the constructor, docked to fill the form and stacked on top of each other, and
 * only one is visible at a time. Each page's Next handler copies that page's input into
 * NewBlogItem, passes what the following page needs, then hides itself and shows the next page.
 * Back handlers only swap visibility, so values already stored are kept. The dialog result stays
 * Cancel unless the last page's Next sets OK, so callers should read NewBlogItem only after an OK
 * result.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using BlogBot.Properties;
using BlogBot.Helpers;

using JCS.Common;

namespace BlogBot.Forms
{	
	public class AddBlogWizardForm : Form
	{
		#region - Fields -
		/// <summary>
		/// The five wizard pages, in the order they are shown; each is created once and reused on
		/// Back and Next, never rebuilt.
		/// </summary>
		private UserControls.BlogTypeControl _blogTypeControl;
		private UserControls.BlogUrlControl _blogUrlControl;
		private UserControls.BlogInfoControl _blogInfoControl;
		private UserControls.DownloadFolderControl _downloadFolderControl;
		private UserControls.DownloadOptionControl _downloadOptionControl;
		#endregion

		#region Constructors
		/// <summary>
		/// The new item's Id comes from ListViewHelper.GetNewGuid, given the existing items, and
		/// the item starts enabled.
		/// </summary>
		public AddBlogWizardForm(IEnumerable existingItems)
		{
			InitializeComponent();

			NewBlogItem = new BlogItem();
			NewBlogItem.Id = ListViewHelper.GetNewGuid(existingItems);
			NewBlogItem.Enabled = true;
			
			// Blog type control.
			{
				_blogTypeControl = new UserControls.BlogTypeControl();
				_blogTypeControl.NextPressed += new UserControls.BaseNavigationControl.NextPressedDelegate(BlogTypeControlNextPressed);
				Controls.Add(_blogTypeControl);

				_blogTypeControl.Dock = DockStyle.Fill;
				_blogTypeControl.HeaderText = Resources.AddBlogWizardFormBlogTypeText;

				// The total of 5 is written into every page's SetPageNumber call, so adding or
				// removing a page means changing all five calls.
				_blogTypeControl.SetPageNumber(1, 5);
				_blogTypeControl.Visible = true;
			}

			// Blog url control.
			{
				_blogUrlControl = new UserControls.BlogUrlControl();
				_blogUrlControl.BackPressed += new UserControls.BaseNavigationControl.BackPressedDelegate(BlogUrlControlBackPressed);
				_blogUrlControl.NextPressed += new UserControls.BaseNavigationControl.NextPressedDelegate(BlogUrlControlNextPressed);
				Controls.Add(_blogUrlControl);

				_blogUrlControl.Dock = DockStyle.Fill;
				_blogUrlControl.HeaderText = Resources.AddBlogWizardFormBlogUrlText;

				_blogUrlControl.SetPageNumber(2, 5);
				_blogUrlControl.Visible = false;
			}

			// Blog info control.
			{
				_blogInfoControl = new UserControls.BlogInfoControl();
				_blogInfoControl.BackPressed += new UserControls.BaseNavigationControl.BackPressedDelegate(BlogInfoControlBackPressed);
				_blogInfoControl.NextPressed += new UserControls.BaseNavigationControl.NextPressedDelegate(BlogInfoControlNextPressed);
				Controls.Add(_blogInfoControl);

				_blogInfoControl.Dock = DockStyle.Fill;
				_blogInfoControl.HeaderText = Resources.AddBlogWizardFormBlogInfoText;

				_blogInfoControl.SetPageNumber(3, 5);
				_blogInfoControl.Visible = false;
			}

			// Download folder control.
			{
				_downloadFolderControl = new UserControls.DownloadFolderControl();
				_downloadFolderControl.BackPressed += new UserControls.BaseNavigationControl.BackPressedDelegate(DownloadFolderControlBackPressed);
				_downloadFolderControl.NextPressed += new UserControls.BaseNavigationControl.NextPressedDelegate(DownloadFolderControlNextPressed);
				Controls.Add(_downloadFolderControl);

				_downloadFolderControl.Dock = DockStyle.Fill;
				_downloadFolderControl.HeaderText = Resources.AddBlogWizardFormBlogFolderText;

				_downloadFolderControl.SetPageNumber(4, 5);
				_downloadFolderControl.Visible = false;
			}
			
			// Download option control.
			{
				_downloadOptionControl = new UserControls.DownloadOptionControl();
				_downloadOptionControl.BackPressed += new UserControls.BaseNavigationControl.BackPressedDelegate(DownloadOptionControlBackPressed);
				_downloadOptionControl.NextPressed += new UserControls.BaseNavigationControl.NextPressedDelegate(DownloadOptionControlNextPressed);
				Controls.Add(_downloadOptionControl);

				_downloadOptionControl.Dock = DockStyle.Fill;
				_downloadOptionControl.HeaderText = Resources.AddBlogWizardFormBlogScopeText;

				_downloadOptionControl.SetPageNumber(5, 5);
				_downloadOptionControl.Visible = false;
			}

			// Cancel is the default, so closing the dialog any way other than the last page's Next
			// reports cancellation.
			DialogResult = DialogResult.Cancel;
		}
		#endregion

		#region - Events (General) -
		private void BlogTypeControlNextPressed(object sender, EventArgs args)
		{
			// Store the new blog type.
			{
				NewBlogItem.BlogType = _blogTypeControl.BlogType;
				// The URL page is given the chosen type before it becomes visible, so it can use
				// the type when handling the URL.
				_blogUrlControl.BlogType = NewBlogItem.BlogType;
			}

			_blogTypeControl.Visible = false;
			_blogUrlControl.Visible = true;
		}
		#endregion
		
		#region - Events (BlogUrlControl) -
		private void BlogUrlControlBackPressed(object sender, EventArgs args)
		{
			_blogUrlControl.Visible = false;
			_blogTypeControl.Visible = true;
		}

		private void BlogUrlControlNextPressed(object sender, EventArgs args)
		{
			// Store the new blog url.
			{
				NewBlogItem.BlogUrl = _blogUrlControl.BlogUrl;


				
				// Name, post count and last update are taken from InfoBlogItem, the URL page's own
				// item holding what it found for the URL.
				NewBlogItem.BlogName        = _blogUrlControl.InfoBlogItem.BlogName;
				NewBlogItem.TotalPostCount  = _blogUrlControl.InfoBlogItem.TotalPostCount;
				NewBlogItem.LastUpdate      = _blogUrlControl.InfoBlogItem.LastUpdate;

				// The avatar is copied only when one was found, so a null leaves the item's
				// current avatar in place.
				if (_blogUrlControl.InfoBlogItem.Avatar != null)
				{
					NewBlogItem.Avatar = _blogUrlControl.InfoBlogItem.Avatar;
				}
			}

			// The info page gets the same NewBlogItem instance, so changes it makes to that object
			// are made to the item this form returns.
			_blogInfoControl.CurrentBlogItem = NewBlogItem;

			_blogUrlControl.Visible = false;
			_blogInfoControl.Visible = true;
		}
		#endregion

		#region - Events (BlogInfoControl) -
		private void BlogInfoControlBackPressed(object sender, EventArgs args)
		{
			_blogInfoControl.Visible = false;
			_blogUrlControl.Visible = true;
		}

		private void BlogInfoControlNextPressed(object sender, EventArgs args)
		{
			// Update blog name if user has changed it.
			if (_blogInfoControl.IsBlogNameChanged)
			{
				NewBlogItem.BlogName = _blogInfoControl.NewBlogName;
			}

			// The folder page receives the final name, which may be the user's edited one.
			_downloadFolderControl.BlogName = NewBlogItem.BlogName;

			_blogInfoControl.Visible = false;
			_downloadFolderControl.Visible = true;
		}
		#endregion

		#region - Events (FolderControl) -
		private void DownloadFolderControlBackPressed(object sender, EventArgs args)
		{
			_downloadFolderControl.Visible = false;
			_blogInfoControl.Visible = true;
		}

		private void DownloadFolderControlNextPressed(object sender, EventArgs args)
		{
			NewBlogItem.DownloadFolder = _downloadFolderControl.DownloadFolder;

			bool allowUserToContinue = true;

			// Only paths starting with a drive letter are checked: "D:\Blogs" gives "D:\", which
			// ends with ":\" and is checked for FAT32, while "\\server\share" gives "\\s" and
			// paths shorter than three characters skip the check entirely.
			if (NewBlogItem.DownloadFolder.Length >= 3)
			{
				string driveName = NewBlogItem.DownloadFolder.Substring(0, 3);
				if (driveName.EndsWith(":\\") == true)
				{
					if (FileIOHelper.DriveIsFat32(driveName) == true)
					{
						// Button2 (No) is the default, so pressing Enter does not accept a FAT32
						// folder.
						DialogResult dr = MessageBox.Show(this,
							Resources.Fat32DownloadFolderWarningText + Environment.NewLine + Environment.NewLine + Resources.ContinueWarningText,
							Resources.Fat32DownloadFolderWarningCaption,
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Warning,
							MessageBoxDefaultButton.Button2);

						if (dr == DialogResult.No)
						{
							allowUserToContinue = false;
						}
					}
				}
			}

			// If the user answers No, the wizard stays on the folder page; the chosen folder has
			// already been stored on the item but can be changed before pressing Next again.
			if (allowUserToContinue == true)
			{
				_downloadFolderControl.Visible = false;
				_downloadOptionControl.Visible = true;
			}
		}
		#endregion

		#region - Events (DownloadOptionControl) -
		private void DownloadOptionControlBackPressed(object sender, EventArgs args)
		{
			_downloadOptionControl.Visible = false;
			_downloadFolderControl.Visible = true;
		}

		private void DownloadOptionControlNextPressed(object sender, EventArgs args)
		{
			// Check if we should only download new posts.
			if (_downloadOptionControl.DownloadAll == false)
			{
				NewBlogItem.OnlyDownloadFrom = DateTime.Now;
			}

			// The result is set to OK before Close so the caller sees OK once the dialog returns.
			DialogResult = DialogResult.OK;
			Close();
		}
		#endregion

		#region - Events -
		/// <summary>
		/// Runs on every close, whether finished or cancelled, and disposes all five pages.
		/// </summary>
		private void AddBlogWizardFormFormClosing(object sender, FormClosingEventArgs e)
		{
			// Dispose user controls.
			_blogTypeControl.Dispose();
			_blogUrlControl.Dispose();
			_blogInfoControl.Dispose();
			_downloadFolderControl.Dispose();
			_downloadOptionControl.Dispose();
		}
		#endregion

		#region - Properties -
		/// <summary>
		/// Assigned only in the constructor; each page's Next handler fills it in as the wizard
		/// moves forward.
		/// </summary>
		public BlogItem NewBlogItem
		{
			get;
			private set;
		}
		#endregion
		
		// ===============================================================================================================
		// DESIGNER CODE
		// ===============================================================================================================
		#region /* DESIGNER CODE */
		protected override void Dispose(bool disposing)
		{
			// Standard designer disposal of the components container, followed by the base Form
			// cleanup.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Makes the form a fixed-size dialog with no minimize or maximize box that does not appear
		/// in the taskbar, and connects FormClosing to the handler that disposes the pages.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddBlogWizardForm));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddBlogWizardForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddBlogWizardFormFormClosing);
            this.ResumeLayout(false);

		}
		/// <summary>
		/// Designer container for components; it is disposed in Dispose when not null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#endregion
	}
}
