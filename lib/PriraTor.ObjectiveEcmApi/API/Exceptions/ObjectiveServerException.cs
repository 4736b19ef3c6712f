namespace PriraTor.ObjectiveEcmApi.API.Exceptions;

/// <summary>An error status from the server, with its message.</summary>
public class ObjectiveServerException : Exception
{
    public ObjectiveServerException(System.Net.HttpStatusCode status_code, string message) : base(message)
    {
        StatusCode = status_code;
    }

    public System.Net.HttpStatusCode StatusCode { get; }
}
