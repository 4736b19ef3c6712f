// Query parameters of the ECM REST API client's requests, written from 156's callers.
namespace PriraTor.ObjectiveEcmApi.Params;

public partial class GetResourceOptions
{
    /// <summary>
    /// Null when no expansion is asked for; the document, definition and catalogue options below
    /// inherit this as their only member.
    /// </summary>
    public string[] Expand { get; set; }
}

public partial class GetDocumentOptions : GetResourceOptions { }
public partial class GetDefinitionOptions : GetResourceOptions { }
public partial class GetCatalogueOptions : GetResourceOptions { }

public partial class ListTypeDefinitionsOptions
{
    public string[] Category { get; set; }
    public string RootType { get; set; }
    /// <summary>
    /// Each nullable flag is null until set, which is distinct from false.
    /// </summary>
    public bool? RootTypesOnly { get; set; }
    public bool? Searchable { get; set; }
    public bool? SubTypesAllowed { get; set; }
}

public partial class ListSearchOperatorsOptions
{
    public string TypeId { get; set; }
    public string SortBy { get; set; }
}

public partial class ListFieldDefinitionsOptions
{
    public string Name { get; set; }
    public bool? Searchable { get; set; }
    public string[] ApplicableTo { get; set; }
    public string[] Expand { get; set; }
    public string SortBy { get; set; }
}

public partial class ListResourcesOptions
{
    /// <summary>
    /// Every member is optional: a null string or flag means no value was given.
    /// </summary>
    public string ParentId { get; set; }
    public bool? ContainersFirst { get; set; }
    public string SortBy { get; set; }
    public string SortDirection { get; set; }
}
