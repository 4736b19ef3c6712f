// Written for the build: the attachment info of an archive bundle, built by ArchiveAttachment (from an
// optional id) and by XmlAttachmentIndexReader (from the index), like ArtefactInfo beside it.
using System;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive.Index;

internal class AttachmentInfo : IAttachmentInfo
{
    public AttachmentInfo(Guid? id = default)
    {
        Id = (id ?? Guid.NewGuid()).ToString();
    }

    public string Name { get; set; }
    public string Id { get; internal set; }
    public long Length { get; }
}
