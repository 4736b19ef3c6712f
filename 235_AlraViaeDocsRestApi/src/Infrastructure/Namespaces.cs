// A namespace the eDocs REST connector (178) imports and uses no type of; a namespace with no type is not written to
// the assembly, so it holds an internal marker.
namespace AlraVia.eDocs.RestApi.Infrastructure { internal static class NamespaceMarker { } }
