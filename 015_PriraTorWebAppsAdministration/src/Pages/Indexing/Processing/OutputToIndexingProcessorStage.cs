/*
 * Processor stage settings for sending an item to a queue found through Target, with a CreateQueue
 * flag and Comments.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class OutputToIndexingProcessorStage : IProcessorStage
    {
        /// <summary>
        /// Comments must be given at construction but stay settable later; Target starts as null.
        /// </summary>
        public OutputToIndexingProcessorStage(string comments)
        {
            Comments = comments;
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public QueueLookup? Target { get; set; }
        public bool CreateQueue { get; set; }
        public string Comments { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }
}
