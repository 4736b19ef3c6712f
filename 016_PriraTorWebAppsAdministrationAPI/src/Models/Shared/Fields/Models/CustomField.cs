using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;
using System.ComponentModel;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class CustomField : Field
{
    public new const string TypeId = "custom";

    /// <summary>
    /// If not blank extra css classes
    /// </summary>
    public string CustomCss { get; set; }

    /// <summary>
    /// Only applies to CUSTOM and CUSTOMCOLLECTION displays
    /// This used to be the display list but now only includes values for
    /// a dropdown or for a list of checkboxes
    /// </summary>
    public string Values { get; set; }

    /// <summary>
    /// The current custom field is 1 of 9 displays, Dropdown, Dropdown (SelectPick),
    /// Textbox, Checkbox, Checkbox (list), Radio buttons, Radio buttons (list), Value List
    /// and Key/Value List and is controlled by this enum property
    /// </summary>
    [DefaultValue(CustomDisplayType.TextBox)]
    public CustomDisplayType Display { get; set; }

    /// <summary>
    /// Default value for the custom field.
    /// </summary>
    public string Default { get; set; }

    /// <summary>
    /// If True then the default value will overwrite the existing value at import
    /// </summary>
    public bool OverwriteExistingWithDefault { get; set; }

    public bool DisplayInline { get; set; }

    public int InlineColumns { get; set; }

    public bool AutoComplete { get; set; }

    public bool BrowserAutoComplete { get; set; }

    public bool FindValueOnFocus { get; set; }

    /// <summary>
    /// Null when absent from the JSON; readers must allow for that.
    /// </summary>
    public SelectionValue[] SelectionValues { get; set; }

    public string PrefixSymbol { get; set; }
    public string SuffixSymbol { get; set; }
}
