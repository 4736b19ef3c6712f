// Interface the code implements (this folder's ServerIdentification) and hands to integrations, in the namespace its
// users name; it holds the members the implementor offers.
namespace PriraTor.IntegrationServices;

public interface IServerIdentification
{
    string Name { get; }
    string Description { get; }
    int InstanceNumber { get; }
}
