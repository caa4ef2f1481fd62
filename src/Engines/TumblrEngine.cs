using System;
using System.ComponentModel;

namespace BlogBot.Engines
{
    // SKELETON
    public class TumblrEngine : DefaultEngine
    {
        public override void CheckUrl(BlogItem blogItem, bool loadAvatar) { throw new NotImplementedException(); }
        public override void DoScan(BlogItem blogItem, BackgroundWorker currentWorker) { throw new NotImplementedException(); }
    }
}
