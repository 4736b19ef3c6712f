// Namespaces that files of this part name in using lines and that no part declares.
namespace PriraTor.Sdk { }
namespace PriraTor.Utilities { }
namespace PriraTor.WebApps.Connectors.Common.Searches { }
namespace PriraTor.WebApps.Connectors.Common.Lookups { }
namespace PriraTor.WebApps.Connectors.Common.Helpers { }
