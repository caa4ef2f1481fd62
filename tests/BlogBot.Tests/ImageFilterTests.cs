/*
 * Checks the three ImageFilterHelper filters against image files written to a temporary folder.
 * Placeholder, blank and empty or unreadable files must match, and an 8×8 gradient photo must not.
 * xUnit builds a new instance for each test, so the constructor creates the folder and sets both
 * filter-action settings to "None", and Dispose restores the saved settings and deletes the
 * folder. The Save, Photo and OneColour helpers write PNGs and return their paths. The theory then
 * switches the action setting to check that only matched files are kept, deleted or moved into a
 * Filtered subfolder.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using BlogBot.Helpers;
using BlogBot.Properties;
using Xunit;

namespace BlogBot.Tests
{
    public class ImageFilterTests : IDisposable
    {
        /// <summary>
        /// A GUID-named folder for each instance keeps tests from seeing each other's files, and
        /// Dispose deletes it recursively.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "BlogBotFilter-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initialisers run before the constructor body, so these read the user's values
        /// before they are overwritten and Dispose can put them back.
        /// </summary>
        private readonly string _tumblrSetting = Settings.Default.FilterTumblrImages;
        private readonly string _blankSetting = Settings.Default.FilterBlankImages;

        public ImageFilterTests()
        {
            Directory.CreateDirectory(_folder);
            // With "None" a matched file stays in place, so the first test can count the files
            // afterwards. The theory overrides this value.
            Settings.Default.FilterTumblrImages = "None";
            Settings.Default.FilterBlankImages = "None";
        }

        public void Dispose()
        {
            Settings.Default.FilterTumblrImages = _tumblrSetting;
            Settings.Default.FilterBlankImages = _blankSetting;
            Directory.Delete(_folder, true);
        }

        private string Save(string name, Bitmap bitmap)
        {
            string path = Path.Combine(_folder, name);
            // The using block disposes the bitmap it was given once it is saved, so callers must
            // not touch that bitmap after Save returns.
            using (bitmap)
            {
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        private string Photo(string name)
        {
            var bitmap = new Bitmap(8, 8);
            for (int i = 0; i < 64; i++)
            {
                // Every pixel gets its own colour. Pixel i sits at column i % 8 and row i / 8, so
                // i = 9 is (1, 1) with RGB (36, 219, 9), and the largest i, 63, gives (252, 3,
                // 63), still inside 0–255.
                bitmap.SetPixel(i % 8, i / 8, Color.FromArgb(i * 4, 255 - i * 4, i));
            }
            return Save(name, bitmap);
        }

        private string OneColour(string name, int size, Color colour)
        {
            var bitmap = new Bitmap(size, size);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // Clear fills every pixel with the single colour, giving the uniform image the
                // blank filter is expected to match.
                graphics.Clear(colour);
            }
            return Save(name, bitmap);
        }

        [Fact]
        public void EachFilterMatchesItsKindOfFileAndKeepsARealPhoto()
        {
            string placeholder = Save("placeholder.png", Resources.invalid3);
            // Same size as invalid3, other pixels: not a placeholder.
            string sameSize = OneColour("samesize.png", 3, Color.Red);
            string blank = OneColour("blank.png", 20, Color.Blue);
            string empty = Path.Combine(_folder, "empty.jpg");
            // Zero bytes under an image extension: FilterEmptyImage must match this file.
            File.WriteAllBytes(empty, new byte[0]);
            string garbage = Path.Combine(_folder, "garbage.jpg");
            // Eight bytes that are no image format. The asserts expect FilterEmptyImage to match
            // this file and FilterBlankImage to reject it.
            File.WriteAllBytes(garbage, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            string photo = Photo("photo.png");

            Assert.True(ImageFilterHelper.FilterTumblrPlaceHolderImage(placeholder));
            // A 3×3 image that agrees with invalid3 only in size must not match, so the
            // placeholder check has to compare more than dimensions.
            Assert.False(ImageFilterHelper.FilterTumblrPlaceHolderImage(sameSize));
            Assert.False(ImageFilterHelper.FilterTumblrPlaceHolderImage(photo));
            Assert.True(ImageFilterHelper.FilterBlankImage(blank));
            Assert.False(ImageFilterHelper.FilterBlankImage(photo));
            Assert.False(ImageFilterHelper.FilterBlankImage(garbage));
            Assert.True(ImageFilterHelper.FilterEmptyImage(empty));
            Assert.True(ImageFilterHelper.FilterEmptyImage(garbage));
            Assert.False(ImageFilterHelper.FilterEmptyImage(photo));
            // "None" keeps every matched file.
            Assert.Equal(6, Directory.GetFiles(_folder).Length);
        }

        [Theory]
        [InlineData("None", true, false)]
        [InlineData("Delete", false, false)]
        [InlineData("MoveToSubdir", false, true)]
        public void TheSettingsActionIsAppliedToAMatchedFileOnly(string action, bool kept, bool moved)
        {
            // Both settings take the same action, so one InlineData row covers every filter. The
            // empty file is expected to follow that action as well.
            Settings.Default.FilterTumblrImages = action;
            Settings.Default.FilterBlankImages = action;
            string placeholder = Save("placeholder.png", Resources.invalid6);
            string blank = OneColour("blank.png", 10, Color.White);
            string empty = Path.Combine(_folder, "empty.gif");
            File.WriteAllBytes(empty, new byte[0]);
            string photo = Photo("photo.png");

            Assert.True(ImageFilterHelper.FilterTumblrPlaceHolderImage(placeholder));
            Assert.True(ImageFilterHelper.FilterBlankImage(blank));
            Assert.True(ImageFilterHelper.FilterEmptyImage(empty));
            // The photo goes through the blank and empty filters without matching, so it must
            // survive even under Delete or MoveToSubdir.
            Assert.False(ImageFilterHelper.FilterBlankImage(photo) || ImageFilterHelper.FilterEmptyImage(photo));

            foreach (string file in new[] { placeholder, blank, empty })
            {
                Assert.Equal(kept, File.Exists(file));
                // MoveToSubdir is expected to put the file, with its name unchanged, in a Filtered
                // folder beside it. For None and Delete that path must not exist.
                Assert.Equal(moved, File.Exists(Path.Combine(_folder, "Filtered", Path.GetFileName(file))));
            }
            Assert.True(File.Exists(photo));
        }
    }
}
