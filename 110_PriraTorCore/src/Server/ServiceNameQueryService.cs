using static PriraTor.Core.Common.ApplicationInstance;
using PriraTor.Core.Server;

namespace PriraTor.Core.Server;

/// <summary>
/// Picks the service names for the configured service type and the current application instance, so
/// several installed instances get distinct names.
/// </summary>
public class ServiceNameQueryService : IServiceNameQueryService
{
    private readonly AppServiceType _serviceType;

    public ServiceNameQueryService(AppServiceType service_type)
    {
        _serviceType = service_type;
    }

    public string BaseServiceName()
    {
        switch (_serviceType)
        {
            case AppServiceType.Routing:
                return "PriraTor Server";

            case AppServiceType.Integration:
                return "PriraTor Integration Server";
        }

        // Any service type other than the two above falls back to the routing server name.
        return "PriraTor Server";
    }

    public string ServiceName()
    {
        var baseName = BaseServiceName();

        var instance_number = ApplicationInfo.InstanceNumber;

        // Instance 1 (or anything lower) keeps the bare name; instance 3 of a routing server
        // becomes "PriraTor Server 3".
        return instance_number <= 1
            ? baseName
            : $"{baseName} {instance_number}";
    }

    public string LegacyServiceName()
    {
        const string base_name = "PriraTor_Routing";

        var instance_number = ApplicationInfo.InstanceNumber;

        // Unlike ServiceName, no space separates the number: instance 2 gives "PriraTor_Routing2".
        return instance_number <= 1
            ? base_name
            : $"{base_name}{instance_number}";
    }
}
