// Namespaces the routing-output connectors (140) import; the types they use live in the namespaces
// beside them (IRoutingOutputDocument in PriraTor.Connectors.Sdk.Client.Actions). A namespace with
// no type is not written to the assembly, so each holds an internal marker.
namespace PriraTor.Connectors.Sdk.Client.Actions.Routing { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Client.RoutingRules { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Client.File { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Client.UI { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Core.SettingsUI.Controls { internal static class NamespaceMarker { } }
