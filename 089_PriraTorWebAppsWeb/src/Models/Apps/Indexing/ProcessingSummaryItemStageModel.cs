/*
 * One stage inside a processing summary row: id, name and domain StageStatus.
 */
using System;
using PriraTor.WebApps.Indexing.Domain.Processor;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class ProcessingSummaryItemStageModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public StageStatus Status { get; set; }
    }
}
