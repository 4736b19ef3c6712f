// Request options of the ECM REST API client, written from 156's callers.
namespace PriraTor.ObjectiveEcmApi.Models.Options;

/// <summary>The related objects to send in full (the "expand" query parameter).</summary>
public partial class ExpandOptions
{
    public ExpandOptions(params string[] expand)
    {
        Expand = expand;
    }

    public string[] Expand { get; set; }

    public override string ToString() => Expand is { Length: > 0 } ? string.Join(",", Expand) : null;
}

public partial class GetWorkflowsOptions
{
    public string CaseObjectType { get; set; }
    public bool? HasPublished { get; set; }
}

public partial class GetFieldsOptions
{
    public string ApplicableTo { get; set; }
}

public partial class GetBulkReferencesOptions
{
    public IList<string> ObjectIds { get; set; }
}
