// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.16.0.0 (NJsonSchema v10.7.1.0 (Newtonsoft.Json v12.0.0.0))")]
    public enum TaskAccessorDataType
    {
        [System.Runtime.Serialization.EnumMember(Value = "ActioningOfficer")]
        ActioningOfficer = 0,
        [System.Runtime.Serialization.EnumMember(Value = "ActioningOfficerByRole")]
        ActioningOfficerByRole = 1,
        [System.Runtime.Serialization.EnumMember(Value = "AlternateRequisitioner")]
        AlternateRequisitioner = 2,
        [System.Runtime.Serialization.EnumMember(Value = "Manager")]
        Manager = 3,
    }
}
