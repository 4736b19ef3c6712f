// Written for the build: the response envelope that ApiResultBuilder and TypedApiResults return
// (Result and Errors), in the namespace those files import.
namespace PriraTor.AuthorityServer.Contracts.Response;

/// <summary>
/// One error of a response: a code the client can branch on and a readable description.
/// </summary>
public class ErrorInfo
{
    public ErrorInfo()
    {
    }

    public ErrorInfo(string code, string description)
    {
        Code = code;
        Description = description;
    }

    public string? Code { get; set; }
    public string? Description { get; set; }
}

public class ApiResult
{
    public ApiResult()
    {
    }

    public ApiResult(params ErrorInfo[] errors)
    {
        Errors = errors;
    }

    public ErrorInfo[]? Errors { get; set; }
}

public class ApiResult<TResult> : ApiResult
{
    public TResult? Result { get; set; }
}
