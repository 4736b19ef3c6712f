/*
 * Shared settings for every report configuration: id, name, description, enable flags, email
 * options and a cron schedule as text. It is abstract, so JSON must carry a type discriminator
 * that selects the indexing or forms subclass.
 */
#nullable enable
using System;
using NJsonSchema.NewtonsoftJson.Converters;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Reporting.Configuration
{
    /// <summary>
    /// The converter reads and writes a type property; indexingConfig or formsConfig selects the
    /// concrete class to build.
    /// </summary>
    [JsonConverter(typeof(JsonInheritanceConverter), "type")]
    [JsonInheritance(IndexingReportConfigurationModel.TypeId, typeof(IndexingReportConfigurationModel))]
    [JsonInheritance("formsConfig", typeof(FormsReportConfigurationModel))]
    public abstract class ReportConfigurationModel
    {
        public Guid Id { get; set; }

        public string? Name { get; set; }

        public string? Description { get; set; }

        public bool Enabled { get; set; }

        public bool RecurringReport { get; set; }

        public bool EmailReport { get; set; }

        public NotificationConfigurationModel? NotificationConfiguration { get; set; }

        /// <summary>
        /// The schedule is kept as text and is not checked here.
        /// </summary>
        public string? CronExpression { get; set; }
    }
}
