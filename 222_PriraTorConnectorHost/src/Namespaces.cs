// Namespaces the host's using lines name and that no part declares (nothing in this part uses a type from
// them): declared empty so that the shipped using lines stand.
namespace PriraTor.ConnectorHost.Client.Actions { }
namespace PriraTor.ConnectorHost.Callbacks { }
