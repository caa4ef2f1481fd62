namespace BlogBot.UserControls
{
    // SKELETON
    public class BlogTypeControl : BaseNavigationControl
    {
        public Enums.BlogTypes BlogType { get; private set; }
    }
}
