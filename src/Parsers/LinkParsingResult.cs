using System;
using System.Collections.Generic;

namespace BlogBot.Parsers
{
    /// <summary>
    /// One post read from a page of a blog: its date, its image links and the address of the next
    /// page ("" on the last page).
    /// </summary>
    public class LinkParsingResult
    {
        public LinkParsingResult()
        {
            Images = new List<string>();
            NextUrl = "";
        }

        public bool Ok { get; set; }

        public DateTime PostDate { get; set; }

        public List<string> Images { get; private set; }

        public string NextUrl { get; set; }
    }
}
