/*
 * Groups a directory's files by name without extension, so "a.pdf" and "a.xml" form group "a", and
 * marks every group importable at once, with no access-time check.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace PriraTor.WebApps.Indexing.Services;

public class BasicFileGrouper : IFileGrouper
{
    public IEnumerable<IFileGroup> GetFileGroups(IDirectoryInfo subDirectory)
    {
        var result = from @group in subDirectory.GetFiles().GroupBy(f => Path.GetFileNameWithoutExtension(f.Name))
            select new Group
            {
                CanImport = true,
                Name = @group.Key,
                Files = @group.ToList()
            };

        return result;
    }

    private class Group : IFileGroup
    {
        public bool CanImport { get; internal set; }
        public string Name { get; internal set; }
        public List<IFileInfo> Files { get; internal set; }
    }
}
