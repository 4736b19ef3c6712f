// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// Status of an ApiResponseListOfRequisitionerData (written for the build: the generated enum was not shipped; the wire names are
    /// those of ApiResponseStatus).
    /// </summary>
    public enum ApiResponseListOfRequisitionerDataStatus
    {
        [System.Runtime.Serialization.EnumMember(Value = "Success")]
        Success = 0,
        [System.Runtime.Serialization.EnumMember(Value = "Error")]
        Error = 1,
        // The name the purchases connector (247) tests for Success.
        Ok = Success,
    }
}
