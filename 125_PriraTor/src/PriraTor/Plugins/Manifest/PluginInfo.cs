/*
 * Holds one plugin's identity and capability flags; DeepClone's memberwise copy is complete
 * because every member is a string or bool.
 */
namespace PriraTor.Plugins.Manifest
{
    [Serializable]
    public class PluginInfo
    {
        public required string Id { get; init; }
        public required string DisplayName { get; set; }
        public required string TypeName { get; init; }

        public bool SupportsJobImport { get; init; }
        public bool SupportsJobOutput { get; init; }
        public bool SupportsKfiBrowse { get; init; }
        public bool SupportsUpload { get; init; }

        public PluginInfo DeepClone() => (PluginInfo)MemberwiseClone();
    }
}
