/*
 * Settings for a stage that routes an item to a queue found through Target, with Comments and a
 * CreateQueue flag. Name and Index have no setters. RouteTarget pairs a queue id with comments.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class RouteProcessorStage : IProcessorStage
    {
        public Guid Id { get; set; }
        public string Name => "Route to Queue";
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index => false;
        public string Comments { get; set; }
        public QueueLookup? Target { get; set; }
        public bool CreateQueue { get; set; }
        public bool Disabled { get; set; }
    }

    public class RouteTarget
    {
        public Guid QueueId { get; set; }
        public string Comments { get; set; }
    }
}
