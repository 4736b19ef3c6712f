/*
 * Exposes Azure Blob Storage through the IFileSystem interface, so code written against that
 * abstraction reads and writes blobs instead of local files. The constructor reads the
 * HostingOptions section and builds one BlobServiceClient. That client, the path resolver and the
 * local FileSystem are then passed to the blob-backed file, directory, info, stream and path
 * parts. Drive information comes straight from the local filesystem.
 */
using Azure.Identity;
using Azure.Storage.Blobs;
using Microsoft.Extensions.Configuration;
using System;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob
{
    /// <summary>
    /// systemic wrapper around container
    /// </summary>
    public class AzureBlobFilesystem : IFileSystem
    {
        private IFileSystem _fileSystem;
        private FileSystem _nativeFileSystem;
        public AzureBlobFilesystem(IPathResolverHelper resolver, IConfiguration configuration)
        {
            var hostingOptions = configuration?.GetSection("HostingOptions");
            var key = hostingOptions.GetSection("ContainerConnectionString")?.Value;
            // File, directory and info parts receive this instance, so their calls back into the
            // filesystem reach the blob-backed parts.
            _fileSystem = this;
            _nativeFileSystem = new FileSystem();

            BlobServiceClient containerClient = null;

            // A missing or empty connection string switches to the account-name and
            // managed-identity route.
            if (string.IsNullOrEmpty(key))
            {
                string ContainerName = hostingOptions.GetSection("StorageAccountName")?.Value;
                string ManagedClientId = hostingOptions.GetSection("ManagedClientId")?.Value;
                containerClient = new BlobServiceClient(
                    new Uri(string.Format("https://{0}.blob.core.windows.net",ContainerName)),
                    new DefaultAzureCredential(new DefaultAzureCredentialOptions { ManagedIdentityClientId = ManagedClientId }));
            }
            else
            {
                 containerClient = new BlobServiceClient(key);
            }
            
            // Every part shares one client and one resolver, so all of them address the same
            // storage account.
            File =new AzureBlobFileWrapperBase(_fileSystem, containerClient, resolver);
            Directory = new AzureBlobDirectoryBase(_fileSystem, containerClient, resolver, _nativeFileSystem);
            FileInfo = new AzureBlobFileInfoFactory(_fileSystem, containerClient, resolver, _nativeFileSystem);
            DirectoryInfo = new AzureBlobDirectoryInfoFactory(_fileSystem, containerClient, resolver, _nativeFileSystem);
            FileStream = new AzureBlobFileStream(_nativeFileSystem, resolver, containerClient);
            Path = new AzureBlobPathWrapper(_nativeFileSystem, resolver);
        }
        public IFile File { get; }

        public IDirectory Directory { get; }

        public IFileInfoFactory FileInfo { get; }

        public IFileStreamFactory FileStream { get; }

        public IPath Path { get; }

        public IDirectoryInfoFactory DirectoryInfo { get; }

        /// <summary>
        /// Drive queries are not mapped to blobs; they describe the local machine.
        /// </summary>
        public IDriveInfoFactory DriveInfo => _nativeFileSystem.DriveInfo;

        public IFileSystemWatcherFactory FileSystemWatcher { get; }
    }
}
