/*
 * Builds a connector's ConnectorLicenseInfo from the application license and the connector's
 * assembly path. It computes one flag per capability through IntegrationLicenseUtil, then derives
 * a routing flag and an overall IsLicensed from them.
 */
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Licensing;

namespace PriraTor.Core.Integrations.Connectors;

/// <summary>
/// Provides access to connector licensing information.
/// </summary>
internal sealed class ConnectorLicenseQuery : IConnectorLicenseQuery
{
    private readonly IApplicationLicenseProvider _licenseProvider;

    public ConnectorLicenseQuery(IApplicationLicenseProvider license_provider)
    {
        _licenseProvider = license_provider;
    }

    public ConnectorLicenseInfo Query(PriraTor.Integrations.Models.IntegrationAssemblyInfo assembly_info, ClientConnectorInfo connector_info)
    {
        var bulkImportIsLicensed   = IntegrationLicenseUtil.IsLicensedForBulkImport(_licenseProvider.License, assembly_info.FilePath);
        // Lookup licensing depends only on the connector info, not on the application license or
        // the assembly path.
        var lookupIsLicensed       = IntegrationLicenseUtil.IsLicensedForDataSourceLookup(connector_info);
        var kfiIsLicensed          = IntegrationLicenseUtil.IsLicensedToRunKfi(_licenseProvider.License, assembly_info.FilePath);
        var outputIsLicensed       = IntegrationLicenseUtil.IsLicensedToRunOutput(_licenseProvider.License, assembly_info.FilePath);
        var uploadIsLicensed       = IntegrationLicenseUtil.IsLicensedToRunUpload(_licenseProvider.License, assembly_info.FilePath);
        // Routing needs the main license's Routing flag plus at least one of output, Kfi or
        // upload; bulk import or lookup alone do not enable it.
        var routingIsLicensed      =
            ((outputIsLicensed || kfiIsLicensed || uploadIsLicensed) && _licenseProvider.License.Main.Routing);
        // True if any single capability is licensed. For example, bulk import alone gives
        // IsLicensed true while routing stays false.
        var connectorIsLicensed      =
            bulkImportIsLicensed
            || outputIsLicensed
            || kfiIsLicensed
            || uploadIsLicensed
            || routingIsLicensed
            || lookupIsLicensed;

        return new ConnectorLicenseInfo
        {
            IsLicensed = connectorIsLicensed,
            LicensedForBulkImport = bulkImportIsLicensed,
            LicensedForDataSourceLookup = lookupIsLicensed,
            LicensedForKfi = kfiIsLicensed,
            LicensedForOutput = outputIsLicensed,
            LicensedForRouting = routingIsLicensed,
            LicensedForUpload = uploadIsLicensed,
        };
    }
}
