// Added for the build: using lines in this part's files name these namespaces, but no shipped part
// declares a type in them. Declaring them (empty) lets those using lines compile.
namespace PriraTor.WebApps.Administration.API.Models.Shared.Output.Converters { }
namespace PriraTor.WebApps.Administration.Domain.Contracts.Connections { }
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Email { }
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Sync.Azure { }
namespace PriraTor.WebApps.Forms.Common { }
namespace PriraTor.WebApps.Forms.Domain.Contracts.Form { }
namespace PriraTor.WebApps.Services { }
namespace PriraTor.WebApps.Web.Helpers.Apps.Indexing.Rules { }
namespace PriraTor.WebApps.Administration.Infrastructure.EF.DbContext { }
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.RenderingModels { }
namespace PriraTor.WebApps.Administration.Infrastructure.Services.PermissionService.Security { }
namespace PriraTor.WebApps.Forms.Contracts.Definitions { }
namespace PriraTor.WebApps.Indexing.Domain.Queues { }
namespace Dawn { }
