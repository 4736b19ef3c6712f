using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class SqlQueryActionStage : CustomActionStage
    {
        /// <summary>
        /// Both Ids are nullable, so an unset value stays null rather than Guid.Empty.
        /// </summary>
        public Guid? DataSourceId { get; set; }

        public Guid? DataQueryId { get; set; }
        public string Provider { get; set; }
    }
}
