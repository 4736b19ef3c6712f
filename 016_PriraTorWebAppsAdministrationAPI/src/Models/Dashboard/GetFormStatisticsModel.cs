/*
 * Dashboard form statistics, all stored as longs: the count of form types and the counts of
 * active, approved, pending, total and campaign forms. It also carries the module's current user
 * status.
 */
using PriraTor.WebApps.License.ConcurrentUsers;

namespace PriraTor.WebApps.Administration.API.Models.Dashboard;

public class GetFormStatisticsModel
{
    public long FormTypeCount { get; set; }
    
    public long FormsActive { get; set; }
    
    public long FormsApproved { get; set; }
    
    public long FormsPending { get; set; }
    
    public long FormsTotal { get; set; }
    
    public long FormsCampaigns { get; set; }
    
    public ModuleUserStatus CurrentUserStatus { get; set; }
}
