// Written for the build (not shipped): the identity of a routing server (110's ServerIdentification implements it).

namespace PriraTor.Server;

public interface IServerIdentification
{
    string Name { get; }
    string Description { get; }
    int InstanceNumber { get; }
}
