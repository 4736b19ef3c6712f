/*
 * Adds paging keys only for values that are set, so a Page of 0 is still sent as "0".
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

public class BasePaginatedRequest : BaseRequest
{
    public int? Page { get; set; }
    public int? FetchRows { get; set; }

    public override void AppendTo(Dictionary<string, string> dictionary)
    {
        if (Page.HasValue)
        {
            dictionary.Add("PAGE", $"{Page}");
        }
        if (FetchRows.HasValue)
        {
            dictionary.Add("FETCHROWS", $"{FetchRows}");
        }
    }
}
