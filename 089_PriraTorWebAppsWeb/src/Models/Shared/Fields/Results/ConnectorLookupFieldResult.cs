/*
 * Holds a connector lookup result: the stored Value, a Display text for it, and a dictionary of
 * extra attributes that can only be set during initialisation.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields.Integration;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public sealed class ConnectorLookupFieldResult( ConnectorLookupField field ) : BaseFieldResult<ConnectorLookupField>( field )
{
    public string Value { get; internal set; }
    
    /// <summary>
    /// Separate from the inherited DisplayName, which holds the field definition's name rather than
    /// this value's text.
    /// </summary>
    public string Display { get; internal set; }

    /// <summary>
    /// Attributes returned wth this result.
    /// </summary>
    public Dictionary<string, string> Attributes { get; internal init; }
}
