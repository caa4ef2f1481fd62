using System.IO;

namespace BlogBot.Helpers {
    public class FileHelper {

        /// <summary>
        /// Tests the given filename to see if it's a wanted type of file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsFileWanted(string fileName) {
            // The name is only parsed for its extension; the file does not need to exist.
            var fi = new FileInfo(fileName);
            return IsFileWanted(fi);
        }

        /// <summary>
        /// Tests the given file info to see if it's a wanted type of file.
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public static bool IsFileWanted(FileInfo fileInfo) {
            // Extension includes the dot and is lowercased, so "photo.JPG" matches ".jpg"; a name
            // without an extension gives an empty string and falls to the "other files" setting.
            switch (fileInfo.Extension.ToLower()) {
                case ".jpg":
                    return Properties.Settings.Default.DownloadJpgFiles;
                case ".png":
                    return Properties.Settings.Default.DownloadPngFiles;
                case ".gif":
                    return Properties.Settings.Default.DownloadGifFiles;
                default:
                    return Properties.Settings.Default.DownloadOtherFiles;
            }
        }
    }
}
