// Written for the build: the move-page configuration that the move-page stage and processor models hold
// (not shipped); it carries 015's MovePageConfiguration and its page positions.
using NJsonSchema.NewtonsoftJson.Converters;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages.MovePages;

/// <summary>
/// Names a source and a destination page selector, both optional, each with an optional integer
/// offset stored beside it.
/// </summary>
public class MovePageConfigurationModel
{
    public Guid? Id { get; set; }
    public MovePageModel? Source { get; set; }
    public MovePageModel? Destination { get; set; }
    public int? SourceOffset { get; set; }
    public int? DestinationOffset { get; set; }
}

/// <summary>
/// Serialized with a discriminator whose value is the name registered here for each subclass, so a
/// JSON selector reads back as the right subtype; a new selector class needs its own
/// JsonInheritance entry.
/// </summary>
[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("number", typeof(MovePageByNumberModel))]
[JsonInheritance("text", typeof(MovePageByTextModel))]
[JsonInheritance("placeholders", typeof(MovePageByPlaceholdersModel))]
[JsonInheritance("all-ascending", typeof(MovePageAllAscendingModel))]
[JsonInheritance("all-descending", typeof(MovePageAllDescendingModel))]
[JsonInheritance("first", typeof(MovePageFirstModel))]
[JsonInheritance("last", typeof(MovePageLastModel))]
public abstract class MovePageModel
{
}

public class MovePageByNumberModel : MovePageModel
{
    public int PageNumber { get; set; }
}

public class MovePageByTextModel : MovePageModel
{
    public string? SearchText { get; set; }
}

public class MovePageByPlaceholdersModel : MovePageModel
{
    public string? Placeholder { get; set; }
}

/// <summary>
/// This and the classes below carry no data; the subtype alone is the selection.
/// </summary>
public class MovePageAllAscendingModel : MovePageModel
{
}

public class MovePageAllDescendingModel : MovePageModel
{
}

public class MovePageFirstModel : MovePageModel
{
}

public class MovePageLastModel : MovePageModel
{
}
