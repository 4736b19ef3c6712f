/*
 * A searchable parameter with a name, an id and a Type string.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class SearchParameter
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public string Type { get; set; }
        

        /// <summary>
        /// A struct that only groups the four Type strings: metadata, file, history and attachment.
        /// </summary>
        public struct Types
        {
            public const string Metadata = "metadata";
            public const string File = "file";
            public const string History = "history";
            public const string Attachment = "attachment";
        }
    }
}
