using System.Windows.Forms;

namespace BlogBot
{
    // SKELETON
    public class MainForm : Form
    {
    }
}
