/*
 * Identifies an import log entry by a Guid id, plus an optional page id, name and type.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Logs
{
    public class ImportLogInfoModel
    {
        public string? PageId { get; set; }

        public Guid Id { get; set; }

        public string? Name { get; set; }

        public string? Type { get; set; }
    }
}
