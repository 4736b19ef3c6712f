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

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    ActionType = 9,
    None = 10,
}
