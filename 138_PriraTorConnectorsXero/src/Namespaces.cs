// Namespaces the desktop connector imports (Client/Connector.cs, Client/Session.cs) with no type of them used. A
// namespace with no type is not written to the assembly, so each holds an internal marker.
namespace PriraTor.Connectors.Xero.Common { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Xero.Shared { internal static class NamespaceMarker { } }
