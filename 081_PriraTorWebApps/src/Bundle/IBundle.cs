using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using NodaTime;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Bundle
{
    /// <summary>
    /// A stored item: its subject file, attachments, generated artefacts, metadata, history and
    /// descriptive info. Implemented by the archive, indexed, form and file-storage bundles.
    /// </summary>
    public interface IBundle
    {
        IAttachmentCollection Attachments { get; }

        IArtefactCollection Artefacts { get; }

        IMetadataCollection Metadata { get; }

        IBundleInfo Info { get; }

        IHistory History { get; }

        ISubjectFile Subject { get; }
    }

    public interface IBundleInfo
    {
        Instant LastWrite { get; }

        Instant Created { get; }

        string Id { get; }

        string CreatedBy { get; set; }

        string CreatedByUser { get; set; }

        string BundleVersion { get; }
    }

    /// <summary>
    /// The bundle's main file; it refers to the attachment that holds its content.
    /// </summary>
    public interface ISubjectFile
    {
        string Name { get; set; }

        IAttachment File { get; }

        Guid? AttachmentId { get; }

        long Length { get; }

        Instant Created { get; }

        Instant Modified { get; }

        bool Exists { get; }

        Task Create(string name, bool overwrite = false);

        Stream Open();
    }

    public interface IAttachment
    {
        IAttachmentInfo Info { get; }

        Stream Open();

        Task OverwriteFrom(Stream stream);
    }

    public interface IAttachmentInfo
    {
        string Name { get; set; }

        string Id { get; }

        long Length { get; }
    }

    public interface IAttachmentCollection : IReadOnlyCollection<IAttachment>
    {
        /// <summary>
        /// A missing id reads as null.
        /// </summary>
        IAttachment this[string id] { get; }

        IAttachment Create(string filename, Guid? id = null);

        bool Remove(IAttachment attachment);
    }

    public interface IArtefact
    {
        IArtefactInfo Info { get; }

        Stream Open();

        Task OverwriteFrom(Stream stream);
    }

    /// <summary>
    /// Describes a file generated from the bundle: which tool made it, when, and of what type.
    /// </summary>
    public interface IArtefactInfo
    {
        string Id { get; }

        string Name { get; set; }

        string Description { get; set; }

        Instant Generated { get; }

        string Type { get; set; }

        string Tool { get; set; }

        long Length { get; }
    }

    public interface IArtefactCollection : IReadOnlyCollection<IArtefact>
    {
        IArtefact this[string id] { get; }

        IArtefact Create(string filename);

        IArtefact Create(IArtefactInfo info);

        bool Remove(IArtefact artefact);
    }
}

namespace PriraTor.WebApps.Bundle.Index
{
    /// <summary>
    /// The stored index of an archive's attachments.
    /// </summary>
    public interface IAttachmentIndex : IReadOnlyCollection<IAttachmentInfo>
    {
        void Add(IAttachmentInfo info);

        void Delete(IAttachmentInfo info);
    }

    /// <summary>
    /// The stored index of an archive's artefacts.
    /// </summary>
    public interface IArtefactIndex : IReadOnlyCollection<IArtefactInfo>
    {
        void Add(IArtefactInfo item);

        bool Remove(IArtefactInfo item);
    }
}

namespace PriraTor.WebApps.Bundle.Exporter
{
    /// <summary>
    /// Marks the settings a bundle exporter is given (where and how to write the export).
    /// </summary>
    public interface IBundleExportConfiguration
    {
    }
}

namespace PriraTor.WebApps.Bundle.IO
{
    /// <summary>
    /// An open handle on a file being created inside a bundle.
    /// </summary>
    public interface IBundleFileCreationHandle : IDisposable
    {
        Stream GetWritableStream();
    }
}
