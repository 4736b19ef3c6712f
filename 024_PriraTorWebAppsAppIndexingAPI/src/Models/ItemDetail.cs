/*
 * Full view of one item: status, timestamps, optional parent and notes, and nested pre-processing,
 * processing, file and claim sections.
 */
using System;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemDetail
    {
        public Guid Id { get; set; }
        public ItemStatus Status { get; set; }
        public DateTimeOffset Added { get; set; }
        public DateTimeOffset Modified { get; set; }
        public DateTimeOffset? InQueueSince { get; set; }
        public Guid? ParentItemId { get; set; }
        public ItemNote[] Notes { get; set; }

        /// <summary>
        /// These four sections start as empty objects, so a new ItemDetail serialises them as
        /// objects rather than null; the processor arrays inside PreProcessing and Processing are
        /// still null until set.
        /// </summary>
        public ItemPreProcessing PreProcessing { get; set; } = new ItemPreProcessing();
        public ItemProcessing Processing { get; set; } = new ItemProcessing();
        public FileInformation File { get; set; } = new FileInformation();
        public Claim Claim { get; set; } = new Claim();
    }
}
