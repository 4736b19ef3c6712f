/*
 * Holds one search term together with its search type and a property name.
 */
namespace PriraTor.Connectors.DocuShare.Library;

public class SearchParameter
{
    public SearchTypes SearchType { get; set; }

    public string Term { get; set; }

    public string Property { get; set; }
}
