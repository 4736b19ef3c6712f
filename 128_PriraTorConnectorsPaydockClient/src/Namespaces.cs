// A namespace a using line of this part names and that holds nothing the part uses.
namespace PriraTor.Connectors.Sdk.Client.Tools
{
}
