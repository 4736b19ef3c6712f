// Models of the ECM REST API client, written from 156's callers (JSON over HTTP).
using Newtonsoft.Json;

namespace PriraTor.ObjectiveEcmApi.Models.Requests;

public partial class RequestCatalogue
{
}

public partial class RequestFieldValue
{
}

public partial class RequestField
{
}

public partial class RequestRename
{
}

public partial class RequestFolder
{
}

public partial class RequestDocumentRelease
{
}

public partial class RequestDocument
{
}

public partial class RequestNote
{
}

public partial class RequestFile
{
}

public partial class RequestElectronicObject
{
}

public partial class RequestDocumentVersionCreate
{
}

public partial class RequestComment
{
}

public partial class RequestSlip
{
}

public partial class RequestNewDocument
{
}

public partial class RequestCorporateValue
{
}

public partial class RequestAlias
{
}

