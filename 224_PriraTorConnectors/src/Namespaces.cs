// Namespaces that this part's files import and that hold nothing of their own here.
namespace PriraTor.Connectors.iManageWork.Library.Exceptions { }
namespace PriraTor.Connectors.iManageWork.Library.Extensions { }
namespace PriraTor.Connectors.Sdk.Client.Extensions { }
namespace PriraTor.Integrations.Sdk.Core.Extensions { }
namespace PriraTor.Connectors.iManageWork.Library.ObjectPropertyValue { }
