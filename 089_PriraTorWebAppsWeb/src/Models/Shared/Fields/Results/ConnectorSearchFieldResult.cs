/*
 * Holds a connector search field's string value and a display name that can be set, separate from
 * the field definition's name.
 */
using PriraTor.WebApps.Administration.Fields.Integration;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public sealed class ConnectorSearchFieldResult( ConnectorSearchField field ) : BaseFieldResult<ConnectorSearchField>( field )
{
    public string Value { get; internal set; }

    /// <summary>
    /// Hides the base DisplayName, which is still what the IFieldResult interface returns.
    /// </summary>
    public new string DisplayName { get; internal set; }
}
