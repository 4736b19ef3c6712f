/*
 * Groups files or blobs that share a base name so they can be imported together. A group is
 * importable only when every member has been left alone longer than AccessThreshold, judged by
 * last access time for local files and last modified time for blobs. The list overloads first
 * bucket items by directory, so equal base names in different folders stay apart. Results are
 * lazy, so the current time is read when the sequence is enumerated, not when the method is
 * called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Azure.Storage.Blobs.Models;

namespace PriraTor.WebApps.Indexing.Services.Grouper
{
    public class AccessDelayFileGrouper : IFileGrouper
    {
        public readonly TimeSpan DefaultThreshold = TimeSpan.FromSeconds(10);

        /// <summary>
        /// A null threshold falls back to DefaultThreshold, which is ten seconds.
        /// </summary>
        public AccessDelayFileGrouper(TimeSpan? threshold = null)
        {
            this.AccessThreshold = threshold ?? DefaultThreshold;
        }

        public IEnumerable<IFileGroup> GetFileGroups(IDirectoryInfo subDirectory)
        {
            return subDirectory.GetFiles()
                .GroupBy(f => Path.GetFileNameWithoutExtension(f.Name))
                .Select(f => new FileGroup()
                {
                    CanImport = f.All(file => DateTimeOffset.UtcNow.DateTime - file.LastAccessTimeUtc > AccessThreshold),
                    Name = f.Key,
                    Files = f.ToList()
                });
        }

        public IEnumerable<IFileGroup> GetFileGroups(IEnumerable<IFileInfo> files)
        {
            var directoryInfos = new Dictionary<string, List<IFileInfo>>();
            foreach (var f in files)
            {
                var directory = Path.GetDirectoryName(f.FullName);
                if (!directoryInfos.ContainsKey(directory))
                    directoryInfos[directory] = new List<IFileInfo>();
                
                directoryInfos[directory].Add(f);
            }

            // The key is the text before the last extension, so a/x.pdf and b/x.pdf give two
            // groups named x, and x.v2.pdf groups under x.v2.
            return directoryInfos
                .SelectMany(kv => kv.Value.GroupBy(f => Path.GetFileNameWithoutExtension(f.Name))
                    .Select(f => new FileGroup()
                    {
                        CanImport = f.All(file => DateTimeOffset.UtcNow.DateTime - file.LastAccessTimeUtc > AccessThreshold),
                        Name = f.Key,
                        Files = f.ToList()
                    }));
        }
        
        public IEnumerable<IBlobGroup> GetBlobGroups(IEnumerable<BlobItem> blobs)
        {
            var directoryInfos = new Dictionary<string, List<BlobItem>>();
            foreach (var b in blobs)
            {
                var directory = Path.GetDirectoryName(b.Name);
                
                if (!directoryInfos.ContainsKey(directory))
                    directoryInfos[directory] = new List<BlobItem>();
                
                directoryInfos[directory].Add(b);
            }

            return directoryInfos
                .SelectMany(kv => kv.Value.GroupBy(f => Path.GetFileNameWithoutExtension(f.Name))
                    .Select(f => new BlobGroup()
                    {
                        CanImport = f.All(file => DateTimeOffset.UtcNow - file.Properties.LastModified > AccessThreshold),
                        Name = f.Key,
                        Blobs = f.ToList()
                    }));
        }

        public TimeSpan AccessThreshold { get; }
    }
}
