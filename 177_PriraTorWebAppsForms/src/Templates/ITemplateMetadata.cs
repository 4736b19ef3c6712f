/*
 * Describes a template's details: page and optional user identifiers, editable metadata, and files
 * typed as session attachments.
 */
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Forms.Templates
{
    public interface ITemplateMetadata
    {
        Guid Id { get; }
        /// <summary>
        /// Name is the only property here with a setter.
        /// </summary>
        string Name { get; set; }
        string PageId { get; }
        string? UserId { get; }
        IMetadataCollection Metadata { get; }

        IEnumerable<ISessionAttachment> Files { get; }
    }
}
