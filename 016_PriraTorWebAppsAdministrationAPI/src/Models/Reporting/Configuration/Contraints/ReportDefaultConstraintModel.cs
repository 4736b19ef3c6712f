/*
 * Basic report constraint: an id, a type and a single value, all optional strings.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Reporting.Configuration.Contraints
{
    public class ReportDefaultConstraintModel
    {
        public string? Id { get; set; }

        public string? Type { get; set; }

        public string? Value { get; set; }
    }
}
