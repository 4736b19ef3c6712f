/*
 * Presents one stored record as a bundle by putting metadata, attachments, artefacts, info,
 * history and subject views over the same StoredFileDto and file store. The constructor wraps an
 * existing DTO. Create adds a new DTO to the context first and then wraps it.
 */
using System;
using System.Security;
using System.Security.Principal;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;
using PriraTor.WebApps.Serialization.Readers;

namespace PriraTor.WebApps.FileManagement
{
    //Manages a single file by composing different sub-components to manage each part
    internal class File : IFile, IBundle
    {
        public File(StoredFileDto dto, IFileStore fileStore)
        {
            _fileStore = fileStore;

            // Metadata items are turned from JSON by one static reader that every instance shares.
            _metadata = new FileStorageMetadata(dto, MetadataReader);

            // Every sub-component gets the same DTO, so a change made through one view is seen by
            // the others.
            Attachments = new FileStorageAttachments(dto, _fileStore);
            Artefacts = new FileStorageArtefacts(dto, _fileStore);
            Info = new FileStorageInfo(dto);
            History = new FileStorageHistory(dto);
            Subject = new StoredFileSubject(dto, _fileStore);
            
            Id = dto.Id;
        }

        private static readonly ITypeReader<IMetaDataItem> MetadataReader = new JsonMetadataItemReader();

        private readonly FileStorageMetadata _metadata;
        private readonly IFileStore _fileStore;

        /// <summary>
        /// Explicit interface members hand out the internal concrete types, so code in this
        /// assembly keeps their wider members.
        /// </summary>
        IAttachmentCollection IBundle.Attachments => Attachments;
        internal FileStorageAttachments Attachments { get; }
        
        IArtefactCollection IBundle.Artefacts => Artefacts;
        internal FileStorageArtefacts Artefacts { get; }
        
        public IMetadataCollection Metadata
        {
            get => _metadata;
            // Assigning goes through Set on the existing wrapper rather than swapping the object,
            // so the same instance stays in place.
            set => _metadata.Set(value);
        }

        IBundleInfo IBundle.Info => Info;
        internal FileStorageInfo Info { get; }

        IHistory IBundle.History => History;
        internal FileStorageHistory History { get; }

        ISubjectFile IBundle.Subject => Subject;
        internal StoredFileSubject Subject { get; }

        /// <summary>
        /// Creates a file, returning a disconnected instance ready to accept file components.
        /// </summary>
        public static File Create(
            FileStorageContext context, IFileStore store, IPrincipal user = null, IMetadataCollection metadata = null)
        {
            var dto = new StoredFileDto();
            
            // Adding the DTO to the context only marks it for saving; nothing is stored until the
            // context saves.
            context.Files.Add(dto);

            // The History initializer calls Add on the History set up in the constructor. It logs
            // the creator's name (null when no user is given) and the first metadata.
            var file = new File(dto, store)
            {
                History = { new FileCreated(user?.Identity.Name, metadata) }
            };

            return file;
        }

        /// <summary>
        /// Set from dto.Id when the object is built; later changes to either one are not copied to
        /// the other.
        /// </summary>
        public Guid Id { get; set; }
    }
}
