// Interface the code implements (ApplicationLicense) and calls (the connector licence query), in the namespace its
// users name; it holds the member they call.
using PriraTor.Licensing.Models;

namespace PriraTor.Integrations.Licensing;

public interface IApplicationLicenseProvider
{
    PriraTorLicense License { get; }
}
