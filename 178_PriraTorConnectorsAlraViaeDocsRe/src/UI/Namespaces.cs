// A namespace the connector's view models import and use no type of (no part declares it); a namespace with no type is
// not written to the assembly, so it holds an internal marker.
namespace PriraTor.Integrations.UI.Mvvm { internal static class NamespaceMarker { } }
