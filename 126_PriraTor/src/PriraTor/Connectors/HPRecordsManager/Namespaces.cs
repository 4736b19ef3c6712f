// Namespaces that using lines of this part name and that hold nothing the part uses; none of their classes was shipped.
namespace HP.RecordsManager
{
}

namespace PriraTor.Connectors.HPRecordsManager.Enums
{
}

namespace PriraTor.Connectors.HPRecordsManager.Library.Constants
{
}

namespace PriraTor.Connectors.HPRecordsManager.Library.Models.RecordsManager
{
}

namespace PriraTor.Connectors.Sdk.Utilities
{
}

namespace PriraTor.Connectors.Sdk.Models.UploadService
{
}
