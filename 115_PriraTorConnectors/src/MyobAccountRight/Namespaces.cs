// A namespace AccountSearch_Form imports; no type of it is used. A namespace with no type is not written to the
// assembly, so it holds an internal marker.
namespace PriraTor.Connectors.MyobAccountRight.Requests { internal static class NamespaceMarker { } }
