/*
 * Turns the custom-field lookup filters that are set into snake_case dictionary entries, then
 * calls the PaginationOptions base to add its part. Values are strings passed through unchanged,
 * so Enabled or Hipaa go out exactly as the caller spelled them.
 */
namespace PriraTor.iManageWork.RestApi.QueryParams;

public class CustomsQueryParams: PaginationOptions
{
    public string? Alias { get; set; }
    public string? Description { get; set; }
    public string? Enabled { get; set; }
    public string? Hipaa { get; set; }
    public string? ParentAlias { get; set; }
    public string? Query { get; set; }
    public string? QueryMatchType { get; set; }
    public string? Scope { get; set; }

    protected override void AppendTo(Dictionary<string, string> dictionary)
    {

        // parent_alias is written first. A value made only of spaces is not empty, so it is still
        // sent.
        if (!String.IsNullOrEmpty(ParentAlias))
        {
            dictionary.Add("parent_alias", ParentAlias);
        }
        if (!String.IsNullOrEmpty(Alias))
        {
            dictionary.Add("alias", Alias);
        }
        if (!String.IsNullOrEmpty(Description))
        {
            dictionary.Add("description", Description);
        }
        if (!String.IsNullOrEmpty(Enabled))
        {
            dictionary.Add("enabled", Enabled);
        }
        if (!String.IsNullOrEmpty(Hipaa))
        {
            dictionary.Add("hipaa", Hipaa);
        }
        if (!String.IsNullOrEmpty(Query))
        {
            dictionary.Add("query", Query);
        }
        if (!String.IsNullOrEmpty(QueryMatchType))
        {
            dictionary.Add("query_match_type", QueryMatchType);
        }
        if (!String.IsNullOrEmpty(Scope))
        {
            dictionary.Add("scope", Scope);
        }

        base.AppendTo(dictionary);
    }
}
