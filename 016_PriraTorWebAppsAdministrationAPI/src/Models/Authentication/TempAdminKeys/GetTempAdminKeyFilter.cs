/*
 * Filter for listing temporary admin keys, made of a search term, an entity name and a sort field
 * with a direction.
 */
namespace PriraTor.WebApps.Administration.API.Models.Authentication.TempAdminKeys;

public class GetTempAdminKeyFilter
{
    public string Search { get; set; }
    
    public GetTempAdminKeyFilterSort Sort { get; set; }
    public string EntityName { get; set; }
}

public class GetTempAdminKeyFilterSort
{
    public string By { get; set; }
    public bool Descending { get; set; }
}
