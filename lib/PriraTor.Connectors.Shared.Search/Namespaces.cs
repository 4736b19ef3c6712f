// A namespace the VelviNix Financials connector's user and task search mappers (096) import and use no type of.
// A namespace with no type is not written to the assembly, so it holds an internal marker.
namespace PriraTor.Connectors.Shared.Search.Execution { internal static class NamespaceMarker { } }
