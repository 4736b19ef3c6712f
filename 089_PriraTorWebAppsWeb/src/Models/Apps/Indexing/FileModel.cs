/*
 * Basic file description: its id, name, type and optional parent file id.
 */
using System;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class FileModel
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public Guid? Parent { get; set; }
    }
}
