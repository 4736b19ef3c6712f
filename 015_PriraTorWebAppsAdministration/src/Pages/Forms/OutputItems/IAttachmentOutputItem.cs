/*
 * Describes an output item for a form's attachments: either all of them under one name, with
 * optional metadata, or each configured attachment.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Forms.OutputItems;

public interface IAttachmentOutputItem : IOutputItem
{
    string Name { get; }
    
    bool AllAttachments { get; }
    string AllAttachmentsName { get; }
    bool AllAttachmentsMetadata { get; }

    IEnumerable<AttachmentOutputItemConfiguration> Attachments { get; }
}
