namespace PriraTor.WebApps.API
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.1.11.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum OutputSelectionOutputFormat
    {

        [System.Runtime.Serialization.EnumMember(Value = "bundle")]
        Bundle = 0,

        [System.Runtime.Serialization.EnumMember(Value = "all")]
        All = 1,

        [System.Runtime.Serialization.EnumMember(Value = "selected")]
        Selected = 2,

        [System.Runtime.Serialization.EnumMember(Value = "subject")]
        Subject = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.1.11.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum SearchConstraintOperator
    {

        [System.Runtime.Serialization.EnumMember(Value = "eQUALS")]
        EQUALS = 0,

        [System.Runtime.Serialization.EnumMember(Value = "cONTAINS")]
        CONTAINS = 1,

        [System.Runtime.Serialization.EnumMember(Value = "sTARTS-WITH")]
        STARTSWITH = 2,

        [System.Runtime.Serialization.EnumMember(Value = "eNDS-WITH")]
        ENDSWITH = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.1.11.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum LookupFieldDisplay
    {

        [System.Runtime.Serialization.EnumMember(Value = "text")]
        Text = 0,

        [System.Runtime.Serialization.EnumMember(Value = "dropdown")]
        Dropdown = 1,

        [System.Runtime.Serialization.EnumMember(Value = "radio")]
        Radio = 2,

        [System.Runtime.Serialization.EnumMember(Value = "check")]
        Check = 3,

        [System.Runtime.Serialization.EnumMember(Value = "multi")]
        Multi = 4,

    }
}
