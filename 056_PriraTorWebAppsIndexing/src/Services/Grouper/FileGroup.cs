/*
 * Holds local files sharing a base name, with the group name and its import flag.
 */
using System.Collections.Generic;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Indexing.Services.Grouper
{
    public class FileGroup : IFileGroup
    {
        public bool CanImport { get; internal set; }
        public string Name { get; internal set; }
        public List<IFileInfo> Files { get; set; }
    }
}
