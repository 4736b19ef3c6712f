// Written for the build: namespaces this part's files import and that no part declares; nothing is used from them.
// A namespace with no type is not written to the assembly, so each holds an internal marker.
namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Actions { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Ixlevan.SharedConfiguration.Clients { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Core.Authentications { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Service.ObjectModel { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Sdk.Service.Actions.Search.Filters { internal static class NamespaceMarker { } }
