/*
 * Groups files or blobs by base name, which is the file name without its last extension, and marks
 * every group importable at once with no time check. The directory overload groups that folder's
 * files. The two list overloads first bucket items by the directory part of their path, so
 * same-named files in different folders form separate groups. Grouping runs only when the returned
 * sequence is enumerated.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Azure.Storage.Blobs.Models;

namespace PriraTor.WebApps.Indexing.Services.Grouper
{
    public class BasicFileGrouper : IFileGrouper
    {
        public IEnumerable<IFileGroup> GetFileGroups(IDirectoryInfo subDirectory)
        {
            return subDirectory.GetFiles()
                .GroupBy(f => Path.GetFileNameWithoutExtension(f.Name))
                .Select(f => new FileGroup()
                {
                    CanImport = true,
                    Name = f.Key,
                    Files = f.ToList()
                });
        }
        
        public IEnumerable<IFileGroup> GetFileGroups(IEnumerable<IFileInfo> files)
        {
            // Maps each directory path to its files in input order; the dictionary is filled
            // eagerly, before the lazy grouping below runs.
            var directoryInfos = new Dictionary<string, List<IFileInfo>>();
            foreach (var f in files)
            {
                var directory = Path.GetDirectoryName(f.FullName);
                if (!directoryInfos.ContainsKey(directory))
                    directoryInfos[directory] = new List<IFileInfo>();
                
                directoryInfos[directory].Add(f);
            }

            return directoryInfos
                .SelectMany(kv => kv.Value.GroupBy(f => Path.GetFileNameWithoutExtension(f.Name))
                    .Select(f => new FileGroup()
                    {
                        CanImport = true,
                        Name = f.Key,
                        Files = f.ToList()
                    }));
        }
        
        public IEnumerable<IBlobGroup> GetBlobGroups(IEnumerable<BlobItem> blobs)
        {
            var directoryInfos = new Dictionary<string, List<BlobItem>>();
            foreach (var b in blobs)
            {
                // The blob name is treated as a path, so a blob named in/scan.pdf falls in
                // directory in and group scan.
                var directory = Path.GetDirectoryName(b.Name);
                
                if (!directoryInfos.ContainsKey(directory))
                    directoryInfos[directory] = new List<BlobItem>();
                
                directoryInfos[directory].Add(b);
            }

            return directoryInfos
                .SelectMany(kv => kv.Value.GroupBy(f => Path.GetFileNameWithoutExtension(f.Name))
                    .Select(f => new BlobGroup()
                    {
                        CanImport = true,
                        Name = f.Key,
                        Blobs = f.ToList()
                    }));
        }
    }
}
