using System.Windows.Forms;

namespace BlogBot
{
    // SKELETON
    public class MainListViewItem : ListViewItem
    {
        public MainListViewItem(BlogItem blogItem)
        {
            MyBlogItem = blogItem;
        }

        public BlogItem MyBlogItem { get; private set; }
    }
}
