/*
 * Holds a browse field's string value and a display name that can be set, separate from the field
 * definition's name.
 */
using PriraTor.WebApps.Administration.Fields.Integration;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public sealed class BrowseFieldResult( BrowseField field ) : BaseFieldResult<BrowseField>( field )
{
    public string Value { get; internal set; }

    /// <summary>
    /// Hides the inherited DisplayName; code that holds this object as BaseFieldResult or
    /// IFieldResult still reads the field definition's name.
    /// </summary>
    public new string DisplayName { get; internal set; }
}
