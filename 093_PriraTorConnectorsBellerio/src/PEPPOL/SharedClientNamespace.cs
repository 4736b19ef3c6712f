// ConnectionTypes.cs names this namespace in a using line; none of its classes was shipped and none is used.
namespace PriraTor.Connectors.Bellerio.Shared.Client
{
}
