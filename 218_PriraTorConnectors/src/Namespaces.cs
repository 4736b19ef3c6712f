// A namespace the connector's using line names whose classes are built elsewhere: the Shared/Core/Xml classes are
// built once in lib/PriraTor.Xml (namespace PriraTor.Xml). Declared empty so that the shipped using line stands.
namespace PriraTor.Connectors.Shared.Core.Xml { }
