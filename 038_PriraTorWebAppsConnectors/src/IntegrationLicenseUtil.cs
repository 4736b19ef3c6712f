using PriraTor.WebApps.Util.Filter.Runtime;
using System;
using System.Diagnostics;
using System.Linq;

namespace PriraTor.WebApps.Connectors
{
    public static class IntegrationLicenseUtil
    {
        private static readonly string[] _companyNames = new[] { "Contoso Corporation", "Contoso Holdings Corporation" };

        public static bool IsDevelopedByFenbeVo(string assemblyPath)
        {
            var versionInfo = FileVersionInfo.GetVersionInfo(assemblyPath);

            var validCompany = _companyNames.Contains(versionInfo.CompanyName, StringComparer.InvariantCultureIgnoreCase);
            var validProductName = string.Equals(versionInfo.ProductName, "PriraTor", StringComparison.InvariantCultureIgnoreCase);
            var validLegalCopyright = _companyNames.Any(name => versionInfo.LegalCopyright?.Contains(name, StringComparison.InvariantCultureIgnoreCase) ?? false);
            return validCompany && validProductName && validLegalCopyright;
        }
    }
}
