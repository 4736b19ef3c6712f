/*
 * One queue on an indexing page: its type, status, item count and the nullable timestamps of its
 * oldest and newest entries.
 */
using System;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class IndexingQueueModel
    {
        public Guid Id { get; set; }
        public QueueTypeModel Type { get; set; }
        public int Count { get; set; }
        public string Name { get; set; }
        public QueueStatus Status { get; set; }
        public DateTimeOffset? Oldest { get; set; }
        public DateTimeOffset? Newest { get; set; }
    }
}
