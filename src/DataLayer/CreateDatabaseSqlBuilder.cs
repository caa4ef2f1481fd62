/*
 * Produces the schema statements for a new database: an Info key/value table seeded with a version
 * entry, the Blogs table, one link table per LinkTables value, and indexes on them. Every link
 * table gets the same four columns from CreateLinkTableQuery. That shared layout is what lets
 * BlogItemSqlBuilder copy rows between link tables column for column.
 */
using System.Text;
using BlogBotDataLayer;

namespace BlogBot.DataLayer
{
    public static class CreateDatabaseSqlBuilder
    {
        public static string CreateInfoTableQuery
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("CREATE TABLE [Info](");
                query.AppendLine("    [Key] [nvarchar](255) PRIMARY KEY,");
                query.AppendLine("	[Value] [nvarchar](255) NOT NULL)");
                return query.ToString();
            }
        }

        public static string InsertVersionInfoQuery
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("INSERT INTO [Info] ([Key],[Value])");
                // Seeds the version entry. Key is the primary key, so running this twice fails.
                query.AppendLine("VALUES ('Version','1')");
                return query.ToString();
            }
        }

        /// <summary>
        /// These column limits bound what the blog statements can store, for example BlogName up to
        /// 100 characters and BlogUserId up to 30. Only BlogUserId, the three dates and Avatar
        /// accept null.
        /// </summary>
        public static string CreateBlogsTableQuery
        {
            get
            {
                var query = new StringBuilder();
                query.AppendLine("CREATE TABLE [Blogs](");
                query.AppendLine("    [BlogGuid] [uniqueidentifier] PRIMARY KEY,");
                query.AppendLine("	[BlogName] [nvarchar](100) NOT NULL,");
                query.AppendLine("	[BlogUserId] [nvarchar](30) NULL,");
                query.AppendLine("	[BlogUrl] [nvarchar](255) NOT NULL,");
                query.AppendLine("	[BlogType] [nvarchar](10) NOT NULL,");
                query.AppendLine("	[DownloadFolder] [nvarchar](255) NOT NULL,");
                query.AppendLine("	[Enabled] [bit] NOT NULL DEFAULT ((1)),");
                query.AppendLine("	[Dead] [bit] NOT NULL DEFAULT ((0)),");
                query.AppendLine("	[LastPostCount] [bigint] NOT NULL DEFAULT 0,");
                query.AppendLine("	[TotalPostCount] [bigint] NOT NULL DEFAULT 0,");
                query.AppendLine("	[LastUpdate] [datetime] NULL,");
                query.AppendLine("	[LastScan] [datetime] NULL,");
                query.AppendLine("	[OnlyDownloadFrom] [datetime] NULL,");
                query.AppendLine("	[Timeout] [int] NOT NULL DEFAULT 0,");
                query.AppendLine("	[Avatar] [image] NULL)");
                return query.ToString();
            }
        }

        /// <summary>
        /// Rows are unique per blog, URL path and file name. DateStamp is required and drives the
        /// order in which pending links are read.
        /// </summary>
        public static string CreateLinkTableQuery(LinkTables table)
        {
            var query = new StringBuilder();
            query.AppendLine("CREATE TABLE [" + table + "](");
            query.AppendLine("    [BlogGuid] [uniqueidentifier] NOT NULL,");
            query.AppendLine("	[ImageUrlPath] [nvarchar](255) NOT NULL,");
            query.AppendLine("	[ImageFileName] [nvarchar](255) NOT NULL,");
            query.AppendLine("	[DateStamp] [datetime] NOT NULL,");
            query.AppendLine("    PRIMARY KEY (BlogGuid, ImageUrlPath, ImageFileName)");
            query.AppendLine(")");
            return query.ToString();
        }

        public static string CreateBlogsSortIndex()
        {
            return "CREATE NONCLUSTERED INDEX Sort_Index ON Blogs " + "(BlogGuid ASC)";
        }

        /// <summary>
        /// This index serves reads of one blog's links ordered by date.
        /// </summary>
        public static string CreateLinkTableSortIndex(LinkTables table)
        {
            return "CREATE NONCLUSTERED INDEX Sort_Index ON " + table + " (BlogGuid ASC, DateStamp DESC)";
        }

        /// <summary>
        /// This index on file name covers the queries that match a blog's links by ImageFileName.
        /// </summary>
        public static string CreateLinkTableUrlIndex(LinkTables table)
        {
            return "CREATE NONCLUSTERED INDEX Url_Index ON " + table + " (ImageFileName ASC, DateStamp DESC)";
        }
    }
}
