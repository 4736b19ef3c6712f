/*
 * One bucket of usage statistics. DateData, FormsCreated and FormsApproved share their names with
 * the columns returned by the scripts in FormsManagementSqlSchemaQueries and
 * FormsManagementSqlServerQueries, and DateDisplay matches no column.
 */
using System;

namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    public class FormsManagementStatisticsResult
    {
        public DateTime DateData { get; set; }

        public string DateDisplay { get; set; }

        public int FormsCreated { get; set; }

        public int FormsApproved { get; set; }
    }
}
