/*
 * Adds the profile number as NPROFILE after the paging keys, and only when Nprofile has a value.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

public class ListDocumentsRequest : BasePaginatedRequest
{
    public int? Nprofile { get; set; }

    public override void AppendTo(Dictionary<string, string> dictionary)
    {
        base.AppendTo(dictionary);

        if (Nprofile.HasValue)
        {
            dictionary.Add("NPROFILE", $"{Nprofile}");
        }
    }
}
