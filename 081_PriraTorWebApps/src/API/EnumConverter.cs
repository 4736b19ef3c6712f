using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.WebApps.API;

[GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
public enum CustomDisplayType
{
    [EnumMember(Value = @"text")]
    TextBox = 0,
    [EnumMember(Value = @"dropdown")]
    DropDown = 1,
    [EnumMember(Value = @"radio")]
    RadioButtons = 2,
    [EnumMember(Value = @"check")]
    CheckBoxes = 3,
    [EnumMember(Value = @"multi")]
    MultiSelect = 4,
    [EnumMember(Value = @"textArea")]
    TextArea = 5,
    [EnumMember(Value = @"date")]
    Date = 6,

}

[GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
public enum DirectoryOutputFormat
{
    [EnumMember(Value = @"bundle")]
    Bundle = 0,
    [EnumMember(Value = @"all")]
    All = 1,
    [EnumMember(Value = @"selected")]
    Selected = 2,
    [EnumMember(Value = @"subject")]
    Subject = 3,
    [EnumMember(Value = @"metadata")]
    Metadata = 4,

}
