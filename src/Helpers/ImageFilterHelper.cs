using System;

namespace BlogBot.Helpers
{
    // SKELETON
    public static class ImageFilterHelper
    {
        public static bool FilterTumblrPlaceHolderImage(string filePath) { throw new NotImplementedException(); }
        public static bool FilterBlankImage(string filePath) { throw new NotImplementedException(); }
        public static bool FilterEmptyImage(string filePath) { throw new NotImplementedException(); }
    }
}
