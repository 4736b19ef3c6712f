namespace PriraTor.ObjectiveEcmApi.API.Exceptions;

/// <summary>An error status from the server, with the server's message.</summary>
public class ObjectiveServerException : ApiException
{
    public ObjectiveServerException(System.Net.HttpStatusCode status_code, string message) : base(status_code, message)
    {
    }
}
