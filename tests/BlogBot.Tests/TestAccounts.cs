using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using BlogBot.Properties;
using WebServices;

namespace BlogBot.Tests
{
    /// <summary>
    /// Accounts for the web-service stand-in, shared by the engine tests:
    /// <c>NewRoot()</c> makes an empty accounts folder in temp;
    /// <c>MakeAccount(root, name, images)</c> makes the subfolder <c>root/name</c> with that many small real
    /// images, <c>name_0.jpg</c>, <c>name_1.png</c>, <c>name_2.jpg</c>, ... (even index JPEG, odd PNG), image i
    /// dated <c>PostDateUtc(i)</c> (i = 0 is the newest post, each next one a day older), and returns the subfolder;
    /// <c>StartStub(root)</c> starts a <c>WebServiceStub</c> on a free port and points the three API-address
    /// settings at it (dispose the stub at the end of the test).
    /// </summary>
    public static class TestAccounts
    {
        public static readonly DateTime NewestPostUtc = new DateTime(2021, 6, 1, 12, 0, 0, DateTimeKind.Utc);

        public static DateTime PostDateUtc(int index)
        {
            return NewestPostUtc.AddDays(-index);
        }

        public static string NewRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "BlogBotAccounts-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            return root;
        }

        public static string MakeAccount(string root, string name, int images)
        {
            string folder = Path.Combine(root, name);
            Directory.CreateDirectory(folder);
            for (int i = 0; i < images; i++)
            {
                bool jpeg = i % 2 == 0;
                string file = Path.Combine(folder, name + "_" + i + (jpeg ? ".jpg" : ".png"));
                using (var bitmap = new Bitmap(4, 4))
                {
                    bitmap.SetPixel(i % 4, 0, Color.Red);
                    bitmap.SetPixel(3, 3, Color.Blue);
                    bitmap.Save(file, jpeg ? ImageFormat.Jpeg : ImageFormat.Png);
                }
                File.SetLastWriteTimeUtc(file, PostDateUtc(i));
            }
            return folder;
        }

        public static WebServiceStub StartStub(string root)
        {
            var stub = new WebServiceStub(root, 0);
            Settings.Default["TumblrApiAddress"] = stub.BaseAddress + "tumblr/v2/";
            Settings.Default["InstagramApiAddress"] = stub.BaseAddress + "instagram/v1/";
            Settings.Default["FlickrApiAddress"] = stub.BaseAddress + "flickr/services/rest/";
            return stub;
        }
    }
}
