/*
 * Display styles for a lookup field. Because StringEnumConverter is on the type, Newtonsoft.Json
 * writes and reads the EnumMember names. TextArea therefore travels as textarea in lower case,
 * unlike the textArea name in CustomDisplayType.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

[JsonConverter(typeof(StringEnumConverter))]
public enum LookupFieldDisplayType
{
    [EnumMember(Value = "text")]
    TextBox,
    [EnumMember(Value = "textarea")]
    TextArea,
    [EnumMember(Value = "dropdown")]
    DropDown,
    [EnumMember(Value = "radio")]
    RadioButtons,
    [EnumMember(Value = "check")]
    CheckBoxes,
    [EnumMember(Value = "multi")]
    MultiSelect,
    /// <summary>
    /// The queryable variants are members separate from DropDown and MultiSelect, serialized as
    /// queryableDropdown and queryableMulti.
    /// </summary>
    [EnumMember(Value = "queryableDropdown")]
    QueryableDropdown,
    [EnumMember(Value = "queryableMulti")]
    QueryableMulti,
    [EnumMember(Value = "singleTextbox")]
    SingleTextbox,
    [EnumMember(Value = "singleNumeric")]
    SingleNumeric
}
