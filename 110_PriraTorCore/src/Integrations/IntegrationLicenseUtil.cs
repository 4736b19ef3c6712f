// Licence checks for integration assemblies (namespace PriraTor.Integrations.Licensing, which the shipped files use and
// do not hold); written from its callers (the connector licence query and the plug-ins manager) and the licence model
// (123): a feature runs only when the licence's main option for it is on and the module licence that matches the
// assembly is enabled. An assembly that the application's maker did not build (the version-info check of the
// web app's copy, 038 IntegrationLicenseUtil) counts under the third-party module. Without a licence nothing is licensed.
using System.Diagnostics;
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Licensing;
using PriraTor.Licensing.Models;

namespace PriraTor.Integrations.Licensing;

public static class IntegrationLicenseUtil
{
    private static readonly string[] _companyNames = ["Contoso Corporation", "Contoso Holdings Corporation"];

    public static bool IsLicensedToRunOutput(PriraTorLicense license, string assembly_path) =>
        license.Main.Edrms && IsModuleEnabled(license.Edrms.Licenses, assembly_path, EdrmsModuleLicenses.ThirdPartyPlugins);

    public static bool IsLicensedToRunKfi(PriraTorLicense license, string assembly_path) =>
        license.Main.Kfi && IsModuleEnabled(license.Edrms.Licenses, assembly_path, EdrmsModuleLicenses.ThirdPartyPlugins);

    public static bool IsLicensedToRunUpload(PriraTorLicense license, string assembly_path) =>
        license.Main.Upload && IsModuleEnabled(license.Upload.Licenses, assembly_path, UploadModuleLicenses.ThirdPartyPlugins);

    public static bool IsLicensedForBulkImport(PriraTorLicense license, string assembly_path) =>
        license.Main.BulkImport && IsModuleEnabled(license.BulkImport.Licenses, assembly_path, BulkImportModuleLicenses.ThirdPartyConnectors);

    /// <summary>
    /// Data source lookup needs no licence: any connector that offers it may run it.
    /// </summary>
    public static bool IsLicensedForDataSourceLookup(ClientConnectorInfo connector_info) =>
        connector_info.Actions.Any(a => a.ActionType == ClientActionTypes.DataSourceLookup);

    public static bool IsDevelopedByMaker(string assembly_path)
    {
        if (!File.Exists(assembly_path))
        {
            return false;
        }

        var version_info = FileVersionInfo.GetVersionInfo(assembly_path);
        var valid_company = _companyNames.Contains(version_info.CompanyName, StringComparer.InvariantCultureIgnoreCase);
        var valid_product = string.Equals(version_info.ProductName, "PriraTor", StringComparison.InvariantCultureIgnoreCase);
        var valid_copyright = _companyNames.Any(name => version_info.LegalCopyright?.Contains(name, StringComparison.InvariantCultureIgnoreCase) ?? false);
        return valid_company && valid_product && valid_copyright;
    }

    /// <summary>
    /// The maker's assemblies are matched to the module whose name their file name holds
    /// (e.g. "...Box.dll" to Box); any other assembly to the third-party module.
    /// </summary>
    private static bool IsModuleEnabled<TKey>(IReadOnlyDictionary<TKey, ModuleLicense<TKey>> licenses, string assembly_path, TKey third_party)
        where TKey : struct, Enum
    {
        if (!IsDevelopedByMaker(assembly_path))
        {
            return licenses.TryGetValue(third_party, out var third_party_license) && third_party_license.Enabled;
        }

        var file_name = Path.GetFileNameWithoutExtension(assembly_path);
        return licenses.Values.Any(l => !l.Key.Equals(third_party)
                                        && file_name.Contains(l.Key.ToString(), StringComparison.InvariantCultureIgnoreCase)
                                        && l.Enabled);
    }
}
