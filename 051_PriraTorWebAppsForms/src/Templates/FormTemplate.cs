/*
 * Data holder for a form template: owner, name, description, auto-submit flag, metadata and
 * attached files, with creation and modification times. A new instance starts with a fresh Id,
 * empty metadata, an empty file list and both times set to now.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Templates;

public class FormTemplate
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string UserId { get; set; }
    public string UserDisplayName { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool AutoSubmit { get; set; }
    public IMetadataCollection Metadata { get; set; } = MetadataCollection.Empty;
    public List<ISessionAttachment> Files { get; set; } = new List<ISessionAttachment>();
    public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
    public DateTimeOffset Modified { get; set; } = DateTimeOffset.Now;
}
