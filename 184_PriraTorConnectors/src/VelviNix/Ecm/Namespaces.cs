// Namespaces that the part's files import and that hold nothing of their own yet (markers, so the imports resolve).
namespace PriraTor.Connectors.VelviNix.Ecm.Common.Extensions { }
namespace PriraTor.Connectors.VelviNix.Ecm.Library.Utility { }
namespace PriraTor.Connectors.VelviNix.Ecm.Exceptions { }
namespace PriraTor.Connectors.VelviNix.Ecm.Settings.UI { }
namespace PriraTor.Connectors.VelviNix.Ecm.UI.Resources { }
