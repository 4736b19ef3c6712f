// The connector's own extension namespace, which its routing actions name.
namespace PriraTor.Connectors.Google.Drive.Extensions { internal static class NamespaceMarker { } }
