/*
 * A stage within a processing summary, with id, name, type, status, jobs and an explicit integer
 * Order.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class ProcessingSummaryItemStageModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public ProcessorStageStatus Status { get; set; }
        public IEnumerable<ProcessingSummaryItemJobModel> Jobs { get; set; }
        public int Order { get; set; }
    }
}
