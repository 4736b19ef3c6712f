// Namespaces named in first-commit using lines (GridRowMetadataItem.cs, History.cs) whose types
// were not shipped; declaring them keeps those lines as they are. Nothing in this build needs
// their types.
namespace PriraTor.WebApps.Metadata.Formatting { }
namespace PriraTor.WebApps.Metadata.Values.Mapping { }
