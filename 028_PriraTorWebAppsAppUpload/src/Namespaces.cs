// Added for the build: using lines in this part's files name these namespaces, but no shipped part
// declares a type in them. Declaring them (empty) lets those using lines compile.
namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Web { }
namespace PriraTor.WebApps.Common.Infrastructure.Filesystem.Adapters { }
namespace PriraTor.WebApps.Indexing.Processing.Providers.Web.WebStage { }
namespace PriraTor.WebApps.Integrations.PriraTor.Models { }
namespace PriraTor.WebApps.Integrations.PriraTor.Models.Requests { }
namespace PriraTor.WebApps.Util.Http { }
