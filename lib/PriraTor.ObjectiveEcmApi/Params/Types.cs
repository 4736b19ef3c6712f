// Models of the ECM REST API client, written from 156's callers (JSON over HTTP).
using Newtonsoft.Json;

namespace PriraTor.ObjectiveEcmApi.Params;

public partial class GetResourceOptions
{
}

public partial class ListTypeDefinitionsOptions
{
}

public partial class ListSearchOperatorsOptions
{
}

public partial class ListFieldDefinitionsOptions
{
}

public partial class GetDocumentOptions
{
}

public partial class GetDefinitionOptions
{
}

public partial class ListResourcesOptions
{
}

public partial class GetCatalogueOptions
{
}

