// Namespaces that the files name in using lines and that no part declares (they hold nothing the files use).
namespace PriraTor.Connectors.Sdk.Service.Service { internal static class NamespaceMarker { } }
