// Namespaces that files of this part (and 102) name in using lines and that no part declares. A namespace with no
// type is not written to the assembly, so each holds an internal marker.
namespace PriraTor.Connectors.Shared { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.NetDocuments.ApiClients.Models.Responses { internal static class NamespaceMarker { } }
