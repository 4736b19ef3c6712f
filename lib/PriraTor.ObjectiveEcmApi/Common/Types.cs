// Models of the ECM REST API client, written from 156's callers (JSON over HTTP).
using Newtonsoft.Json;

namespace PriraTor.ObjectiveEcmApi.Common;

public partial class CatalogueFieldValue
{
}

public partial class SearchConditions
{
}

