/*
 * Wraps one file as a node summary. Name and last-write time are read from the IFileInfo on each
 * access, Items is always null, Exists is always true, and the query service assigns Id.
 */
using System;
using System.IO;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Monitoring.Query.Directory
{
    internal class FileNodeSummary : INodeSummary
    {
        private readonly IFileInfo _file;
        public bool Exists { get; } = true;

        public FileNodeSummary(IFileInfo file)
        {
            _file = file;
        }

        public string Id { get; set; }
        public string Name => _file.Name;
        public int? Items => null;
        public DateTimeOffset? Modified => new DateTimeOffset(_file.LastWriteTimeUtc);
    }
}
