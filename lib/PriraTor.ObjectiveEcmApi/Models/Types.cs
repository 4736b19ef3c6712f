// Models of the ECM REST API client, written from 156's callers (JSON over HTTP).
using Newtonsoft.Json;

namespace PriraTor.ObjectiveEcmApi.Models;

public partial class ExpressionCondition
{
}

public partial class ExpressionConjunction
{
}

public partial class Operator
{
}

public partial class SearchOptions
{
}

public partial class PageRange
{
}

public partial class ObjectDefinition
{
}

