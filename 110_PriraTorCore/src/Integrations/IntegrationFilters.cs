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

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    Action = 512,
    All = SupportsAny,
    Browse = SupportsKfiBrowsing,
    Data = DataSource,
    Edrms = 1024,
    File = SupportsImportDocument,
    Folder = SupportsImportDocuments,
    KfiBrowse = SupportsKfiBrowsing,
    LicensedEdrms = 2048,
    OutputOnly = SupportsOutputDocument,
    Routing = SupportsRoutingImport | SupportsRoutingOutput,
    Scanning = 4096,
    SupportsRecognition = 8192,
    Upload = SupportsUploadDocument,
    UploadIntegration = SupportsUploadDocument,
    UploadProvider = SupportsUploadDocument,
    Validation = SupportsKfiValidation,
}
