/*
 * Groups a directory's files by name without extension. A group is marked importable only when
 * every file in it was last accessed more than AccessThreshold ago. The threshold is ten seconds
 * unless the constructor is given another value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace PriraTor.WebApps.Indexing.Services;

public class AccessDelayFileGrouper : IFileGrouper
{
    public readonly TimeSpan DefaultThreshold = TimeSpan.FromSeconds(10);
    
    public AccessDelayFileGrouper(TimeSpan? threshold = null)
    {
        AccessThreshold = threshold ?? DefaultThreshold;
    }

    public IEnumerable<IFileGroup> GetFileGroups(IDirectoryInfo subDirectory)
    {
        return (from @group in subDirectory.GetFiles().GroupBy(f => Path.GetFileNameWithoutExtension(f.Name))
            select new Group
            {
                // The comparison is strictly greater: with a 10 s threshold, a file read 10 s ago
                // blocks its whole group, while one read 12 s ago passes.
                CanImport = @group.All(file => DateTimeOffset.UtcNow.DateTime - file.LastAccessTimeUtc > AccessThreshold),
                Name = @group.Key,
                Files = @group.ToList()
            });
    }

    public TimeSpan AccessThreshold { get; }

    private class Group : IFileGroup
    {
        public bool CanImport { get; internal set; }
        public string Name { get; internal set; }
        public List<IFileInfo> Files { get; internal set; }
    }
}
