/*
 * Serves tree-browsing queries for an Azure Blob Storage observee by treating the '/'-separated
 * blob names under the observee's Path as a folder tree. Every operation first gets a container
 * client from the connection factory, then lists, downloads or deletes blobs. The node ids it
 * hands out are blob names relative to the observee's Path. getPath turns an id into a listing
 * prefix ending in '/', getBlobId strips the Path from a listed name, and handlePath rebuilds the
 * full blob name for reads and deletes. Listings keep only blobs that pass the observee's included
 * and excluded file extension lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Pages.Monitoring;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Util.Encoding;
using PriraTor.WebApps.Util.Filter;
using ILogger = Serilog.ILogger;
using Serilog;

namespace PriraTor.WebApps.Monitoring.Query.Azure
{
    public class AzureBlobStorageQueryService : BaseObserveeQueryService<AzureBlobStorageObservee>
    {
        private readonly EncodingHelper _encodingHelper;
        private readonly SettingsManager _settingsManager;
        private readonly IEncryptionHelper _encryptionHelper;
        private readonly IProfileService _profileService;
        private readonly IPrincipal _user;
        private readonly AzureStorageConnectionFactory _azureStorageConnectionFactory;

        private readonly ILogger _logger = Log.ForContext<AzureBlobStorageQueryService>();

        private readonly FilterContextBuilderFactory _filterContextBuilderFactory =
            new FilterContextBuilderFactory();

        public AzureBlobStorageQueryService(EncodingHelper encodingHelper,
            SettingsManager settingsManager,
            IEncryptionHelper encryptionHelper,
            IProfileService profileService,
            IPrincipal user,
            AzureStorageConnectionFactory azureStorageConnectionFactory)
        {
            _encodingHelper = encodingHelper;
            _settingsManager = settingsManager;
            _encryptionHelper = encryptionHelper;
            _user = user;
            _profileService = profileService;
            _azureStorageConnectionFactory = azureStorageConnectionFactory;
        }

        /// <summary>
        /// Asks the factory for a container client on every call, using the observee's external
        /// connection and container, so no client is kept between operations.
        /// </summary>
        private async Task<BlobContainerClient> buildClient(AzureBlobStorageObservee configuration)
        {
            return await _azureStorageConnectionFactory.GetBlobContainerClient(configuration.ExternalConnectionId, 
                configuration.Container, null);
        }

        /// <summary>
        /// Builds the listing prefix for a node by joining the observee's Path with the id and
        /// ending it in '/'. For example, Path "logs" and id "app" give "logs/app/", and a null
        /// Path with a null id gives "".
        /// </summary>
        private string getPath(AzureBlobStorageObservee observee, string id)
        {
            var path = observee.Path ?? "";
            var fullPath = id != null ? Path.Combine(path, id) : path;

            // With no Path and no id, the prefix stays empty so the listing covers the whole
            // container. Appending '/' here would limit it to names that start with a slash.
            if (string.IsNullOrEmpty(fullPath))
            {
                return fullPath;
            }

            if (!fullPath.EndsWith("/"))
            {
                fullPath += "/";
            }

            // Path.Combine joins with '\' on Windows, so separators are normalised to the '/' used
            // in blob names.
            fullPath = fullPath.Replace(@"\", "/");

            return fullPath;
        }

        protected override async Task<INodeSummary> GetNode(AzureBlobStorageObservee observee, string id = null,
            CancellationToken cancellationToken = default)
        {
            _logger.Information("Getting node {id} for observee {observeeId}", id, observee.Id);

            var client = await buildClient(observee);
            var trimmedPath = getPath(observee, id);
            // The root is summarised from a flat, recursive listing of every included blob under
            // the prefix. A sub-node gets the same kind of listing, but it is named after the last
            // segment of its id, so "app/sub" becomes "sub".
            if (id == null)
            {
                var rootBlobs = client.GetBlobs(BlobTraits.None, BlobStates.None, trimmedPath, cancellationToken)
                    .Where(b => ExclusionStrategies.IsIncluded(observee.IncludedFileExtensions,
                        observee.ExcludedFileExtensions,
                        b.Name));

                return new AzureObserveeRootSummary(observee, rootBlobs);
            }

            var blobs = client.GetBlobs(BlobTraits.None, BlobStates.None, trimmedPath, cancellationToken)
                .Where(b => ExclusionStrategies.IsIncluded(observee.IncludedFileExtensions,
                    observee.ExcludedFileExtensions,
                    b.Name));

            return new AzureDirectoryNodeSummary(id.Split("/").Last(), blobs, null, null);
        }

        protected override async Task<IEnumerable<INodeChild>> GetNodeChildren(
            AzureBlobStorageObservee observee, string id, CancellationToken cancellationToken)
        {
            _logger.Information("Getting children in {id} for observee {observeeId}", id, observee.Id);

            var client = await buildClient(observee);
            var trimmedPath = getPath(observee, id);
            // A listing split on the '/' delimiter returns the blobs directly under the prefix
            // plus one prefix item for each virtual sub-folder. It does not descend into deeper
            // levels.
            var children = client.GetBlobsByHierarchy(BlobTraits.None, BlobStates.None, "/",
                trimmedPath, cancellationToken);
            
            var nodeItems = new List<INodeChild>();
            
            foreach (var item in children)
            {
                if (item.IsBlob)
                {
                    if (ExclusionStrategies.IsIncluded(observee.IncludedFileExtensions,
                            observee.ExcludedFileExtensions,
                            item.Blob.Name))
                    {
                        // With Path "logs" and prefix "logs/app/", blob "logs/app/x.txt" gets Name
                        // "x.txt" and Id "app/x.txt". That Id is relative to the observee's Path
                        // and is what handlePath expects back.
                        var node = new FileNodeChild
                        {
                            Name = item.Blob.Name.Remove(0, trimmedPath.Length),
                            Id = getBlobId(observee, item.Blob.Name),
                            Modified = item.Blob.Properties.LastModified,
                        };
                        nodeItems.Add(node);
                    }
                }
                else
                {
                    // A sub-folder's count and latest modification come from a flat listing of
                    // every included blob beneath it. The lazy sequence is enumerated twice, once
                    // by Count and once by the ordering, so the listing runs twice per folder.
                    var filteredBlobs = client.GetBlobs(BlobTraits.None, BlobStates.None,
                            cancellationToken: cancellationToken,
                            prefix: item.Prefix)
                        .Where(b => ExclusionStrategies.IsIncluded(observee.IncludedFileExtensions,
                            observee.ExcludedFileExtensions,
                            b.Name));
                    // Prefix "logs/app/sub/" gives Name "sub" and Id "app/sub". If no blob beneath
                    // it passes the filter, Children is 0 and Modified is null.
                    var node = new DirectoryNodeChild
                    {
                        Name = item.Prefix.Remove(0, trimmedPath.Length).TrimEnd('/'),
                        Id = getBlobId(observee, item.Prefix.TrimEnd('/')),
                        Children = filteredBlobs.Count(),
                        Modified = filteredBlobs.OrderByDescending(b => b.Properties.LastModified)
                            .FirstOrDefault()?.Properties.LastModified,
                    };
                    nodeItems.Add(node);
                }
            }

            return nodeItems;
        }

        /// <summary>
        /// Turns a full blob name or prefix into an id relative to the observee's Path. When the
        /// Path plus '/' appears anywhere in the name, ignoring case, the first Path.Length+1
        /// characters are cut off. Otherwise the name is returned unchanged.
        /// </summary>
        private string getBlobId(AzureBlobStorageObservee observee, string fullId)
        {
            if (string.IsNullOrEmpty(observee.Path))
            {
                return fullId;
            }
            
            var path = observee.Path;

            if (!path.EndsWith("/"))
            {
                path = path + "/";
            }

            if (!fullId.Contains(path, StringComparison.InvariantCultureIgnoreCase))
            {
                return fullId;
            }

            return fullId.Substring(path.Length);
        }

        protected override async Task<IEnumerable<INodeChild>> GetParents(AzureBlobStorageObservee observee,
            string id, CancellationToken cancellationToken)
        {
            // The root, given as a null or empty id, has no breadcrumbs.
            if (id.IsNullOrEmpty())
            {
                return Enumerable.Empty<INodeChild>();
            }

            // The first crumb stands for the observee root. It carries only a name, so its Id is
            // null.
            var parentNodes = new List<INodeChild>()
            {
                new DirectoryNodeChild
                {
                    Name = observee.Name,
                }
            };

            var pathParts = id.Split("/");
            // Each segment becomes a crumb whose id is the path up to and including it. The last crumb is
            // removed because it is the current node, so "a/b/c" yields the observee, "a" and "b".
            if (pathParts.Length > 1)
            {
                var crumbPath = "";
                foreach (var part in pathParts)
                {
                    crumbPath = crumbPath.Length == 0 ? part : crumbPath + "/" + part;
                    parentNodes.Add(new DirectoryNodeChild
                    {
                        Name = part,
                        Id = crumbPath,
                    });
                }

                parentNodes.RemoveAt(parentNodes.Count - 1);
            }

            return parentNodes;
        }

        /// <summary>
        /// Rebuilds the full blob name from a relative id by putting the observee's Path and a '/'
        /// in front of it. For example, Path "logs" and id "app/x.txt" give "logs/app/x.txt".
        /// Unlike getPath, it adds no trailing '/' and converts no backslashes.
        /// </summary>
        private string handlePath(AzureBlobStorageObservee observee, string id)
        {
            if (string.IsNullOrEmpty(observee.Path))
            {
                return id;
            }
            var path = observee.Path;

            if (!path.EndsWith('/'))
            {
                path += "/";
            }

            return path + id;
        }

        protected override async Task ReadFileNodeData(AzureBlobStorageObservee observee,
            string id, Stream target, CancellationToken cancellationToken = default)
        {
            _logger.Information("Reading blob data {id} for observee {observeeId}", id, observee.Id);

            var client = await buildClient(observee);
            var blobClient = client.GetBlobClient(handlePath(observee, id));
            // Writes the blob content into the caller's stream. The stream is neither rewound nor
            // closed here.
            await blobClient.DownloadToAsync(target, cancellationToken);
        }

        protected override async Task<bool> DeleteNode(AzureBlobStorageObservee observee, string id = null,
            CancellationToken cancellationToken = default)
        {
            _logger.Information("Deleting blob data {id} for observee {observeeId}", id, observee.Id);
            var client = await buildClient(observee);
            var obj = client.GetBlobClient(handlePath(observee, id));
            // Any failure, including a missing blob or a cancelled token, is logged and reported
            // as false instead of being thrown.
            try
            {
                await obj.DeleteAsync(cancellationToken: cancellationToken);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error removing blob.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Summary for the observee root. Id is never assigned, so it is null, and Name and
        /// Description come from the observee.
        /// </summary>
        private class AzureObserveeRootSummary : INodeSummary
        {
            private readonly IEnumerable<BlobItem> _blobs;
            private readonly AzureBlobStorageObservee _observee;

            public AzureObserveeRootSummary(AzureBlobStorageObservee observee, IEnumerable<BlobItem> blobs,
                bool exists = true)
            {
                _observee = observee;
                _blobs = blobs;
                Exists = exists;
            }

            public string Id { get; }
            public string Name => _observee.Name;
            public bool Exists { get; }
            public string Description => _observee.Description;

            /// <summary>
            /// Modified and Items each enumerate the blob sequence on every read, which repeats the
            /// storage listing. An empty listing gives a null Modified and 0 Items.
            /// </summary>
            public DateTimeOffset? Modified => _blobs.OrderByDescending(b => b.Properties.LastModified)
                .FirstOrDefault()?.Properties.LastModified;

            public int? Items => _blobs.Count();
        }

        /// <summary>
        /// Folders are never deletable.
        /// </summary>
        private class DirectoryNodeChild : INodeChild
        {
            public string Type => "directory";
            public string Id  { get; internal set; }
            public string Name { get; internal set; }
            public int? Children { get; internal set; }
            public DateTimeOffset? Modified { get; internal set; }
            public bool CanDelete => false;
        }

        private class FileNodeChild : INodeChild
        {
            public string Type => "file";
            public string Id { get; internal set; }
            
            public string  Name { get; internal set; }
            public int?  Children => null;
            public DateTimeOffset? Modified { get; internal set; }
            /// <summary>
            /// CanDelete has no setter and is never assigned, so files also report false.
            /// </summary>
            public bool CanDelete { get; }
        }
    }
}
