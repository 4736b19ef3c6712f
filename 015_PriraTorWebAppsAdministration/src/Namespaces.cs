// Namespaces named in first-commit using lines (Pages/Indexing/PreProcessing/ConditionStage.cs,
// DuplicateItemStage.cs, Pages/Indexing/Processing/IndexedBundleExporterConfiguration.cs,
// IntegrationUploadStage.cs, MergeAttachmentsProcessorStage.cs) whose types were not shipped in
// the parts this project references; declaring them keeps those lines as they are.
namespace PriraTor.WebApps.Administration.Pages.Indexing.PostProcessing { }
namespace PriraTor.WebApps.Administration.Pages.Jobs { }
namespace PriraTor.WebApps.Bundle.Exporter { }
namespace PriraTor.WebApps.Core.Models { }
namespace PriraTor.WebApps.Core.Enumerations { }
