/*
 * Checks that IntegrationThrowHelper.ThrowIfNotSuccess returns on success and maps each failure
 * status code to its own exception type.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.Abstractions;

namespace WebApps.Tests.Integrations;

public class IntegrationThrowHelperTests
{
    [Fact]
    public void A_successful_status_passes_and_each_failure_status_throws_its_own_exception()
    {
        // Success with no error list returns without throwing.
        IntegrationThrowHelper.ThrowIfNotSuccess(StatusCode.SUCCESS, null);

        var errors = new[] { "token expired" };
        var unauthorised = Assert.Throws<IntegrationUnauthorisedException>(() => IntegrationThrowHelper.ThrowIfNotSuccess(StatusCode.UNAUTHORISED, errors));
        // The exception keeps the very array it was given, not a copy.
        Assert.Same(errors, unauthorised.Errors);
        Assert.Throws<IntegrationForbiddenException>(() => IntegrationThrowHelper.ThrowIfNotSuccess(StatusCode.FORBIDDEN, errors));
        Assert.Throws<IntegrationNotFoundException>(() => IntegrationThrowHelper.ThrowIfNotSuccess(StatusCode.NOTFOUND, errors));
        Assert.Throws<IntegrationServiceUnavailableException>(() => IntegrationThrowHelper.ThrowIfNotSuccess(StatusCode.SERVICEUNAVAILABLE, errors));
        Assert.Throws<IntergationErrorException>(() => IntegrationThrowHelper.ThrowIfNotSuccess(StatusCode.ERROR, errors));
        // A null status is refused as an argument error rather than treated as any status.
        Assert.Throws<ArgumentNullException>(() => IntegrationThrowHelper.ThrowIfNotSuccess(null, errors));
    }
}
