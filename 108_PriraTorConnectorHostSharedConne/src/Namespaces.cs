// A namespace the contracts' using line names and that no part declares (nothing in this part uses a type
// from it): declared empty so that the shipped using line stands.
namespace PriraTor.ConnectorHost.Shared.Security { }
