using System;
using System.Drawing;
using System.IO;
using BlogBot.Properties;
using Microsoft.VisualBasic.FileIO;

namespace BlogBot.Helpers
{
    /// <summary>
    /// Finds downloaded files that hold no real picture and applies the action that the filter's
    /// setting names: None, Delete, Recycle or MoveToSubdir. Each filter returns true when the
    /// file matched, whatever the action.
    /// </summary>
    public static class ImageFilterHelper
    {
        private const string FilteredSubdir = "Filtered";

        #region Filters

        /// <summary>
        /// Matches a file whose picture equals, in size and pixels, one of the placeholders that
        /// Tumblr serves for a removed image.
        /// </summary>
        public static bool FilterTumblrPlaceHolderImage(string filePath)
        {
            bool isPlaceholder = false;
            using (Bitmap bitmap = LoadBitmap(filePath))
            {
                if (bitmap != null)
                {
                    foreach (Bitmap placeholder in new[] { Resources.invalid1, Resources.invalid2, Resources.invalid3, Resources.invalid4, Resources.invalid5, Resources.invalid6 })
                    {
                        isPlaceholder = isPlaceholder || HasSamePixels(bitmap, placeholder);
                        placeholder.Dispose();
                    }
                }
            }
            return isPlaceholder && ApplyAction(filePath, Settings.Default.FilterTumblrImages);
        }

        /// <summary>
        /// Matches a picture of one single colour.
        /// </summary>
        public static bool FilterBlankImage(string filePath)
        {
            bool isBlank = false;
            using (Bitmap bitmap = LoadBitmap(filePath))
            {
                if (bitmap != null)
                {
                    isBlank = true;
                    Color first = bitmap.GetPixel(0, 0);
                    // Stops at the first pixel of another colour, so a real photo is left at once.
                    for (int y = 0; y < bitmap.Height && isBlank; y++)
                    {
                        for (int x = 0; x < bitmap.Width && isBlank; x++)
                        {
                            isBlank = bitmap.GetPixel(x, y) == first;
                        }
                    }
                }
            }
            return isBlank && ApplyAction(filePath, Settings.Default.FilterBlankImages);
        }

        /// <summary>
        /// Matches a file of zero bytes or one that does not load as a picture.
        /// </summary>
        public static bool FilterEmptyImage(string filePath)
        {
            bool isEmpty = new FileInfo(filePath).Length == 0;
            if (!isEmpty)
            {
                using (Bitmap bitmap = LoadBitmap(filePath))
                {
                    isEmpty = bitmap == null;
                }
            }
            return isEmpty && ApplyAction(filePath, Settings.Default.FilterBlankImages);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A copy of the file's picture, or null when it does not load. The file is closed on
        /// return, so the action can delete or move it.
        /// </summary>
        private static Bitmap LoadBitmap(string filePath)
        {
            try
            {
                using (var stream = new MemoryStream(File.ReadAllBytes(filePath)))
                using (Image image = Image.FromStream(stream))
                {
                    return new Bitmap(image);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool HasSamePixels(Bitmap bitmap, Bitmap other)
        {
            if (bitmap.Size != other.Size)
            {
                return false;
            }
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    if (bitmap.GetPixel(x, y) != other.GetPixel(x, y))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Always true: a matched file counts as filtered, also when the action keeps it.
        /// </summary>
        private static bool ApplyAction(string filePath, string action)
        {
            switch (action)
            {
                case "Delete":
                    File.Delete(filePath);
                    break;
                case "Recycle":
                    FileSystem.DeleteFile(filePath, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                    break;
                case "MoveToSubdir":
                    string subdir = Path.Combine(Path.GetDirectoryName(filePath), FilteredSubdir);
                    Directory.CreateDirectory(subdir);
                    File.Move(filePath, Path.Combine(subdir, Path.GetFileName(filePath)));
                    break;
            }
            return true;
        }

        #endregion
    }
}
