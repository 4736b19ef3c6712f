/*
 * Holds the result of an attachment-viewer field: the Id and display name come from the field
 * definition, plus one string value.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public sealed class AttachmentViewerFieldResult( AttachmentViewerField field ) : BaseFieldResult<AttachmentViewerField>( field )
{
    /// <inheritdoc cref="FieldTypes.AttachmentViewer" />
    public FieldTypes? Type => FieldTypes.AttachmentViewer;

    /// <summary>
    /// Only code in this assembly can set it, and it stays null until set.
    /// </summary>
    public string Value { get; internal set; }
}
