// Written for the build: CreateConnection's (status, message) under the names the service actions read it by.
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.VelviNix.Ecm.Service;

internal static class ConnectionStatusForms
{
    extension((StatusCodes status, string message) result)
    {
        public StatusCodes Code => result.status;

        public StatusCodes StatusCode => result.status;

        public string Message => result.message;

        public string ErrorMessage => result.message;
    }
}

/// <summary>The client calls in the form the service upload action makes them.</summary>
internal static class ServiceClientCallForms
{
    /// <summary>The field definitions without a settings file: those the server gives.</summary>
    public static Library.EcmClientResult<IList<Library.Models.DocumentFieldDefinition>> GetDocumentFieldDefinitions(this Library.IEcmClient client)
        => client.GetDocumentFieldDefinitions(null);
}
