/*
 * Dashboard status of the authority server: status text, URL, error message, enabled flag and
 * server info. The table count and ID counter count may be null.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;

namespace PriraTor.WebApps.Administration.API.Models.Dashboard;

public class GetAuthorityServerStatusModel
{
    public string Status { get; set; }
    public string Url { get; set; }
    public string ErrorMessage { get; set; }
    public bool IsEnabled { get; set; }

    public AuthorityServerInfo AuthorityServerInfo { get; set; }
    
    public int? AuthorityServerTables { get; set; }
    public int? AuthorityServerIDCounters { get; set; }
}
