/*
 * String identifiers for two integrations, usable as compile-time constants.
 */
namespace PriraTor.Core.Abstractions
{
    public static class KnownIntegrationIds
    {
        public const string CSV_LOOKUPS     = "CsvLookups";
        public const string ODBC            = "ODBC";
    }

}
