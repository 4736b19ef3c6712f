using PriraTor.WebApps.Administration.Fields;
using System.Collections.Generic;
using System.ComponentModel;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class DateField : Field
{
    public new const string TypeId = "datetime";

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
    /// Whether to auto close the date picker or not after selecting the date
    /// Defaults to true
    /// </summary>
    [DefaultValue(true)]
    public bool AutoClose { get; set; }

    /// <summary>
    /// <para>Defaults to false</para>
    /// <para>Controls whether the there is a Today button in the date picker</para>
    /// <para>If On and configured as only exact and no format then it will be a Today button</para>
    /// </summary>
    public bool DefaultToday { get; set; }

    /// <summary>
    /// <para>Defaults to False</para>
    /// <para>If Off then the field will use the format below</para>
    /// <para>If On then the field will use the Advanced Format page</para>
    /// </summary>
    public bool UseAdvancedFormat { get; set; }

    /// <summary>
    /// <para>The format of the date picker</para>
    /// <para>This can contain HTML elements eg. &lt;button&gt;</para>
    /// </summary>
    public string Format { get; set; } = "dd/mm/yyyy";

    /// <summary>
    /// <para>Only one can be On at a time</para>
    /// <para>on = The current date/time</para>
    /// <para>off = The default date/time if a default exists</para>
    /// </summary>
    public string Default { get; set; }

    public DateFieldDefaultType DefaultType { get; set; }

    /// <summary>
    /// <para>If the value of the field is empty when the field gets focus then 
    /// retrieve a value from the configured source if there is one</para> 
    /// </summary>
    public bool FindValueOnFocus { get; set; }

    /// <summary>
    /// Starts empty so modifications can be added without a null check.
    /// </summary>
    public List<DateFieldDefaultModification> DateDefaultModifications { get; set; } = new List<DateFieldDefaultModification>();
}

/// <summary>
/// One adjustment to the default date, such as an offset of DefaultOffset units of DefaultType.
/// </summary>
public class DateFieldDefaultModification{
    public string DefaultType { get; set; }
    public int DefaultOffset { get; set; }
}
