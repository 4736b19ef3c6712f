/*
 * Adapts a file-system IFileInfo to a node summary that reports its name and UTC last-write time.
 * It always reports that the node exists, has a null Id and gives no item count.
 */
using System;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Monitoring.Query.Azure
{
    internal class AzureFileNodeSummary : INodeSummary
    {
        private readonly IFileInfo _file;
        public bool Exists { get; } = true;

        public AzureFileNodeSummary(IFileInfo file)
        {
            _file = file;
        }

        public string Id { get; set; } = null;
        public string Name => _file.Name;
        public int? Items => null;
        public DateTimeOffset? Modified => new DateTimeOffset(_file.LastWriteTimeUtc);
    }
}
