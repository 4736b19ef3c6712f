// Models of the ECM REST API client, written from 156's callers (JSON over HTTP).
using Newtonsoft.Json;

namespace PriraTor.ObjectiveEcmApi.Models.Options;

public partial class ExpandOptions
{
}

public partial class GetWorkflowsOptions
{
}

public partial class GetFieldsOptions
{
}

public partial class GetBulkReferencesOptions
{
}

