// Namespaces that the connector's files name in their using lines, from which none of their types is used and which no part declares.
namespace FentaRen.AltusEcm.Client
{
}

namespace PriraTor.Connectors.Sdk.Client.InterfaceApi
{
}

namespace PriraTor.Connectors.Sdk.Core.Connector
{
}

namespace PriraTor.Connectors.Sdk.Core.UI
{
}

namespace PriraTor.Connectors.Sdk.Client.Actions.Job
{
}

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Extensions
{
}

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read.Base
{
}
