// A namespace the archiver's using lines name and that no part declares (nothing in this part uses a type
// from it): declared empty so that the shipped using line stands.
namespace PriraTor.Connectors.Archiver.Library.Utility { }
