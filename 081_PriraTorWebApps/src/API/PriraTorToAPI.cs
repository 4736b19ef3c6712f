using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace PriraTor.WebApps.API
{
    /// <summary>The page type identifiers</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum PageType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"bcg")]
        BCG = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"fua")]
        FUA = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"ria")]
        RIA = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"cbg")]
        CBG = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"mtf")]
        MTF = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"dfa")]
        DFA = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"qla")]
        QLA = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"dpd")]
        DPD = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"dca")]
        DCA = 8,
    }

    /// <summary>The property types available in KTA</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum PropertyTypes
    {
        [System.Runtime.Serialization.EnumMember(Value = @"BOOLEAN")]
        BOOLEAN = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"DATE")]
        DATE = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"DATETIME")]
        DATETIME = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"NUMBER")]
        NUMBER = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"TEXT")]
        TEXT = 4,
    }

    /// <summary>Status Codes</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum StatusCode
    {
        [System.Runtime.Serialization.EnumMember(Value = @"SUCCESS")]
        SUCCESS = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"UNAUTHORISED")]
        UNAUTHORISED = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"FORBIDDEN")]
        FORBIDDEN = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"NOT-FOUND")]
        NOTFOUND = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"SERVICE-UNAVAILABLE")]
        SERVICEUNAVAILABLE = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"ERROR")]
        ERROR = 5,
    }

    /// <summary>Options for the validation on a textbox in Kofax TotalAgility</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum TextBoxValidations
    {
        [System.Runtime.Serialization.EnumMember(Value = @"NONE")]
        NONE = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"INTEGER")]
        INTEGER = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"POSITIVE-INTEGER")]
        POSITIVEINTEGER = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"DECIMAL")]
        DECIMAL = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"POSITIVE-DECIMAL")]
        POSITIVEDECIMAL = 4,
    }

    /// <summary>The type of statistics</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum UsageStatisticType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"last24Hours")]
        Last24Hours = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"lastWeek")]
        LastWeek = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"lastMonth")]
        LastMonth = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"last3Months")]
        Last3Months = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"lastYear")]
        LastYear = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"today")]
        Today = 5,

        [System.Runtime.Serialization.EnumMember(Value = @"thisWeek")]
        ThisWeek = 6,

        [System.Runtime.Serialization.EnumMember(Value = @"thisMonth")]
        ThisMonth = 7,

        [System.Runtime.Serialization.EnumMember(Value = @"thisYear")]
        ThisYear = 8,
    }
}
