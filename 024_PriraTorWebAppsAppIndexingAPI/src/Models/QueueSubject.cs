/*
 * Search subject of type "queue", adding the queue's type as a string.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class QueueSubject: SearchSubject
    {
        public string QueueType { get; set; }
        public override string Type { get => "queue"; }
    }
}
