// Namespaces the connector's using lines name and that no part declares (nothing in this part uses a type
// from them): declared empty so that the shipped using lines stand.
namespace SimpleIO { }
namespace PriraTor.Connectors.Microsoft.OneDrive.UI.ViewModels { }
