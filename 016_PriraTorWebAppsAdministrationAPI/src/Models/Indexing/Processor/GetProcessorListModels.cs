namespace PriraTor.WebApps.Administration.API.Models.Indexing.Processor;

/// <summary>
/// Narrows the processor run list; a null member applies no filter.
/// </summary>
public class GetProcessorListFilter
{
    public AdministrationItemProcessingStatus? FilterStatus { get; set; }

    public List<string> PageIds { get; set; }

    /// <summary>The alias of the action the runs belong to.</summary>
    public string Action { get; set; }

    public GetProcessorListSort Sort { get; set; }
}

public class GetProcessorListSort
{
    public string By { get; set; }
    public bool Descending { get; set; }
}

/// <summary>
/// One page of processor runs and the totals across all pages.
/// </summary>
public class GetProcessorListResponse
{
    public ProcessorItemModel[] Processors { get; set; }
    public int PageNumber { get; set; }
    public long TotalPages { get; set; }
    public long TotalProcessors { get; set; }
}
