namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class NumericField : Field
{
    public new const string TypeId = "numeric";

    /// <summary>
    /// Only applies to CUSTOM and CUSTOMCOLLECTION displays
    /// This used to be the display list but now only includes values for
    /// a dropdown or for a list of checkboxes
    /// </summary>
    public string Values { get; set; }

    /// <summary>
    /// Default value for the custom field.
    /// </summary>
    public string Default { get; set; }

    public string PrefixSymbol { get; set; }
    public string SuffixSymbol { get; set; }
    /// <summary>
    /// Stored as a flag only; the decimal rules live in the numeric decimals validation models.
    /// </summary>
    public bool AutomaticDecimalPlaces { get; set; }
}
