// Namespaces that files of this part name in using lines and that no part declares.
namespace PriraTor.WebApps.Connectors.Models.Metadata { }
namespace PriraTor.WebApps.Connectors.Services.Context.Metadata { }
namespace PriraTor.Connectors.iManageWork.Client.Extensions { }
