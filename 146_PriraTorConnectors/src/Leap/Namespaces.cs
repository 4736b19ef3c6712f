// Namespaces of the connector's own that its files import and that hold none of the types they use (the
// connector's resources, states and service-side authentication types were not shipped and nothing names one).
// A namespace with no type is not written to the assembly, so each holds an internal marker.
namespace PriraTor.Connectors.Leap.Client.Properties { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Leap.States { internal static class NamespaceMarker { } }
namespace PriraTor.Connectors.Leap.Service.Authentication { internal static class NamespaceMarker { } }
