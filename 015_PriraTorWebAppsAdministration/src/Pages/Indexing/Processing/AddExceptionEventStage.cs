/*
 * Configures an exception-event processor stage. Id and Name are fixed, Index is always false, and
 * the routing fields stay settable.
 */
using PriraTor.WebApps.Util;
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class AddExceptionEventStage : IProcessorStage
    {
        /// <summary>
        /// GuidHelper computes Id from the literal on every read, so the value cannot be assigned.
        /// </summary>
        public Guid Id => GuidHelper.GenerateGuidFromString("addExceptionEvent");
        public string Name { get => "Add History event"; }
        public string Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get => false; }
        public bool Disabled { get; set; }
    }
}
