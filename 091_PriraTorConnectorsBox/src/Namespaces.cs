// Namespaces the connector's using lines name and that no part declares (nothing in this part uses a type
// from them): declared empty so that the shipped using lines stand.
namespace PriraTor.Connectors.Box.Library.Extensions { }
namespace PriraTor.Connectors.Sdk.Client.Extensions { }
namespace PriraTor.Connectors.Sdk.Core.Logging { }
namespace PriraTor.Connectors.Sdk.Core.ActionResults { }
namespace PriraTor.Connectors.Box.Client.Extensions { }
