/*
 * Extension methods that decide whether a connector adapter offers a set of capabilities, counting
 * a capability only when the adapter reports support for it and its LicenseInfo grants the
 * matching license. CheckLicense maps a single filter value to one license flag. MatchesFilter
 * combines the adapter's Supports properties with CheckLicense: for None and SupportsAll it looks
 * across all ten capabilities, and for any other filter it checks each flag bit that is set. Both
 * methods only read the adapter, so they can be called in any order.
 */
using PriraTor.Integrations.Connectors.Client;

namespace PriraTor.Core.Integrations.Connectors;

internal static class ConnectorExtensions
{
    /// <summary>
    /// Checks whether the run mode has a valid license that the specified <see cref="ConnectorFilters"/>.
    /// </summary>
    public static bool CheckLicense(this IConnectorAdapter connector, ConnectorFilters connector_action)
    {
        // Only an exact single filter value hits a case. None, SupportsAll or a combination of
        // flags falls through to the final return true, so callers pass one flag at a time, as
        // MatchesFilter does.
        switch (connector_action)
        {
            // Importing a single document is gated by the output license, not the bulk import one.
            // Several filters share one flag; for example, SupportsRoutingImport also returns
            // LicensedForBulkImport.
            case ConnectorFilters.SupportsImportDocument:
                return connector.LicenseInfo.LicensedForOutput;
            case ConnectorFilters.SupportsImportDocuments:
                return connector.LicenseInfo.LicensedForBulkImport;
            case ConnectorFilters.SupportsKfiBrowsing:
                return connector.LicenseInfo.LicensedForKfi;
            case ConnectorFilters.SupportsOutputDocument:
                return connector.LicenseInfo.LicensedForOutput;
            case ConnectorFilters.SupportsRoutingImport:
                return connector.LicenseInfo.LicensedForBulkImport;
            case ConnectorFilters.SupportsRoutingOutput:
                return connector.LicenseInfo.LicensedForRouting;
            case ConnectorFilters.SupportsUploadDocument:
                return connector.LicenseInfo.LicensedForUpload;
            // Validation and table query are both gated by the Kfi license, the same as Kfi
            // browsing.
            case ConnectorFilters.SupportsValidateValues:
                return connector.LicenseInfo.LicensedForKfi;
            case ConnectorFilters.SupportsTableQuery:
                return connector.LicenseInfo.LicensedForKfi;
            case ConnectorFilters.SupportsDataSourceLookup:
                return connector.LicenseInfo.LicensedForDataSourceLookup;
        }

        // no license checks required
        return true;
    }

    /// <summary>
    /// Checks whether the specified <see cref="IConnectorAdapter"/> matches the
    /// filter criteria specified in the <see cref="ConnectorFilters"/>.
    /// </summary>
    public static bool MatchesFilter(this IConnectorAdapter connector, ConnectorFilters filter)
    {
        // None and SupportsAll are treated as whole-connector questions rather than as bit masks,
        // so they are handled before the per-flag tests in the else branch.
        if (filter == ConnectorFilters.None || filter == ConnectorFilters.SupportsAll)
        {
            // True when at least one of the ten capabilities is both supported and licensed, and
            // the || chain stops at the first such capability. Validation support is read from
            // SupportsValidation but its license is checked under SupportsValidateValues.
            var connector_actions = (connector.SupportsImportDocument && CheckLicense(connector, ConnectorFilters.SupportsImportDocument)) ||
                                    (connector.SupportsImportDocuments && CheckLicense(connector, ConnectorFilters.SupportsImportDocuments)) ||
                                    (connector.SupportsOutputDocument && CheckLicense(connector, ConnectorFilters.SupportsOutputDocument)) ||
                                    (connector.SupportsKfiBrowsing && CheckLicense(connector, ConnectorFilters.SupportsKfiBrowsing)) ||
                                    (connector.SupportsValidation && CheckLicense(connector, ConnectorFilters.SupportsValidateValues)) ||
                                    (connector.SupportsUploadDocument && CheckLicense(connector, ConnectorFilters.SupportsUploadDocument)) ||
                                    (connector.SupportsRoutingImport && CheckLicense(connector, ConnectorFilters.SupportsRoutingImport)) ||
                                    (connector.SupportsRoutingOutput && CheckLicense(connector, ConnectorFilters.SupportsRoutingOutput)) ||
                                    (connector.SupportsTableQuery && CheckLicense(connector, ConnectorFilters.SupportsTableQuery)) ||
                                    (connector.SupportsDataSourceLookup && CheckLicense(connector, ConnectorFilters.SupportsDataSourceLookup));

            // None selects connectors with no usable capability. For example, a connector whose
            // only support is an unlicensed upload has connector_actions false, so it matches.
            if (filter == ConnectorFilters.None)
                return !connector_actions;

            // SupportsAll matches as soon as any one capability is usable, not only when all of
            // them are.
            if (filter == ConnectorFilters.SupportsAll)
                return connector_actions;
        }
        else
        {
            // Each flag set in the filter must be both supported and licensed, and the first
            // failing flag returns false. For example, SupportsKfiBrowsing |
            // SupportsUploadDocument on a connector licensed for Kfi but not for upload passes the
            // Kfi test and fails at the upload test. Bits outside these ten are not tested.
            if ((filter & ConnectorFilters.SupportsImportDocument) == ConnectorFilters.SupportsImportDocument)
            {
                if (!connector.SupportsImportDocument || !CheckLicense(connector, ConnectorFilters.SupportsImportDocument))
                    return false;
            }

            if ((filter & ConnectorFilters.SupportsImportDocuments) == ConnectorFilters.SupportsImportDocuments)
            {
                if (!connector.SupportsImportDocuments || !CheckLicense(connector, ConnectorFilters.SupportsImportDocuments))
                    return false;
            }

            if ((filter & ConnectorFilters.SupportsOutputDocument) == ConnectorFilters.SupportsOutputDocument)
            {
                if (!connector.SupportsOutputDocument || !CheckLicense(connector, ConnectorFilters.SupportsOutputDocument))
                    return false;
            }

            if ((filter & ConnectorFilters.SupportsKfiBrowsing) == ConnectorFilters.SupportsKfiBrowsing)
            {
                if (!connector.SupportsKfiBrowsing || !CheckLicense(connector, ConnectorFilters.SupportsKfiBrowsing))
                    return false;
            }

            if ((filter & ConnectorFilters.SupportsValidateValues) == ConnectorFilters.SupportsValidateValues)
            {
                if (!connector.SupportsValidation || !CheckLicense(connector, ConnectorFilters.SupportsValidateValues))
                    return false;
            }

            if ((filter & ConnectorFilters.SupportsUploadDocument) == ConnectorFilters.SupportsUploadDocument)
            {
                if (!connector.SupportsUploadDocument || !CheckLicense(connector, ConnectorFilters.SupportsUploadDocument))
                    return false;
            }

            if ((filter & ConnectorFilters.SupportsRoutingImport) == ConnectorFilters.SupportsRoutingImport)
            {
                if (!connector.SupportsRoutingImport || !CheckLicense(connector, ConnectorFilters.SupportsRoutingImport))
                    return false;
            }

            if ((filter & ConnectorFilters.SupportsRoutingOutput) == ConnectorFilters.SupportsRoutingOutput)
            {
                if (!connector.SupportsRoutingOutput || !CheckLicense(connector, ConnectorFilters.SupportsRoutingOutput))
                    return false;
            }

            if ((filter & ConnectorFilters.SupportsTableQuery) == ConnectorFilters.SupportsTableQuery)
            {
                if (!connector.SupportsTableQuery || !CheckLicense(connector, ConnectorFilters.SupportsTableQuery))
                    return false;
            }

            if ((filter & ConnectorFilters.SupportsDataSourceLookup) == ConnectorFilters.SupportsDataSourceLookup)
            {
                if (!connector.SupportsDataSourceLookup || !CheckLicense(connector, ConnectorFilters.SupportsDataSourceLookup))
                    return false;
            }
        }

        // Only the else branch reaches here, because the first branch returns for both values it
        // accepts. A filter whose bits include none of the ten capabilities also ends here and
        // matches.
        return true;
    }
}
