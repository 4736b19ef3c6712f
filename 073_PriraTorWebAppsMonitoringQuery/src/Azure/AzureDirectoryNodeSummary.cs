/*
 * Summarises a blob folder for the tree view. Its Id and Name are the name passed to the
 * constructor, and Modified is the latest LastModified among the supplied blobs, recomputed by
 * enumerating them on every read. Items has no setter and is never assigned, so it is always null.
 * The extension arrays are stored but never read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Azure.Storage.Blobs.Models;

namespace PriraTor.WebApps.Monitoring.Query.Azure
{
    internal class AzureDirectoryNodeSummary : INodeSummary
    {
        private readonly IEnumerable<BlobItem> _blobs;
        private readonly string[] _excludedFileExtension;
        private readonly string[] _includedFileExtension;
        private readonly string _name;

        public AzureDirectoryNodeSummary(string name, IEnumerable<BlobItem> blobs, string[] includedFileExtension,
            string[] excludedFileExtension, bool exists = true)
        {
            _name = name;
            Id=name;
            _excludedFileExtension = excludedFileExtension;
            _blobs = blobs;
            _includedFileExtension = includedFileExtension;
            Exists = exists;
        }

        public string Id { get; set; }
        public string Name => _name;
        public int? Items { get; }
        public DateTimeOffset? Modified => _blobs.OrderByDescending(b => b.Properties.LastModified)
            .FirstOrDefault()?.Properties.LastModified;

        public bool Exists { get; }
    }
}
