// Namespaces that using lines of this part name and that hold nothing the part uses; none of their classes was shipped.
namespace PriraTor.Connectors.Sdk.Service.Extentions
{
}

namespace PriraTor.Connectors.Sdk.Models
{
}

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Parameters
{
}
