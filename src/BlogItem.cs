/*
 * Holds one blog's settings and scan statistics, and tracks whether they changed since the last
 * save point. ResetDirty stores a private copy made by Clone. IsDirty compares the live values
 * with that copy through the private Equals, and adds a separate flag for avatar changes because
 * the copy keeps no image. IsBlogUpdated judges from dates and post counts whether new content may
 * exist, and SmartEnable uses it to switch the item on or off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BlogBot
{
    public class BlogItem
    {
        private string _url = "";
        private BlogItem _myClone;
        /// <summary>
        /// Every Avatar assignment sets this flag, including the one the constructor always makes,
        /// so a newly constructed item starts dirty.
        /// </summary>
        private bool _avatarChanged;
        private Image _avatarImage;

        public BlogItem() {}
        /// <summary>
        /// The constructor sets Avatar on every path. When avatar is null it falls back to a
        /// bundled image for the blog type: Tumblr and Instagram each have their own, and any other
        /// type gets the generic one.
        /// </summary>
        public BlogItem(Guid id, Enums.BlogTypes blogType, string blogName, string blogUrl, string downloadFolder, bool enabled, Image avatar)
        {
            Id = id;
            BlogType = blogType;
            BlogName = blogName;
            BlogUrl = blogUrl;
            DownloadFolder = downloadFolder;
            Enabled = enabled;
            if (avatar != null)
            {
                Avatar = avatar;
            }
            else
            {
                switch (blogType)
                {
                    case Enums.BlogTypes.Tumblr:
                        Avatar = Properties.Resources.tumblr;
                        break;
                    case Enums.BlogTypes.Instagram:
                        Avatar = Properties.Resources.instagram;
                        break;
                    default:
                        Avatar = Properties.Resources.unknown;
                        break;
                }
            }
        }


        public Guid Id { get; set; }

        public string BlogName { get; set; }

        /// <summary>
        /// only valid for instagram blog (deprecated, but kept for compatibility loading reasons)
        /// </summary>
        public string BlogUserId { get; set; }

        public string BlogUrl
        {
            get { return _url; }
            set { _url = value; }
        }

        public Enums.BlogTypes BlogType { get; set; }

        public string DownloadFolder { get; set; }

        public bool Enabled { get; set; }

        public bool Dead { get; set; }

        public long LastPostCount { get; set; }

        public long TotalPostCount { get; set; }

        public long DownloadedImagesCount { get; set; }

        public long PendingImagesCount { get; set; }

        public long DeadLinksCount { get; set; }

        public DateTime? LastUpdate { get; set; }

        public DateTime? LastScan { get; set; }

        public DateTime? OnlyDownloadFrom { get; set; }

        public bool ForceFullScan { get; set; }

        public bool FullScanDownloadAll { get; set; }

        public Image Avatar
        {
            get { return _avatarImage; }
            set
            {
                _avatarImage = value;
                _avatarChanged = true;
            }
        }

        /// <summary>
        /// Returns TRUE if the number of posts has grown since the previous scan, or the LastUpdate is after the LastScan.
        /// </summary>
        public bool IsBlogUpdated
        {
            // A dead blog is never reported as updated. Otherwise a blog that was never scanned,
            // or has no update date, counts as updated. For example, LastUpdate 09:00, LastScan
            // 10:00, LastPostCount 100 and TotalPostCount 120 is still updated through the count
            // check, while the same dates with equal counts is not.
            get
            {
                var result = false;
                if (!Dead)
                {
                    if (LastScan == null || LastUpdate == null)
                    {
                        result = true;
                    }
                    else
                    {
                        if (LastUpdate.Value > LastScan.Value)
                        {
                            result = true;
                        }
                        else if (TotalPostCount > LastPostCount)
                        {
                            result = true;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// The item is dirty when there is no snapshot, which holds until ResetDirty first runs. It
        /// is also dirty when any compared field differs from the snapshot, or when the avatar was
        /// assigned since the last reset. Properties that Clone and Equals leave out, such as the
        /// image counts and the full-scan flags, never affect the result.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (_myClone == null) return true;
                if (!Equals(_myClone)) return true;
                if (_avatarChanged) return true;
                return false;
            }
        }

        public void ResetDirty()
        {
            // Taking a fresh snapshot and clearing the avatar flag together make IsDirty false
            // until a compared field or the avatar changes again.
            _myClone = Clone();
            _avatarChanged = false;
        }

        /// <summary>
        /// based on the blog status, enable or disable the blogitem (IF IT IS ALLOWED!)
        /// </summary>
        public void SmartEnable()
        {
            if (Properties.Settings.Default.UseSmartEnabling)
            {
                // This runs only when the UseSmartEnabling user setting is on. The item is then
                // enabled exactly when it looks updated or still has images waiting, and disabled
                // otherwise, which overwrites any manual choice.
                Enabled = IsBlogUpdated || PendingImagesCount > 0;
            }

        }

        /// <summary>
        /// Clone copies only the fields that Equals compares. Avatar is left null because avatar
        /// changes are tracked by the flag instead.
        /// </summary>
        private BlogItem Clone()
        {
            return new BlogItem
            {
                Id = Id,
                BlogName = BlogName,
                BlogUserId = BlogUserId,
                BlogUrl = BlogUrl,
                BlogType = BlogType,
                DownloadFolder = DownloadFolder,
                Enabled = Enabled,
                Dead = Dead,
                LastPostCount = LastPostCount,
                TotalPostCount = TotalPostCount,
                LastUpdate = LastUpdate,
                LastScan = LastScan,
                OnlyDownloadFrom = OnlyDownloadFrom,
                Avatar = null,
            };
        }

        /// <summary>
        /// Strings compare by value here, and the nullable dates count as equal when both are null.
        /// </summary>
        private bool Equals(BlogItem blogItem)
        {
            if (blogItem.Id != Id) return false;
            if (blogItem.BlogName != BlogName) return false;
            if (blogItem.BlogUserId != BlogUserId) return false;
            if (blogItem.BlogUrl != BlogUrl) return false;
            if (blogItem.BlogType != BlogType) return false;
            if (blogItem.DownloadFolder != DownloadFolder) return false;

            if (blogItem.Enabled != Enabled) return false;
            if (blogItem.Dead != Dead) return false;
            if (blogItem.LastPostCount != LastPostCount) return false;
            if (blogItem.TotalPostCount != TotalPostCount) return false;
            if (blogItem.LastUpdate != LastUpdate) return false;
            if (blogItem.LastScan != LastScan) return false;
            if (blogItem.OnlyDownloadFrom != OnlyDownloadFrom) return false;
            return true;
        }
    }
}
