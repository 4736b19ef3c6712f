// Enum the code uses and that the shipped files do not hold; its values are the ones the callers name.

namespace PriraTor.Core.Integrations;

[Flags]
public enum IntegrationFilters
{
    SupportsNone = 0,
    SupportsImportDocument = 1,
    SupportsImportDocuments = 2,
    SupportsOutputDocument = 4,
    SupportsKfiBrowsing = 8,
    SupportsKfiValidation = 16,
    SupportsUploadDocument = 32,
    SupportsRoutingImport = 64,
    SupportsRoutingOutput = 128,
    SupportsDataSourceLookup = 256,
    // The data-source screens of the desktop client (210) name the data-source filter so.
    DataSource = SupportsDataSourceLookup,
    DataSourceProvider = SupportsDataSourceLookup,
    DataSourceLookupProvider = SupportsDataSourceLookup,
    SupportsAny = SupportsImportDocument | SupportsImportDocuments | SupportsOutputDocument | SupportsKfiBrowsing | SupportsKfiValidation | SupportsUploadDocument | SupportsRoutingImport | SupportsRoutingOutput | SupportsDataSourceLookup,
}
