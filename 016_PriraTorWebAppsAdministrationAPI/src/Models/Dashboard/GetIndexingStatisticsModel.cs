/*
 * Dashboard indexing statistics: active claims, items uploaded in the last day, queued items and
 * history events. It also carries the module's current user status.
 */
using PriraTor.WebApps.License.ConcurrentUsers;

namespace PriraTor.WebApps.Administration.API.Models.Dashboard;

public class GetIndexingStatisticsModel
{
    public int ActiveClaims { get; set; }
    
    public int ItemsUploadedInLastDay { get; set; }
    
    public int ItemsInQueue { get; set; }
    
    public int HistoryEvents { get; set; }
    
    public ModuleUserStatus CurrentUserStatus { get; set; }
}
