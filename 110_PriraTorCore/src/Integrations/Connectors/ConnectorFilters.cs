// Enum the code uses and that the shipped files do not hold; its values are the ones the callers name.

namespace PriraTor.Core.Integrations.Connectors;

[Flags]
public enum ConnectorFilters
{
    SupportsNone = 0,
    None = SupportsNone,
    SupportsImportDocument = 1,
    SupportsImportDocuments = 2,
    SupportsOutputDocument = 4,
    SupportsKfiBrowsing = 8,
    SupportsValidateValues = 16,
    SupportsUploadDocument = 32,
    SupportsRoutingImport = 64,
    SupportsRoutingOutput = 128,
    SupportsDataSourceLookup = 256,
    SupportsTableQuery = 512,
    SupportsAll = SupportsImportDocument | SupportsImportDocuments | SupportsOutputDocument | SupportsKfiBrowsing | SupportsValidateValues | SupportsUploadDocument | SupportsRoutingImport | SupportsRoutingOutput | SupportsDataSourceLookup | SupportsTableQuery,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    ImageEditAction = 1024,
    IsOutput = 2048,
    SupportsTableQueryAction = SupportsTableQuery,
    TaskEnabled = 4096,
}
