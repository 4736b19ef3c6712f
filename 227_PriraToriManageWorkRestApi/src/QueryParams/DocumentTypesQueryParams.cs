/*
 * Adds a description filter, when it is not empty, before the base pagination entries. Callers
 * must set Description when creating the object, though null is allowed.
 */
namespace PriraTor.iManageWork.RestApi.QueryParams;

public class DocumentTypesQueryParams : PaginationOptions
{
    public required string? Description { get; init; }

    protected override void AppendTo(Dictionary<string, string> dictionary)
    {
        if (!string.IsNullOrEmpty(Description))
        {
            dictionary.Add("description", Description);
        }

        base.AppendTo(dictionary);
    }
}
