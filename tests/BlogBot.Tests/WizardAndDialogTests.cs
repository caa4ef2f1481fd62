/*
 * Drives the add-blog wizard, the edit dialog, the filter dialog and the main window through their
 * private controls, which it reaches by reflection, against a stub service and account folders
 * that TestAccounts builds. Field finds a private field anywhere in a control's class chain. Click
 * raises a control's click handler only after asserting that it is enabled and visible. Dialogs
 * runs an action while a UI timer answers and closes every form the action opens. Each test builds
 * its own root folder, and the one that changes a user setting restores it in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BlogBot.Forms;
using BlogBot.Properties;
using BlogBot.UserControls;
using Xunit;

namespace BlogBot.Tests
{
    /// <summary>
    /// Drives the wizard and the dialogs as a user would: links and buttons are clicked only while
    /// enabled, and every dialog they open is closed by a timer that records its caption.
    /// </summary>
    public class WizardAndDialogTests
    {
        /// <summary>
        /// Walks from the runtime type up through each base type, because GetField with NonPublic
        /// only finds private fields declared on the type it is asked about. The first match wins,
        /// a name found nowhere throws MissingFieldException, and a field of another type fails in
        /// the cast.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            throw new MissingFieldException(name);
        }

        private static void Click(object owner, string name)
        {
            var control = Field<Control>(owner, name);
            // Makes a test fail wherever a user could not click, instead of firing a handler on a
            // disabled or hidden control.
            Assert.True(control.Enabled && control.Visible, name + " can't be clicked");
            var link = control as LinkLabel;
            if (link != null)
            {
                // A LinkLabel raises LinkClicked rather than Click, so its protected OnLinkClicked
                // is invoked with the first link in the label.
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            }
            else
            {
                // Other controls get their protected OnClick, which raises Click without a real
                // mouse press or window focus.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
            }
        }

        /// <summary>
        /// Runs the action and returns the captions of the dialogs it opened, closing each.
        /// </summary>
        internal static List<string> Dialogs(Action action, DialogResult answer = DialogResult.Cancel)
        {
            // Forms already open are remembered, so only forms the action itself opens are
            // captured and answered.
            var before = Application.OpenForms.Cast<Form>().ToList();
            var captions = new List<string>();
            // The WinForms timer ticks on the UI thread, and while the action is blocked in a
            // modal dialog, that dialog's message loop keeps dispatching ticks, so the handler can
            // close the dialog from within.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Except(before).ToList())
                {
                    captions.Add(form.Text);
                    // Setting DialogResult on a modal form ends its ShowDialog call with that
                    // value, so answer decides which branch the code under test takes.
                    form.DialogResult = answer;
                }
            };
            timer.Start();
            action();
            timer.Dispose();
            return captions;
        }

        private static void AssertOnlyVisible(BaseNavigationControl visible, params BaseNavigationControl[] pages)
        {
            // For each page, compares whether it is the expected one with whether it is visible.
            // For the url page among the wizard's five, the expected sequence is false, true,
            // false, false, false, so an extra visible page fails as well as a hidden one.
            Assert.Equal(pages.Select(p => p == visible), pages.Select(p => p.Visible));
        }

        /// <summary>
        /// Walks the add-blog wizard against a stub account with three posts, checking that each
        /// page's Next link stays disabled until its input is valid, and that the wizard ends with
        /// OK and a BlogItem built from the entries.
        /// </summary>
        [Fact]
        public void WizardWalksItsFivePagesAndGivesTheNewBlog()
        {
            string root = TestAccounts.NewRoot();
            TestAccounts.MakeAccount(root, "someblog", 3);
            string folder = Path.Combine(root, "download");
            using (TestAccounts.StartStub(root))
            using (var wizard = new AddBlogWizardForm(new ArrayList()))
            {
                wizard.Show();
                var type = Field<BlogTypeControl>(wizard, "_blogTypeControl");
                var url = Field<BlogUrlControl>(wizard, "_blogUrlControl");
                var info = Field<BlogInfoControl>(wizard, "_blogInfoControl");
                var folderPage = Field<DownloadFolderControl>(wizard, "_downloadFolderControl");
                var option = Field<DownloadOptionControl>(wizard, "_downloadOptionControl");
                var pages = new BaseNavigationControl[] { type, url, info, folderPage, option };

                AssertOnlyVisible(type, pages);
                Field<RadioButton>(type, "InstagramRadioButton").Checked = true;
                Click(type, "NextLink");
                AssertOnlyVisible(url, pages);

                // Next stays disabled until the address has been checked and found valid.
                Assert.False(Field<LinkLabel>(url, "NextLink").Enabled);
                Field<TextBox>(url, "BlogUrlTextBox").Text = "nosuchblog";
                // A bare name opens one dialog, with the invalid caption, and Next stays disabled.
                Assert.Equal(new[] { Resources.BlogUrlControlInvalidUrlCaption }, Dialogs(() => Click(url, "CheckUrlLink")));
                Assert.False(Field<LinkLabel>(url, "NextLink").Enabled);
                Field<TextBox>(url, "BlogUrlTextBox").Text = "https://instagram.com/someblog/";
                Assert.Equal(new[] { Resources.BlogUrlControlValidUrlCaption }, Dialogs(() => Click(url, "CheckUrlLink")));
                // The checked address survives going back and forward, since Next on the url page
                // is then clicked without a new check.
                Click(url, "BackLink");
                AssertOnlyVisible(type, pages);
                Click(type, "NextLink");
                Click(url, "NextLink");
                AssertOnlyVisible(info, pages);

                var name = Field<TextBox>(info, "BlogNameTextBox");
                Assert.Equal("someblog", name.Text);
                // The count of three comes from the stub account made above.
                Assert.Equal(string.Format(Resources.BlogInfoControlPostCountText, 3), Field<Label>(info, "BlogPostsLabel").Text);
                Assert.NotNull(Field<PictureBox>(info, "AvatarPictureBox").Image);
                name.Text = "";
                Assert.False(Field<LinkLabel>(info, "NextLink").Enabled);
                name.Text = "My blog";
                Click(info, "NextLink");
                AssertOnlyVisible(folderPage, pages);

                var folderBox = Field<TextBox>(folderPage, "DownloadFolderTextBox");
                // The suggested folder ends in BlogBot followed by the name typed on the previous
                // page.
                Assert.EndsWith(Path.Combine("BlogBot", "My blog"), folderBox.Text);
                folderBox.Text = "";
                Assert.False(Field<LinkLabel>(folderPage, "NextLink").Enabled);
                folderBox.Text = folder;
                Click(folderPage, "NextLink");
                AssertOnlyVisible(option, pages);

                // No download option is selected when the page opens, so Next starts disabled.
                Assert.False(Field<LinkLabel>(option, "NextLink").Enabled);
                Field<RadioButton>(option, "OnlyNewRadioButton").Checked = true;
                Click(option, "NextLink");

                BlogItem blog = wizard.NewBlogItem;
                Assert.Equal(DialogResult.OK, wizard.DialogResult);
                Assert.Equal(Enums.BlogTypes.Instagram, blog.BlogType);
                Assert.Equal("https://instagram.com/someblog/", blog.BlogUrl);
                Assert.Equal("My blog", blog.BlogName);
                Assert.Equal(folder, blog.DownloadFolder);
                // Choosing only new posts stamps the blog with the current time, which must fall
                // within the last minute.
                Assert.InRange(blog.OnlyDownloadFrom.Value, DateTime.Now.AddMinutes(-1), DateTime.Now);
            }
        }

        /// <summary>
        /// Checks that the edit dialog writes into the given BlogItem only once the folder is not
        /// empty. It also checks that a blog the service doesn't know, or one opened as locked,
        /// gets a disabled OK button, a read-only name and a disabled folder link.
        /// </summary>
        [Fact]
        public void EditFormSavesOnOkRefusesAnEmptyFolderAndOpensDeadBlogsLocked()
        {
            string root = TestAccounts.NewRoot();
            TestAccounts.MakeAccount(root, "someblog", 2);
            using (TestAccounts.StartStub(root))
            {
                var blog = new BlogItem { BlogType = Enums.BlogTypes.Instagram, BlogUrl = "someblog", BlogName = "someblog", DownloadFolder = root, Enabled = true };
                using (var form = new EditBlogForm(blog, false))
                {
                    form.Show();
                    Field<TextBox>(form, "NameTextBox").Text = "renamed";
                    Field<CheckBox>(form, "EnabledCheckBox").Checked = false;
                    Field<TextBox>(form, "DownloadLocationTextBox").Text = "";
                    // With an empty folder, OK shows one warning and the form stays open.
                    Assert.Equal(new[] { Resources.EditBlogFormFolderMissingCaption }, Dialogs(() => Click(form, "OkButton")));
                    Assert.True(form.Visible);

                    Field<TextBox>(form, "DownloadLocationTextBox").Text = Path.Combine(root, "other");
                    // The BlogItem passed in is the one updated, so the asserts below read it
                    // directly.
                    Click(form, "OkButton");
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    Assert.False(form.Visible);
                    Assert.Equal("renamed", blog.BlogName);
                    Assert.Equal(Path.Combine(root, "other"), blog.DownloadFolder);
                    Assert.False(blog.Enabled);
                }

                // An address the service doesn't know makes the blog dead, and a locked blog is
                // not checked at all; both open read-only.
                var dead = new BlogItem { BlogType = Enums.BlogTypes.Instagram, BlogUrl = "nosuchblog", BlogName = "gone", DownloadFolder = root };
                var locked = new BlogItem { BlogType = Enums.BlogTypes.Instagram, BlogUrl = "someblog", BlogName = "busy", DownloadFolder = root };
                // The second constructor argument is true only for the locked blog.
                foreach (var form in new[] { new EditBlogForm(dead, false), new EditBlogForm(locked, true) })
                {
                    using (form)
                    {
                        form.Show();
                        Assert.False(Field<Button>(form, "OkButton").Enabled);
                        Assert.True(Field<TextBox>(form, "NameTextBox").ReadOnly);
                        Assert.False(Field<LinkLabel>(form, "ChangeDownloadLocationLinkLabel").Enabled);
                    }
                }
                Assert.True(dead.Dead);
                // The locked blog never got a user id.
                Assert.Null(locked.BlogUserId);
            }
        }

        /// <summary>
        /// Saves a placeholder image and a small photo, then checks that each info icon on the
        /// second tab opens its matching topic. It also checks that the placeholder filter deletes
        /// only the placeholder, and that the blank filter afterwards reports nothing done.
        /// </summary>
        [Fact]
        public void InfoIconsOpenTheirTopicAndTheFilterButtonsReportWhatTheyDid()
        {
            string folder = TestAccounts.NewRoot();
            string placeholder = Path.Combine(folder, "placeholder.png");
            // The placeholder is written from the resource image the filter is expected to match.
            Resources.invalid2.Save(placeholder, ImageFormat.Png);
            using (var photo = new Bitmap(4, 4))
            {
                // A new bitmap starts fully transparent, so the single red pixel gives the photo
                // content the blank filter is expected to leave alone.
                photo.SetPixel(1, 1, Color.Red);
                photo.Save(Path.Combine(folder, "photo.png"), ImageFormat.Png);
            }
            // Settings.Default is shared across tests, so the old value is kept and restored in
            // finally; Delete makes the filter remove what it matches.
            string setting = Settings.Default.FilterTumblrImages;
            Settings.Default.FilterTumblrImages = "Delete";
            var blog = new BlogItem { BlogType = Enums.BlogTypes.Tumblr, BlogName = "someblog", DownloadFolder = folder };
            try
            {
                using (var form = new EditBlogForm(blog, true))
                {
                    form.Show();
                    // The info icons sit on the second tab, which must be selected before they are
                    // visible and so clickable.
                    Field<TabControl>(form, "tabControl1").SelectedIndex = 1;
                    Assert.Equal(new[] { Resources.InfoFormFilterPlaceholdersCaption }, Dialogs(() => Click(form, "InfoPictureBox2")));
                    Assert.Equal(new[] { Resources.InfoFormRetryDeadLinksCaption }, Dialogs(() => Click(form, "InfoPictureBox3")));
                    Assert.Equal(new[] { Resources.InfoFormFilterBlankCaption }, Dialogs(() => Click(form, "InfoPictureBox4")));
                }

                using (var filter = new ApplyFilterForm(blog, ApplyFilterForm.FilterType.TumblrPlaceholders))
                {
                    filter.Show();
                    // DoEvents runs the messages queued by showing the form, so the filter's
                    // result is in the caption and label before they are read.
                    Application.DoEvents();
                    Assert.Equal(Resources.ApplyFilterDoneCaption, filter.Text);
                    // Expects one file, the placeholder filter's name and the delete action.
                    Assert.Equal(string.Format(Resources.ApplyFilterDoneText, 1, Resources.ApplyFilterFilterNamePlaceholdersText, Resources.ApplyFilterActionDelete),
                                 Field<Label>(filter, "MessageLabel").Text);
                }
                // Only the photo remains, so nothing but the placeholder was deleted.
                Assert.Equal(new[] { Path.Combine(folder, "photo.png") }, Directory.GetFiles(folder));

                using (var filter = new ApplyFilterForm(blog, ApplyFilterForm.FilterType.BlankAndEmpty))
                {
                    filter.Show();
                    Application.DoEvents();
                    Assert.Equal(Resources.ApplyFilterNothingCaption, filter.Text);
                }
            }
            finally
            {
                Settings.Default.FilterTumblrImages = setting;
            }
        }

        /// <summary>
        /// Stores a blog with two dead links, then opens the edit dialog from the main window,
        /// presses a maintenance button and leaves with Close. The test shows that the database and
        /// the row's counts change even though the dialog was not confirmed.
        /// </summary>
        [Fact]
        public void RetryAndClearDeadLinksChangeTheDatabaseAndTheMainListCountsEvenOnCancel()
        {
            TestEnvironment.Init();
            string root = TestAccounts.NewRoot();
            TestAccounts.MakeAccount(root, "someblog", 1);
            using (TestAccounts.StartStub(root))
            {
                var dataLayer = new BlogBotDataLayer();
                var blog = new BlogItem(Guid.NewGuid(), Enums.BlogTypes.Instagram, "someblog", "someblog", root, true, null);
                dataLayer.SaveBlogItem(blog);
                // Each URL is added as pending and then moved to dead, so both start as dead
                // links.
                foreach (string url in new[] { "http://host/1.jpg", "http://host/2.jpg" })
                {
                    dataLayer.AddPendingImageUrl(blog, url);
                    dataLayer.MovePendingImageUrlToDead(blog, url);
                }
                using (var main = new MainForm())
                {
                    main.Show();
                    var row = main.BlogListView.Items.Cast<MainListViewItem>().Single(i => i.MyBlogItem.Id == blog.Id);
                    row.Selected = true;
                    // Opens the blog's edit dialog from the main window, presses the button and closes it with Cancel.
                    Func<string, DialogResult, List<string>> maintainThenCancel = (button, answer) =>
                    {
                        List<string> captions = null;
                        // PerformClick returns only after the edit dialog closes, so this timer
                        // drives the dialog from inside its message loop. It stops at the first
                        // visible dialog so it acts only once, and captions stay null if none
                        // appears.
                        var timer = new Timer { Interval = 50 };
                        timer.Tick += (sender, e) =>
                        {
                            var form = Application.OpenForms.OfType<EditBlogForm>().SingleOrDefault();
                            if (form != null && form.Visible)
                            {
                                timer.Stop();
                                Field<TabControl>(form, "tabControl1").SelectedIndex = 1;
                                // Dialogs starts its own timer, nested inside this tick, to answer
                                // the dialog the button opens.
                                captions = Dialogs(() => Click(form, button), answer);
                                Click(form, "CloseButton");
                            }
                        };
                        timer.Start();
                        main.EditButton.PerformClick();
                        timer.Dispose();
                        return captions;
                    };

                    Assert.Equal(new[] { Resources.EditBlogFormRetryDeadLinksCaption }, maintainThenCancel("RetryDeadLinksButton", DialogResult.OK));
                    // Column 3 shows pending images and column 5 shows dead links: retrying moved
                    // both dead URLs to pending, and the row already shows this after a close
                    // without OK.
                    Assert.Equal(new[] { "2", "0" }, new[] { row.SubItems[3].Text, row.SubItems[5].Text });
                    Assert.True(dataLayer.PendingImageUrlExists(blog, "http://host/2.jpg"));
                    Assert.False(dataLayer.DeadImageUrlExists(blog, "http://host/2.jpg"));

                    // The database is changed directly here, so the row's counts are set by hand
                    // to match: one pending and one dead.
                    dataLayer.MovePendingImageUrlToDead(blog, "http://host/1.jpg");
                    row.MyBlogItem.PendingImagesCount = 1;
                    row.MyBlogItem.DeadLinksCount = 1;
                    // Clearing first asks for confirmation, which is answered Yes, and then
                    // reports that it is done.
                    Assert.Equal(new[] { Resources.ApplicationPleaseConfirmCaption, Resources.EditBlogFormMaintenanceDoneCaption },
                                 maintainThenCancel("ClearAllDeadLinksButton", DialogResult.Yes));
                    // Only the dead link is removed, and the pending count stays at one.
                    Assert.Equal(new[] { "1", "0" }, new[] { row.SubItems[3].Text, row.SubItems[5].Text });
                    Assert.False(dataLayer.DeadImageUrlExists(blog, "http://host/1.jpg"));
                    Assert.True(dataLayer.PendingImageUrlExists(blog, "http://host/2.jpg"));
                }
            }
        }
    }
}
