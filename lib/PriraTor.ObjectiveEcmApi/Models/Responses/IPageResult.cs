namespace PriraTor.ObjectiveEcmApi.Models.Responses;

/// <summary>One page of a paged listing, as the server sends it.</summary>
public interface IPageResult<T>
{
    List<T> Content { get; }
    int TotalElements { get; }
}

public class PageResult<T> : IPageResult<T>
{
    public List<T> Content { get; set; } = new();
    public int TotalElements { get; set; }
}
