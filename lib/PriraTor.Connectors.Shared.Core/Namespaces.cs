// Namespaces a connector imports and uses no type of (Therefore, 141). A namespace with no type is not written to the
// assembly, so each holds an internal marker.
namespace PriraTor.Connectors.Shared.Core.CustomExceptions { internal static class NamespaceMarker { } }
