// Namespaces the connector's using lines name and that no part declares (nothing in this part uses a type
// from them): declared empty so that the shipped using lines stand.
namespace PriraTor.Connectors.Sdk.Client.Providers.Folder { }
namespace PriraTor.Connectors.Sdk.Service.DynamicQuery { }
