/*
 * Extends the paging parameters with SEARCHMETHOD, added after PAGE and FETCHROWS and only when
 * SearchMethod is non-empty.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

public class BaseSearchPaginatedRequest : BasePaginatedRequest
{
    public string? SearchMethod { get; set; }

    public override void AppendTo(Dictionary<string, string> dictionary)
    {
        base.AppendTo(dictionary);

        if (!string.IsNullOrEmpty(SearchMethod))
        {
            dictionary.Add("SEARCHMETHOD", SearchMethod);
        }
    }
}
