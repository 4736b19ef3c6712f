// Written for the build: the delete-page configuration that the delete-page stage and processor models
// hold (not shipped); it carries 015's DeletePageConfiguration and its page targets.
using NJsonSchema.NewtonsoftJson.Converters;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages.DeletePages;

public class DeletePageConfigurationModel
{
    public Guid? Id { get; set; }
    public DeletePageModel? Target { get; set; }
    public int? TargetOffset { get; set; }
}

[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("number", typeof(DeletePageByNumberModel))]
[JsonInheritance("text", typeof(DeletePageByTextModel))]
[JsonInheritance("placeholders", typeof(DeletePageByPlaceholdersModel))]
[JsonInheritance("first", typeof(DeletePageFirstModel))]
[JsonInheritance("last", typeof(DeletePageLastModel))]
public abstract class DeletePageModel
{
}

public class DeletePageByNumberModel : DeletePageModel
{
    public int PageNumber { get; set; }
}

public class DeletePageByTextModel : DeletePageModel
{
    public string? SearchText { get; set; }
}

public class DeletePageByPlaceholdersModel : DeletePageModel
{
    public string? Placeholder { get; set; }
}

public class DeletePageFirstModel : DeletePageModel
{
}

public class DeletePageLastModel : DeletePageModel
{
}
