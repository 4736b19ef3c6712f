/*
 * A processing job in a summary; Started and Finished are not nullable, so an unset time is
 * DateTimeOffset's default value, the minimum date at offset zero.
 */
using System;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class ProcessingSummaryItemJobModel
    {
        public ProcessingJobStatus Status { get; set; }
        public Guid Id { get; set; }
        public DateTimeOffset Started { get; set; }
        public DateTimeOffset Finished { get; set; }
    }
}
