/*
 * A queue's id, name and type, as used in processing summaries.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class QueueModel
    {
        public Guid Id { get; set; }
        public QueueTypeModel Type { get; set; }
        public string Name { get; set; }
    }
}
