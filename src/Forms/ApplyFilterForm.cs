using System.Windows.Forms;

namespace BlogBot.Forms
{
    // SKELETON
    public class ApplyFilterForm : Form
    {
        public enum FilterType
        {
            TumblrPlaceholders,
            BlankAndEmpty
        }

        public ApplyFilterForm(BlogItem blogItem, FilterType filterType) { }
    }
}
