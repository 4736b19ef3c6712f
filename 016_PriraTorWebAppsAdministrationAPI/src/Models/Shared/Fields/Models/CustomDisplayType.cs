/*
 * Display styles for a custom field. The StringEnumConverter on the type makes Newtonsoft.Json
 * write each member as its EnumMember name and read those names back; for example, CheckBoxes is
 * written as check.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

[JsonConverter(typeof(StringEnumConverter))]
public enum CustomDisplayType
{
    [EnumMember(Value = "text")]
    TextBox,
    [EnumMember(Value = "dropdown")]
    DropDown,
    [EnumMember(Value = "radio")]
    RadioButtons,
    [EnumMember(Value = "check")]
    CheckBoxes,
    [EnumMember(Value = "multi")]
    MultiSelect,
    [EnumMember(Value = "textArea")]
    TextArea,
    [EnumMember(Value = "date")]
    Date
}
