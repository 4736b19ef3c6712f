/*
 * MediatR request holding a nullable run-today flag and a recurring schedule string, answered with
 * a DatabaseSettingsModel.
 */
using PriraTor.WebApps.Administration.API.Models.Database;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Database
{
    public class ScheduleRebuildDatabaseIndexesRequest : IRequest<DatabaseSettingsModel>
    {
        public ScheduleRebuildDatabaseIndexesRequest(bool? runToday, string recurringSchedule)
        {
            RunToday = runToday;
            // The recurringSchedule argument is stored under the name ReorganiseSchedule.
            ReorganiseSchedule = recurringSchedule;
        }

        public bool? RunToday { get; set; }
        public string ReorganiseSchedule { get; set; }
    }
}
