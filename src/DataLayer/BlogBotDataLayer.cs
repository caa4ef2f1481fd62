/*
 * Stores blogs and each blog's image links in a SQL Server Compact file. Every public method
 * except the constructor works through its own DatabaseHelper. Links live in one table per
 * LinkTables member, and a link passes from Pending to Downloaded or Dead; RequeueDeadLinks sends
 * dead links back to Pending. Existence checks and moves match a link by blog guid and file name,
 * while inserts also store the path and a time stamp. Blogs are read with their three link counts
 * and written by insert or update, and both leave the blog not dirty.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using BlogBot.DataLayer;
using BlogBotDataLayer;

namespace BlogBot
{
    /// <summary>
    /// Keeps the blogs and their pending, downloaded and dead image links in the database file in the
    /// user's application-data folder, which is created with its tables on first use.
    /// </summary>
    public class BlogBotDataLayer
    {
        /// <summary>
        /// Holds "Data Source=" plus the full path of the database file; every DatabaseHelper and
        /// the SqlCeEngine in CreateDatabase are built from it.
        /// </summary>
        private readonly string _connectionString;

        public BlogBotDataLayer()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BlogBot");
            var fileName = Path.Combine(folder, "BlogBot.sdf");
            _connectionString = "Data Source=" + fileName;
            // Only the file's existence decides: an existing file is used as it is, with no check
            // of its tables, and a missing one is created with its folder and all tables.
            if (!File.Exists(fileName))
            {
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(folder);
                CreateDatabase();
            }
        }

        #region Image links

        /// <summary>
        /// Returns the blog's oldest pending link, or "" when none is pending.
        /// </summary>
        public string GetNextPendingImageUrl(BlogItem blogItem)
        {
            using (var database = new DatabaseHelper(_connectionString))
            {
                // A null scalar becomes "" here, which is the value callers get when nothing is
                // pending.
                return database.ExecuteScalar<string>(BlogItemSqlBuilder.GetNextPendingUrl, GuidParameters(blogItem)) ?? "";
            }
        }

        public void AddPendingImageUrl(BlogItem blogItem, string imageUrl)
        {
            using (var database = new DatabaseHelper(_connectionString))
            {
                // No duplicate check is made here, so the caller tests first, as DoScan in
                // PagedEngine does with PendingImageUrlExists.
                database.ExecuteNonQuery(BlogItemSqlBuilder.InsertLinkUrl(LinkTables.Pending), LinkParameters(blogItem, imageUrl));
            }
        }

        public bool PendingImageUrlExists(BlogItem blogItem, string imageUrl)
        {
            return ImageUrlExists(LinkTables.Pending, blogItem, imageUrl);
        }

        public bool DownloadedImageUrlExists(BlogItem blogItem, string imageUrl)
        {
            return ImageUrlExists(LinkTables.Downloaded, blogItem, imageUrl);
        }

        public bool DeadImageUrlExists(BlogItem blogItem, string imageUrl)
        {
            return ImageUrlExists(LinkTables.Dead, blogItem, imageUrl);
        }

        public void MovePendingImageUrlToDownloaded(BlogItem blogItem, string imageUrl)
        {
            MovePendingImageUrl(LinkTables.Downloaded, blogItem, imageUrl);
        }

        public void MovePendingImageUrlToDead(BlogItem blogItem, string imageUrl)
        {
            MovePendingImageUrl(LinkTables.Dead, blogItem, imageUrl);
        }

        /// <summary>
        /// Moves all the blog's dead links back to pending.
        /// </summary>
        public void RequeueDeadLinks(BlogItem blogItem)
        {
            // One parameter list serves both statements, since each filters on the blog guid only.
            var parameters = GuidParameters(blogItem);
            using (var database = new DatabaseHelper(_connectionString))
            {
                // Copy first, delete second: deleting first would drop the dead links before they
                // reached Pending. Both statements run inside the helper's transaction.
                database.CreateTransaction();
                database.ExecuteNonQuery(BlogItemSqlBuilder.MoveAllDeadLinksToPendingQuery, parameters);
                database.ExecuteNonQuery(BlogItemSqlBuilder.DeleteBlogItemDeadUrlsQuery, parameters);
            }
        }

        public void ClearDeadLinks(BlogItem blogItem)
        {
            using (var database = new DatabaseHelper(_connectionString))
            {
                // Removes the dead links without requeueing them; Pending and Downloaded are
                // untouched.
                database.ExecuteNonQuery(BlogItemSqlBuilder.DeleteBlogItemDeadUrlsQuery, GuidParameters(blogItem));
            }
        }

        #endregion

        #region Blogs

        /// <summary>
        /// Loads every blog with its three link counts; a loaded blog is not dirty.
        /// </summary>
        public List<BlogItem> GetAllBlogItems()
        {
            var blogItems = new List<BlogItem>();
            using (var database = new DatabaseHelper(_connectionString))
            {
                // Columns are read by position, so the select list of GetAllBlogItemsQuery must
                // keep its order. For example, 2 is the user id, 7 is dead, 8 and 9 are the post
                // counts, 10 to 12 are the three dates and 14 is the avatar; 13 is not read.
                var reader = database.ExecuteReader(BlogItemSqlBuilder.GetAllBlogItemsQuery);
                while (reader.Read())
                {
                    // A null avatar column gives a null image. The MemoryStream is not disposed
                    // because an Image made by Image.FromStream needs its stream for as long as it
                    // lives.
                    var avatar = reader[14] == DBNull.Value ? null : Image.FromStream(new MemoryStream((byte[])reader[14]));
                    // The type is stored as the enum member's name, which SaveBlogItem writes with
                    // ToString(). Renaming a member therefore makes Enum.Parse throw on rows saved
                    // under the old name.
                    var blogType = (Enums.BlogTypes)Enum.Parse(typeof(Enums.BlogTypes), (string)reader[4]);
                    blogItems.Add(new BlogItem((Guid)reader[0], blogType, (string)reader[1], (string)reader[3], (string)reader[5], (bool)reader[6], avatar)
                    {
                        BlogUserId = reader[2] as string,
                        Dead = (bool)reader[7],
                        LastPostCount = (long)reader[8],
                        TotalPostCount = (long)reader[9],
                        LastUpdate = reader[10] as DateTime?,
                        LastScan = reader[11] as DateTime?,
                        OnlyDownloadFrom = reader[12] as DateTime?
                    });
                }
                // The reader is closed before the count queries run on the same helper.
                database.CloseReader();

                foreach (var blogItem in blogItems)
                {
                    var parameters = GuidParameters(blogItem);
                    // There are three count queries per blog, so 10 blogs cost 30 queries after
                    // the first select.
                    blogItem.PendingImagesCount = database.ExecuteScalar<long>(BlogItemSqlBuilder.LinkCountByBlogIdQuery(LinkTables.Pending), parameters);
                    blogItem.DownloadedImagesCount = database.ExecuteScalar<long>(BlogItemSqlBuilder.LinkCountByBlogIdQuery(LinkTables.Downloaded), parameters);
                    blogItem.DeadLinksCount = database.ExecuteScalar<long>(BlogItemSqlBuilder.LinkCountByBlogIdQuery(LinkTables.Dead), parameters);
                    // Reset after every property is set, so a freshly loaded blog starts clean.
                    blogItem.ResetDirty();
                }
            }
            return blogItems;
        }

        /// <summary>
        /// Inserts the blog, or updates it when its guid is already stored; the saved blog is not dirty.
        /// </summary>
        public void SaveBlogItem(BlogItem blogItem)
        {
            // The avatar goes in as PNG bytes, whatever format it was loaded in, and stays null
            // when there is none.
            byte[] avatar = null;
            if (blogItem.Avatar != null)
            {
                using (var stream = new MemoryStream())
                {
                    blogItem.Avatar.Save(stream, ImageFormat.Png);
                    avatar = stream.ToArray();
                }
            }
            // The insert and the update share this one list, so it carries every column.
            var parameters = new List<SqlCeParameter>
            {
                new SqlCeParameter("@BlogGuid", blogItem.Id),
                new SqlCeParameter("@BlogName", blogItem.BlogName),
                new SqlCeParameter("@BlogUserId", blogItem.BlogUserId),
                new SqlCeParameter("@BlogUrl", blogItem.BlogUrl),
                new SqlCeParameter("@BlogType", blogItem.BlogType.ToString()),
                new SqlCeParameter("@DownloadFolder", blogItem.DownloadFolder),
                new SqlCeParameter("@Enabled", blogItem.Enabled),
                new SqlCeParameter("@Dead", blogItem.Dead),
                new SqlCeParameter("@LastPostCount", blogItem.LastPostCount),
                new SqlCeParameter("@TotalPostCount", blogItem.TotalPostCount),
                new SqlCeParameter("@LastUpdate", blogItem.LastUpdate),
                new SqlCeParameter("@LastScan", blogItem.LastScan),
                new SqlCeParameter("@OnlyDownloadFrom", blogItem.OnlyDownloadFrom),
                new SqlCeParameter("@Timeout", null),
                new SqlCeParameter("@Avatar", avatar)
            };
            using (var database = new DatabaseHelper(_connectionString))
            {
                // Insert or update is chosen by counting rows with this guid: a count of 0
                // inserts, and 1 or more updates.
                var exists = database.ExecuteScalar<int>(BlogItemSqlBuilder.BlogCountByGuidQuery, GuidParameters(blogItem)) > 0;
                database.ExecuteNonQuery(exists ? BlogItemSqlBuilder.UpdateBlogItemQuery : BlogItemSqlBuilder.InsertBlogItemQuery, parameters);
            }
            // Reset only after the write returns; if a statement throws, the blog stays dirty.
            blogItem.ResetDirty();
        }

        /// <summary>
        /// Deletes the blog and all its links in one transaction.
        /// </summary>
        public void DeleteBlogItem(BlogItem blogItem)
        {
            var parameters = GuidParameters(blogItem);
            using (var database = new DatabaseHelper(_connectionString))
            {
                // All four deletes run inside the helper's transaction, and each filters on the
                // guid alone.
                database.CreateTransaction();
                database.ExecuteNonQuery(BlogItemSqlBuilder.DeleteBlogItemQuery, parameters);
                database.ExecuteNonQuery(BlogItemSqlBuilder.DeleteBlogItemPendingUrlsQuery, parameters);
                database.ExecuteNonQuery(BlogItemSqlBuilder.DeleteBlogItemDownloadedUrlsQuery, parameters);
                database.ExecuteNonQuery(BlogItemSqlBuilder.DeleteBlogItemDeadUrlsQuery, parameters);
            }
        }

        #endregion

        #region Private methods

        private void CreateDatabase()
        {
            // SqlCeEngine makes the empty file; the tables are then added through a normal
            // connection.
            new SqlCeEngine(_connectionString).CreateDatabase();
            using (var database = new DatabaseHelper(_connectionString))
            {
                database.ExecuteNonQuery(CreateDatabaseSqlBuilder.CreateInfoTableQuery);
                // The info table gets its version row right after it is created.
                database.ExecuteNonQuery(CreateDatabaseSqlBuilder.InsertVersionInfoQuery);
                database.ExecuteNonQuery(CreateDatabaseSqlBuilder.CreateBlogsTableQuery);
                database.ExecuteNonQuery(CreateDatabaseSqlBuilder.CreateBlogsSortIndex());
                // One table with a sort index and a URL index is made for each LinkTables member.
                // A new member therefore gets its table only in databases created after it is
                // added.
                foreach (LinkTables table in Enum.GetValues(typeof(LinkTables)))
                {
                    database.ExecuteNonQuery(CreateDatabaseSqlBuilder.CreateLinkTableQuery(table));
                    database.ExecuteNonQuery(CreateDatabaseSqlBuilder.CreateLinkTableSortIndex(table));
                    database.ExecuteNonQuery(CreateDatabaseSqlBuilder.CreateLinkTableUrlIndex(table));
                }
            }
        }

        private bool ImageUrlExists(LinkTables table, BlogItem blogItem, string imageUrl)
        {
            using (var database = new DatabaseHelper(_connectionString))
            {
                // The query gets only the guid and the file name, so links with the same file name
                // under different paths count as the same link.
                return database.ExecuteScalar<int>(BlogItemSqlBuilder.LinkCountByUrlQuery(table), FileNameParameters(blogItem, imageUrl)) > 0;
            }
        }

        /// <summary>
        /// Deletes the link from Pending and inserts it into the target table unless it is already there.
        /// </summary>
        private void MovePendingImageUrl(LinkTables table, BlogItem blogItem, string imageUrl)
        {
            using (var database = new DatabaseHelper(_connectionString))
            {
                // The delete and the conditional insert share one transaction. The insert is
                // skipped when the target table already holds the file name, so a link already
                // marked downloaded or dead is not stored twice.
                database.CreateTransaction();
                database.ExecuteNonQuery(BlogItemSqlBuilder.DeleteLinkUrl(LinkTables.Pending), FileNameParameters(blogItem, imageUrl));
                if (database.ExecuteScalar<int>(BlogItemSqlBuilder.LinkCountByUrlQuery(table), FileNameParameters(blogItem, imageUrl)) == 0)
                {
                    database.ExecuteNonQuery(BlogItemSqlBuilder.InsertLinkUrl(table), LinkParameters(blogItem, imageUrl));
                }
            }
        }

        private static List<SqlCeParameter> GuidParameters(BlogItem blogItem)
        {
            return new List<SqlCeParameter> { new SqlCeParameter("@BlogGuid", blogItem.Id) };
        }

        /// <summary>
        /// The file name is everything after the last '/', so 'a/b/c.jpg' gives 'c.jpg'. A link
        /// with no '/' is used whole, since LastIndexOf returns -1 and the substring starts at 0.
        /// </summary>
        private static List<SqlCeParameter> FileNameParameters(BlogItem blogItem, string imageUrl)
        {
            return new List<SqlCeParameter>
            {
                new SqlCeParameter("@BlogGuid", blogItem.Id),
                new SqlCeParameter("@ImageFileName", imageUrl.Substring(imageUrl.LastIndexOf('/') + 1))
            };
        }

        /// <summary>
        /// The link split at its last '/' into path and file name, stamped now.
        /// </summary>
        private static List<SqlCeParameter> LinkParameters(BlogItem blogItem, string imageUrl)
        {
            var parameters = FileNameParameters(blogItem, imageUrl);
            // For 'a/b/c.jpg' the path is 'a/b'. A link with no '/' makes Substring(0, -1) throw
            // ArgumentOutOfRangeException, so every stored link must contain one.
            parameters.Add(new SqlCeParameter("@ImageUrlPath", imageUrl.Substring(0, imageUrl.LastIndexOf('/'))));
            // The stamp is local time at the moment the row is written.
            parameters.Add(new SqlCeParameter("@DateStamp", DateTime.Now));
            return parameters;
        }

        #endregion
    }
}
