/*
 * Holds an integration find field's string value and a display name that can be set, separate from
 * the field definition's name.
 */
using PriraTor.WebApps.Administration.Fields.Integration;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public sealed class IntegrationFindFieldResult( IntegrationFindField field ) : BaseFieldResult<IntegrationFindField>( field )
{
    public string Value { get; internal set; }
    /// <summary>
    /// Hides the inherited DisplayName; through IFieldResult the field's own name is still
    /// returned.
    /// </summary>
    public new string DisplayName { get; internal set; }
}
