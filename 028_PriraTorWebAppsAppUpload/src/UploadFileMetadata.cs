/*
 * Pairs the commit metadata with per-file record details that XmlUploadFileMetadataTypeReader
 * writes next to each uploaded file.
 */
using System;
using System.IO.Abstractions;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.App.Upload
{
    internal class UploadFileMetadata
    {
        public IMetadataCollection Metadata { get; }
        public UploadFileMetadataInfo Info { get; }

        public UploadFileMetadata(IFileSystemInfo @file, IMetadataCollection metadata, IProfile user)
        {
            Metadata = metadata;
            // Created is the UTC time at construction, Action is always "Upload", and the user's
            // identity id and email are copied; a null user would throw here.
            Info = new UploadFileMetadataInfo
            {
                Name = file.Name, Created = DateTimeOffset.UtcNow, Action = "Upload",
                ProcessedBy = user.IdentityId,
                ProcessedByEmail = user.Email
            };
        }
    }
}
