// Enum the code uses and that the shipped files do not hold; its values are the ones the callers name.

namespace PriraTor.Core.Integrations.Connectors;

public enum ConnectorSettingCategories
{
    Connection,
    ImportDocument,
    ImportDocuments,
    OutputDocument,
    KfiBrowseValue,
    DataSourceLookup,
    ValidateValues,
    UploadDocument,
    TableQuery,
}
