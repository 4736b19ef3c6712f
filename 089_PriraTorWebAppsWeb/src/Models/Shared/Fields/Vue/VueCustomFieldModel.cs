/*
 * Maps a custom field definition onto a serializable client model. It copies display and behaviour
 * flags, builds the list of selectable options and turns the field type into a control type
 * string. Options come from the field's configured selection values or, when there are none, from
 * splitting its raw value on semicolons. The date formatting pattern comes from the culture of the
 * thread that constructs the model.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
internal class VueCustomFieldModel : VueFieldModel
{
    public VueCustomFieldModel(CustomField field) : base(field)
    {
        DefaultValue = field.DefaultValue;
        OverwriteExistingWithDefault = field.OverwriteExistingWithDefault;
        FindValueOnFocus = field.FindValueOnFocus;

        DisplayInline = field.DisplayInline;
        InlineColumns = field.InlineColumns;

        // The raw value is kept only when there are no configured selection values; otherwise it
        // is set to null.
        Values = field.SelectionValues?.Any() == true ? null : field.FieldValue;
        // A configured option with a null Value falls back to its Name. Otherwise the raw value is
        // split, so "Red;Blue" gives two options whose name and value are equal. A null raw value
        // leaves SelectionValues null, and an empty string gives one option with an empty name.
        SelectionValues = field.SelectionValues?.Any() == true ? field.SelectionValues.Select(value => new SelectionValue
            {
                Name = value.Name,
                Value = value.Value ?? value.Name
            }).ToArray() :
            Values
                ?.Split(';')
                .Select(s => new SelectionValue
                {
                    Name = s,
                    Value = s
                }).ToArray();

        AutoComplete = field.AutoComplete;
        BrowserAutoComplete = field.BrowserAutoComplete;

        Hidden = field.Hidden;

        SuffixSymbol = field.SuffixSymbol;
        PrefixSymbol = field.PrefixSymbol;

        // Any field type not listed here leaves ControlType null.
        switch (field.FieldType)
        {
            case FieldTypes.TextBox:
                ControlType = "textbox";
                break;
            case FieldTypes.DropDown:
                ControlType = "dropdown";
                break;
            case FieldTypes.RadioButtons:
                ControlType = "radiobuttons";
                break;
            case FieldTypes.CheckBoxes:
                ControlType = "checkboxes";
                break;
            case FieldTypes.MultiSelect:
                ControlType = "multiselect";
                break;
            case FieldTypes.TextArea:
                ControlType = "textarea";
                break;
            case FieldTypes.Date:
                ControlType = "date";
                break;
        }
    }

    [DataMember(Name = "selectionValues")] public SelectionValue[] SelectionValues { get; set; }

    [DataMember(Name = "existingValue")] public string ExistingValue { get; set; }

    [DataMember(Name = "values")] public string Values { get; set; }

    [DataMember(Name = "defaultValue")] public string DefaultValue { get; set; }

    [DataMember(Name = "overwriteExistingWithDefault")]
    public bool OverwriteExistingWithDefault { get; set; }

    [DataMember(Name = "findValueOnFocus")]
    public bool FindValueOnFocus { get; set; }

    [DataMember(Name = "displayInline")]
    public bool DisplayInline { get; set; }

    [DataMember(Name = "inlineColumns")]
    public int InlineColumns { get; set; }

    [DataMember(Name = "type")] public override string Type { get; } = "custom";

    [DataMember(Name = "controlType")] public string ControlType { get; set; }

    [DataMember(Name = "autoComplete")] public bool AutoComplete { get; set; }

    [DataMember(Name = "browserAutoComplete")]
    public bool BrowserAutoComplete { get; set; }

    /// <summary>
    /// Lower-cased short date pattern of the constructing thread's culture, so "M/d/yyyy" becomes
    /// "m/d/yyyy".
    /// </summary>
    [DataMember(Name = "dateFormatting")]
    public string DateFormatting { get; set; } = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern.ToLower();

    [DataMember(Name = "prefixSymbol")]
    public string PrefixSymbol { get; set; }

    [DataMember(Name = "suffixSymbol")]
    public string SuffixSymbol { get; set; }
}
