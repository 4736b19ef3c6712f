// Written for the build: the empty in-memory bundle that the forms part hands to the template service when
// it creates an empty template (051 CreateEmptyTemplateHandler); the template service reads its
// attachments. It keeps attachments, metadata, history and info in memory; it has no artefacts or subject.
using System;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using NodaTime;

namespace PriraTor.WebApps.FileManagement.Bundle.Memory
{
    public class MemoryBundle : IBundle, IDisposable
    {
        private readonly MemoryAttachmentCollection _attachments = new();

        public IAttachmentCollection Attachments => _attachments;

        public IArtefactCollection Artefacts => throw new NotSupportedException("A memory bundle holds no artefacts");

        public IMetadataCollection Metadata { get; } = new MetadataCollection();

        public IBundleInfo Info { get; } = new XmlBundleInfo
        {
            Id = Guid.NewGuid().ToString(),
            Created = SystemClock.Instance.GetCurrentInstant()
        };

        public IHistory History { get; } = new History();

        public ISubjectFile Subject => throw new NotSupportedException("A memory bundle has no subject file");

        public void Dispose() => _attachments.Dispose();
    }
}
