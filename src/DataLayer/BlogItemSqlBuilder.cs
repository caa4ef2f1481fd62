/*
 * Builds parameterised SQL text for the blog table and the three link tables, returning a fresh
 * string on each call. Blog statements read and write one row per blog keyed by @BlogGuid, and
 * insert, update and select share the same column list. Link statements take a LinkTables value
 * whose string form becomes the table name, so one builder serves every link table with identical
 * columns. The texts carry no values; callers bind the @ parameters by name.
 */
using System;
using System.Text;
using BlogBot;
using BlogBotDataLayer;

namespace BlogBot.DataLayer
{
    public static class BlogItemSqlBuilder
    {
        /// <summary>
        /// BlogGuid is the primary key of Blogs, so for a given id the count is 0 or 1.
        /// </summary>
        public static String BlogCountByGuidQuery
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("SELECT COUNT(*) FROM [Blogs]");
                query.AppendLine("WHERE");
                query.AppendLine("    [BlogGuid]=@BlogGuid");
                return query.ToString();
            }
        }

        public static String InsertBlogItemQuery
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("INSERT INTO [Blogs]");
                query.AppendLine("(");
                query.AppendLine("    [BlogGuid],");
                query.AppendLine("    [BlogName],");
                query.AppendLine("    [BlogUserId],");
                query.AppendLine("    [BlogUrl],");
                query.AppendLine("    [BlogType],");
                query.AppendLine("    [DownloadFolder],");
                query.AppendLine("    [Enabled],");
                query.AppendLine("    [Dead],");
                query.AppendLine("    [LastPostCount],");
                query.AppendLine("    [TotalPostCount],");
                query.AppendLine("    [LastUpdate],");
                query.AppendLine("    [LastScan],");
                query.AppendLine("    [OnlyDownloadFrom],");
                query.AppendLine("    [Timeout],");
                query.AppendLine("    [Avatar]");
                query.AppendLine(")");
                query.AppendLine("VALUES");
                query.AppendLine("(");
                query.AppendLine("    @BlogGuid,");
                query.AppendLine("    @BlogName,");
                query.AppendLine("    @BlogUserId,");
                query.AppendLine("    @BlogUrl,");
                query.AppendLine("    @BlogType,");
                query.AppendLine("    @DownloadFolder,");
                query.AppendLine("    @Enabled,");
                query.AppendLine("    @Dead,");
                query.AppendLine("    @LastPostCount,");
                query.AppendLine("    @TotalPostCount,");
                query.AppendLine("    @LastUpdate,");
                query.AppendLine("    @LastScan,");
                query.AppendLine("    @OnlyDownloadFrom,");
                query.AppendLine("    @Timeout,");
                query.AppendLine("    @Avatar");
                query.AppendLine(")");
                return query.ToString();
            }
        }

        /// <summary>
        /// The update rewrites every column except BlogGuid, which only selects the row. An unknown
        /// id updates nothing and raises no error.
        /// </summary>
        public static String UpdateBlogItemQuery
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("UPDATE [Blogs] SET");
                query.AppendLine("    [BlogName]=@BlogName,");
                query.AppendLine("    [BlogUserId]=@BlogUserId,");
                query.AppendLine("    [BlogUrl]=@BlogUrl,");
                query.AppendLine("    [BlogType]=@BlogType,");
                query.AppendLine("    [DownloadFolder]=@DownloadFolder,");
                query.AppendLine("    [Enabled]=@Enabled,");
                query.AppendLine("    [Dead]=@Dead,");
                query.AppendLine("    [LastPostCount]=@LastPostCount,");
                query.AppendLine("    [TotalPostCount]=@TotalPostCount,");
                query.AppendLine("    [LastUpdate]=@LastUpdate,");
                query.AppendLine("    [LastScan]=@LastScan,");
                query.AppendLine("    [OnlyDownloadFrom]=@OnlyDownloadFrom,");
                query.AppendLine("    [Timeout]=@Timeout,");
                query.AppendLine("    [Avatar]=@Avatar");
                query.AppendLine("WHERE");
                query.AppendLine("    [BlogGuid]=@BlogGuid");
                return query.ToString();
            }
        }

        /// <summary>
        /// This removes only the Blogs row. The schema has no foreign keys, so the blog's link rows
        /// need the three deletes that follow.
        /// </summary>
        public static String DeleteBlogItemQuery
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("DELETE FROM [Blogs]");
                query.AppendLine("WHERE");
                query.AppendLine("    [BlogGuid]=@BlogGuid");
                return query.ToString();
            }
        }

        public static String DeleteBlogItemPendingUrlsQuery
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("DELETE FROM [Pending]");
                query.AppendLine("WHERE");
                query.AppendLine("    [BlogGuid]=@BlogGuid");
                return query.ToString();
            }
        }

        public static String DeleteBlogItemDownloadedUrlsQuery
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("DELETE FROM [Downloaded]");
                query.AppendLine("WHERE");
                query.AppendLine("    [BlogGuid]=@BlogGuid");
                return query.ToString();
            }
        }

        public static String DeleteBlogItemDeadUrlsQuery
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("DELETE FROM [Dead]");
                query.AppendLine("WHERE");
                query.AppendLine("    [BlogGuid]=@BlogGuid");
                return query.ToString();
            }
        }

        /// <summary>
        /// With no WHERE clause, this empties the Dead table for every blog at once.
        /// </summary>
        public static String DeleteAllDeadUrlsQuery
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("DELETE FROM [Dead]");
                return query.ToString();
            }
        }

        /// <summary>
        /// The select lists the columns in the same order as the insert statement.
        /// </summary>
        public static String GetAllBlogItemsQuery
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("SELECT");
                query.AppendLine("    [BlogGuid],");
                query.AppendLine("    [BlogName],");
                query.AppendLine("    [BlogUserId],");
                query.AppendLine("    [BlogUrl],");
                query.AppendLine("    [BlogType],");
                query.AppendLine("    [DownloadFolder],");
                query.AppendLine("    [Enabled],");
                query.AppendLine("    [Dead],");
                query.AppendLine("    [LastPostCount],");
                query.AppendLine("    [TotalPostCount],");
                query.AppendLine("    [LastUpdate],");
                query.AppendLine("    [LastScan],");
                query.AppendLine("    [OnlyDownloadFrom],");
                query.AppendLine("    [Timeout],");
                query.AppendLine("    [Avatar]");
                query.AppendLine("FROM [Blogs]");
                return query.ToString();
            }
        }

        /// <summary>
        /// Picks the blog's oldest pending row by DateStamp and joins its path and file name with a
        /// slash, so path a/b and file c.jpg give a/b/c.jpg. A blog with no pending rows yields an
        /// empty result.
        /// </summary>
        public static String GetNextPendingUrl
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("SELECT TOP 1");
                query.AppendLine("    [ImageUrlPath] + '/' + [ImageFileName]");
                query.AppendLine("FROM [Pending]");
                query.AppendLine("WHERE");
                query.AppendLine("    [BlogGuid]=@BlogGuid");
                query.AppendLine("ORDER BY");
                query.AppendLine("    [DateStamp] ASC");
                return query.ToString();
            }
        }


        /// <summary>
        /// Only the table name is concatenated in; every value stays a parameter. BlogGuid,
        /// ImageUrlPath and ImageFileName form the table's primary key, so adding the same path and
        /// file again for a blog fails.
        /// </summary>
        public static String InsertLinkUrl(LinkTables table)
        {
            var query = new StringBuilder();
            query.AppendLine("INSERT INTO [" + table + "]");
            query.AppendLine("(");
            query.AppendLine("    [BlogGuid],");
            query.AppendLine("    [ImageUrlPath],");
            query.AppendLine("    [ImageFileName],");
            query.AppendLine("	[DateStamp]");
            query.AppendLine(")");
            query.AppendLine("VALUES");
            query.AppendLine("(");
            query.AppendLine("    @BlogGuid,");
            query.AppendLine("    @ImageUrlPath,");
            query.AppendLine("    @ImageFileName,");
            query.AppendLine("	@DateStamp");
            query.AppendLine(")");
            return query.ToString();
        }

        /// <summary>
        /// The match is on blog and file name only, not on the path that is part of the key. It
        /// therefore removes every row of that blog with that file name, whatever its path.
        /// </summary>
        public static String DeleteLinkUrl(LinkTables table)
        {
            var query = new StringBuilder();
            query.AppendLine("DELETE FROM [" + table + "]");
            query.AppendLine("WHERE");
            query.AppendLine("    [BlogGuid]=@BlogGuid");
            query.AppendLine("AND [ImageFileName]=@ImageFileName");
            return query.ToString();
        }

        /// <summary>
        /// This uses the same match as DeleteLinkUrl, so a file name stored under two paths for one
        /// blog counts as 2.
        /// </summary>
        public static String LinkCountByUrlQuery(LinkTables table)
        {
            var query = new StringBuilder();
            query.AppendLine("SELECT COUNT(*) FROM [" + table + "]");
            query.AppendLine("WHERE");
            query.AppendLine("    [BlogGuid]=@BlogGuid");
            query.AppendLine("AND [ImageFileName]=@ImageFileName");
            return query.ToString();
        }

        /// <summary>
        /// Counts all of the blog's rows in the given table, whatever their file names.
        /// </summary>
        public static String LinkCountByBlogIdQuery(LinkTables table)
        {
            var query = new StringBuilder();
            query.AppendLine("SELECT COUNT(*) FROM [" + table + "]");
            query.AppendLine("WHERE");
            query.AppendLine("    [BlogGuid]=@BlogGuid");
            return query.ToString();
        }

        /// <summary>
        /// Copies one blog's dead rows into Pending with their original DateStamp, so they keep
        /// their place in GetNextPendingUrl's oldest-first order. The rows stay in Dead until
        /// DeleteBlogItemDeadUrlsQuery runs. A row already in Pending with the same key makes the
        /// whole insert fail.
        /// </summary>
        public static String MoveAllDeadLinksToPendingQuery
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("INSERT INTO [Pending] ([BlogGuid], [ImageUrlPath], [ImageFileName], [DateStamp])");
                query.AppendLine("SELECT [BlogGuid], [ImageUrlPath], [ImageFileName], [DateStamp] FROM [Dead] WHERE [BlogGuid]=@BlogGuid");
                return query.ToString();
            }
        }
    }
}
