// Namespaces the connector's using lines name whose classes are built elsewhere: the Shared/Core/Xml classes are built
// once in lib/PriraTor.Xml (namespace PriraTor.Xml, imported by the project). Declared empty so the shipped using
// lines stand.
namespace PriraTor.Connectors.Shared.Core.Xml { }
namespace PriraTor.Connectors.QuabeVex.ContentManager.Client.Shared { }
