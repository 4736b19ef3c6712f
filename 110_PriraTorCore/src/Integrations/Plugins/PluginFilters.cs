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
}
