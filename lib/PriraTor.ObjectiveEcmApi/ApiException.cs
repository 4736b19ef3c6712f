namespace PriraTor.ObjectiveEcmApi;

/// <summary>A request the server answered with an error status.</summary>
public class ApiException : Exception
{
    public ApiException(System.Net.HttpStatusCode status_code, string message) : base(message)
    {
        StatusCode = status_code;
    }

    public System.Net.HttpStatusCode StatusCode { get; }
}
