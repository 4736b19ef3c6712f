// Namespaces that Pop3Util names in its using lines; none of their types is used and no part declares them.
namespace Pop3Connector.VisualElements
{
}

namespace Pop3Connector.Api
{
}

namespace PriraTor.Connectors.Shared.Client.Cache
{
}
