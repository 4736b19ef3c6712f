// Namespaces that files of this part import and use no type of; a namespace with no type is not written to the
// assembly, so each holds an internal marker.
namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Core.Http { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Core.Http.Soap { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Shared.Core.Requests.Templates.SubAction { internal static class NamespaceMarker { } }
// The desktop connector's namespace (its files stay out of the build, see the README), which the service upload imports.
namespace PriraTor.Connectors.AlraVia.ContentServer.Client { internal static class NamespaceMarker { } }
