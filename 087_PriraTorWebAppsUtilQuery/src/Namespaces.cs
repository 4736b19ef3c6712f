// Namespaces named in first-commit using lines (OdbcService/OdbcQueryService.cs,
// SqlService/SqlQueryService.cs) whose types were not shipped; declaring them keeps those lines as
// they are. Nothing in this build needs their types.
namespace PriraTor.WebApps.Util.Helpers { }
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Settings { }
