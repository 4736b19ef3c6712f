/*
 * Processor stage settings for deletion, carrying only the shared stage fields.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class DeleteStage: IProcessorStage
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        /// <summary>
        /// No setter, so Index always reads true for this stage.
        /// </summary>
        public bool Index => true;
        public bool Disabled { get; set; }
    }
}
