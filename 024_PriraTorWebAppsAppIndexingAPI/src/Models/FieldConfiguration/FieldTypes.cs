using AdministrationFieldTypes = PriraTor.WebApps.Administration.Fields.FieldTypes;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration;

/// <summary>
/// The custom field types under the names that the field configurations here give them, each the
/// administration field type of the same kind. Kept here rather than as second names in the
/// administration enum, where they would change how its values are written by name (JSON).
/// </summary>
public static class FieldTypes
{
    public const AdministrationFieldTypes TextBox = AdministrationFieldTypes.TextBox;
    public const AdministrationFieldTypes DropDown = AdministrationFieldTypes.DropDown;
    public const AdministrationFieldTypes DropDownList = AdministrationFieldTypes.DropDown;
    public const AdministrationFieldTypes Radio = AdministrationFieldTypes.RadioButtons;
    public const AdministrationFieldTypes CheckBox = AdministrationFieldTypes.CheckBoxes;
    public const AdministrationFieldTypes CheckboxList = AdministrationFieldTypes.CheckBoxes;
    public const AdministrationFieldTypes MultiSelect = AdministrationFieldTypes.MultiSelect;
    public const AdministrationFieldTypes MultiSelectList = AdministrationFieldTypes.MultiSelect;
    public const AdministrationFieldTypes TextArea = AdministrationFieldTypes.TextArea;
    public const AdministrationFieldTypes Date = AdministrationFieldTypes.Date;
    public const AdministrationFieldTypes DateTime = AdministrationFieldTypes.DateTime;
}
