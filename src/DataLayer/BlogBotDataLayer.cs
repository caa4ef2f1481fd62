using System;
using System.Collections.Generic;

namespace BlogBot
{
    // SKELETON
    public class BlogBotDataLayer
    {
        public string GetNextPendingImageUrl(BlogItem blogItem) { throw new NotImplementedException(); }
        public void AddPendingImageUrl(BlogItem blogItem, string imageUrl) { throw new NotImplementedException(); }
        public bool PendingImageUrlExists(BlogItem blogItem, string imageUrl) { throw new NotImplementedException(); }
        public bool DownloadedImageUrlExists(BlogItem blogItem, string imageUrl) { throw new NotImplementedException(); }
        public bool DeadImageUrlExists(BlogItem blogItem, string imageUrl) { throw new NotImplementedException(); }
        public void MovePendingImageUrlToDownloaded(BlogItem blogItem, string imageUrl) { throw new NotImplementedException(); }
        public void MovePendingImageUrlToDead(BlogItem blogItem, string imageUrl) { throw new NotImplementedException(); }
        public void RequeueDeadLinks(BlogItem blogItem) { throw new NotImplementedException(); }
        public void ClearDeadLinks(BlogItem blogItem) { throw new NotImplementedException(); }
        public List<BlogItem> GetAllBlogItems() { throw new NotImplementedException(); }
        public void SaveBlogItem(BlogItem blogItem) { throw new NotImplementedException(); }
        public void DeleteBlogItem(BlogItem blogItem) { throw new NotImplementedException(); }
    }
}
