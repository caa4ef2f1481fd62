using System.Windows.Forms;

namespace BlogBot.Forms
{
    public enum InfoType
    {
        BlogFiltersTumblrPlaceholder,
        BlogFiltersBlankPlaceholder,
        BlogRetryDeadLinks
    }

    // SKELETON
    public class InfoForm : Form
    {
        public InfoForm(InfoType infoType) { }
    }
}
