// Namespaces named in first-commit using lines of this part (Indexed/IndexedMetadataCollection.cs,
// Archive/AttachmentArchive.cs) whose types stand in PriraTor.WebApps.Bundle (081) and
// PriraTor.Abstractions.Archive (002); declaring them keeps those lines as they are.
namespace PriraTor.WebApps.Bundle.Index.Values { }
namespace PriraTor.Abstractions.Archive.Impl.Zip { }
