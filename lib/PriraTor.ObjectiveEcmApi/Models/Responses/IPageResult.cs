namespace PriraTor.ObjectiveEcmApi.Models.Responses;

/// <summary>One page of a paged request: what the server sent for that page.</summary>
public interface IPageResult<out T>
{
    T Content { get; }
    bool HasMoreItems { get; }
}

public class PageResult<T> : IPageResult<T>
{
    public T Content { get; set; }
    public bool HasMoreItems { get; set; }
}

/// <summary>A page of a listing as the server sends it: the items and the total count.</summary>
public class ResponseList<T>
{
    public List<T> Content { get; set; } = new();
    public int TotalElements { get; set; }
}
