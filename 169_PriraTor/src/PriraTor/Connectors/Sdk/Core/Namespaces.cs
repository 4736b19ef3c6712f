// Namespaces the Leap connector (146) imports beside PriraTor.Connectors.Sdk.Core; the types it uses live in the
// namespaces beside them (ISettings in the client and service SDKs, ValueAsInt32 in PriraTor.Connectors.Sdk.Extensions).
// A namespace with no type is not written to the assembly, so each holds an internal marker.
namespace PriraTor.Connectors.Sdk.Core.Settings { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Core.ComponentModels { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Core.Extensions { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Core.Actions { internal static class NamespaceMarker { } }
