/*
 * Summary row for one processor. It refers to its item by ItemId only and uses the domain
 * ProcessorStatus and StageStatus types, where the pre-processing views use read-model types.
 */
using System;
using PriraTor.WebApps.Indexing.Domain.Processor;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class ProcessingSummaryItemModel
    {
        public Guid Id { get; set; }
        public string Name { get; set;}
        public DateTimeOffset? Started { get; set; }
        public DateTimeOffset? Finished { get; set; }
        public ProcessingSummaryItemStageModel[] Stages { get; set; }
        public Guid ItemId { get; set; }
        public ProcessorStatus Status { get; set; }
    }
}
