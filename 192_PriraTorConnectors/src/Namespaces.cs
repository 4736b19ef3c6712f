// Namespaces the connector's using lines name and that no part declares (their types were not shipped, and
// nothing in this part uses one): declared empty so that the shipped using lines stand.
namespace PriraTor.Connectors.XmlDotNetCore { }
namespace PriraTor.Connectors.Sdk.Connector { }
namespace PriraTor.Connectors.Sdk.Client.Extensions { }
namespace PriraTor.Connectors.Sdk.Core.Utilities { }
