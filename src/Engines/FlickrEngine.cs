using System;
using System.ComponentModel;

namespace BlogBot.Engines
{
    /// <summary>
    /// Flickr engine; both of its overrides throw NotImplementedException.
    /// </summary>
    public class FlickrEngine : DefaultEngine
    {
        public override void CheckUrl(BlogItem blogItem, bool loadAvatar)
        {
            throw new NotImplementedException();
        }

        public override void DoScan(BlogItem blogItem, BackgroundWorker currentWorker)
        {
            throw new NotImplementedException();
        }
    }
}
