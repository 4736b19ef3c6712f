/*
 * Configures a time field: its field type and value, the 24-hour clock option and whether seconds
 * are shown.
 */
namespace PriraTor.WebApps.Administration.Fields;

public class TimeField : Field
{
    public FieldTypes FieldType { get; set; }
    public string FieldValue { get; set; }
    public bool Is24HourFormat { get; set; }
    public bool ShowSeconds { get; set; }
}
