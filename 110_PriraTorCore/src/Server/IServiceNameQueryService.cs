/*
 * Supplies three service name strings: the service name, a base name and a legacy name.
 */
namespace PriraTor.Core.Server;

public interface IServiceNameQueryService
{
    string ServiceName();
    string BaseServiceName();
    string LegacyServiceName();
}
