/*
 * Collects the non-empty filters for a class lookup into a name-to-value dictionary, then lets the
 * PaginationOptions base add its own entries. Each property maps to one snake_case key, and null
 * or empty strings are left out, so an unset property means no filter rather than an empty one.
 */
namespace PriraTor.iManageWork.RestApi.QueryParams;

public class ClassesQueryParams : PaginationOptions
{
    public string? Alias { get; set; }
    public string? DefaultSecurity { get; set; }
    public string? Description { get; set; }
    public string? Echo { get; set; }
    public string? Hipaa { get; set; }
    public string? Query { get; set; }
    public string? Scope { get; set; }
    public string? SubclassRequired { get; set; }

    /// <summary>
    /// Dictionary.Add throws ArgumentException when a key is already present, so each key here may
    /// be written only once per call. A dictionary that already holds one of these keys makes the
    /// call fail.
    /// </summary>
    protected override void AppendTo(Dictionary<string, string> dictionary)
    {
        if (!string.IsNullOrEmpty(Alias))
        {
            dictionary.Add("alias", Alias);
        }
        if (!string.IsNullOrEmpty(DefaultSecurity))
        {
            dictionary.Add("default_security", DefaultSecurity);
        }
        if (!string.IsNullOrEmpty(Description))
        {
            dictionary.Add("description", Description);
        }
        if (!string.IsNullOrEmpty(Echo))
        {
            dictionary.Add("echo", Echo);
        }
        if (!string.IsNullOrEmpty(Hipaa))
        {
            dictionary.Add("hipaa", Hipaa);
        }
        if (!string.IsNullOrEmpty(Query))
        {
            dictionary.Add("query", Query);
        }
        if (!string.IsNullOrEmpty(Scope))
        {
            dictionary.Add("scope", Scope);
        }
        if (!string.IsNullOrEmpty(SubclassRequired))
        {
            dictionary.Add("subclass_required", SubclassRequired);
        }

        base.AppendTo(dictionary);
    }
}
