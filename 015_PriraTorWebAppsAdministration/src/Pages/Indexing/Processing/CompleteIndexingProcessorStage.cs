/*
 * Configures the dequeue stage. It has a fixed Id and Name, and it is the shown stage whose Index
 * is always true.
 */
using PriraTor.WebApps.Util;
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class CompleteIndexingProcessorStage : IProcessorStage
    {
        public Guid Id => GuidHelper.GenerateGuidFromString("dequeueItem");
        public string Name { get => "Dequeue"; }
        public string Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        /// <summary>
        /// The other fixed-id stages return false here. This stage always reports true.
        /// </summary>
        public bool Index { get => true; }
        public bool Disabled { get; set; }
    }
}
