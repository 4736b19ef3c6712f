/*
 * Settings for a stage that merges attachments. It holds a list of entries, and each entry names
 * an attachment id and type, its append options and whether to delete the attachment.
 */
using PriraTor.WebApps.Core.Enumerations;
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class MergeAttachmentsConfig
    {
        public string? AttachmentId { get; set; }
        public AttachmentType AttachmentType { get; set; }
        public AppendOptions AppendOptions { get; set; }
        public bool DeleteAttachment { get; set; }
    }
    public class MergeAttachmentsProcessorStage: IProcessorStage
    {
        /// <summary>
        /// Unique identifier for this worker instance
        /// </summary>
        public Guid Id { get; set; }

        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
        /// <summary>
        /// Starts as an empty list, so a stage without entries gives zero configs rather than null.
        /// </summary>
        public List<MergeAttachmentsConfig> Configs { get; set; } = new List<MergeAttachmentsConfig>();
    }
}
