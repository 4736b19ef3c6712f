// Written for the build: what the client actions need from their connector (client creation and the document schema).
namespace PriraTor.Connectors.VelviNix.Ecm.Client;

public interface IClientConnector : IEcmClientFactory, IDocumentSchemaLoader
{
}
