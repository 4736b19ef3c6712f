using System.Net.Http;
namespace PriraTor.IntegrationServices.Client
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.10.65.0 (Newtonsoft.Json v9.0.0.0)")]
    public enum Anonymous
    {
        [System.Runtime.Serialization.EnumMember(Value = "EQUALS")]
        EQUALS = 0,

        [System.Runtime.Serialization.EnumMember(Value = "CONTAINS")]
        CONTAINS = 1,

        [System.Runtime.Serialization.EnumMember(Value = "STARTS-WITH")]
        STARTSWITH = 2,

        [System.Runtime.Serialization.EnumMember(Value = "ENDS-WITH")]
        ENDSWITH = 3,
    }
}
