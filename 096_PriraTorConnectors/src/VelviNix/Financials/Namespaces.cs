// Namespaces of this connector that its searches import and use no type of. A namespace with no type is not written
// to the assembly, so each holds an internal marker.
namespace PriraTor.Connectors.VelviNix.Financials.Utilities { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.VelviNix.Financials.Core { internal static class NamespaceMarker { } }
