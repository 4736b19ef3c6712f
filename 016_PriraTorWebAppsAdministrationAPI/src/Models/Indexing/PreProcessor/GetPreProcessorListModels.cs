namespace PriraTor.WebApps.Administration.API.Models.Indexing.PreProcessor;

/// <summary>
/// Narrows the pre-processor job list; a null member applies no filter.
/// </summary>
public class GetPreProcessorListFilter
{
    public PreProcessorStatus? FilterStatus { get; set; }

    public List<string> PageIds { get; set; }

    public GetPreProcessorListSort Sort { get; set; }
}

/// <summary>
/// By names the sort column ("item", "started", "status" or "completed").
/// </summary>
public class GetPreProcessorListSort
{
    public string By { get; set; }
    public bool Descending { get; set; }
}

/// <summary>
/// One page of pre-processor jobs and the totals across all pages.
/// </summary>
public class GetPreProcessorListResponse
{
    public GetPreProcessorListResponse()
    {
    }

    public GetPreProcessorListResponse(long totalProcessors, List<PreProcessorItem> items)
    {
        TotalProcessors = totalProcessors;
        Items = items;
    }

    public List<PreProcessorItem> Items { get; set; }
    public int PageNumber { get; set; }
    public long TotalPages { get; set; }
    public long TotalProcessors { get; set; }
}
