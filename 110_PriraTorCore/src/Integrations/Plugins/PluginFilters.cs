// Enum the code uses and that the shipped files do not hold; its values are the ones the callers name.

namespace PriraTor.Core.Integrations.Plugins;

[Flags]
public enum PluginFilters
{
    SupportsNone = 0,
    None = SupportsNone,
    SupportsImportDocument = 1,
    SupportsOutputDocument = 2,
    SupportsKfiBrowsing = 4,
    SupportsUploadDocument = 8,
    SupportsAny = SupportsImportDocument | SupportsOutputDocument | SupportsKfiBrowsing | SupportsUploadDocument,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    AllowsImport = SupportsImportDocument,
    Exclude_Actions = 16,
    Import = SupportsImportDocument,
    JobEditorTaskEnabled = 32,
}
