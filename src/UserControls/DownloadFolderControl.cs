namespace BlogBot.UserControls
{
    // SKELETON
    public class DownloadFolderControl : BaseNavigationControl
    {
        public string BlogName { set { } }
        public string DownloadFolder { get { return ""; } }
    }
}
