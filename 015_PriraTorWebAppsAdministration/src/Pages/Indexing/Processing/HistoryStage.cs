/*
 * Processor stage settings for recording a history entry with an EventType and a Comment.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class HistoryStage: IProcessorStage
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public string EventType { get; set; }
        public string Comment { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        /// <summary>
        /// No setter, so Index always reads false for this stage.
        /// </summary>
        public bool Index => false;
        public bool Disabled { get; set; }
    }
}
