namespace Ixlevan.AuthorityAltitude.WebApi;

/// <summary>
/// Status of an ApiResponse (written for the build: the generated enum was not shipped; wire names as 243's).
/// </summary>
public enum ApiResponseStatus
{
    [System.Runtime.Serialization.EnumMember(Value = "Success")]
    Success = 0,
    [System.Runtime.Serialization.EnumMember(Value = "Error")]
    Error = 1,
}
