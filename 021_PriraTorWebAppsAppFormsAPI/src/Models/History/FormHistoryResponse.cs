using System;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;

namespace PriraTor.WebApps.App.Forms.API.Models.History
{
    // Missing from the shipped part: written from GetFormHistoryRequestHandler.

    /// <summary>
    /// A form's history, newest first, and its stored metadata.
    /// </summary>
    public class FormHistoryResponse
    {
        public Guid FormId { get; set; }

        public FormHistoryEvent[] History { get; set; }

        public MetadataItemModel[] Metadata { get; set; }
    }

    /// <summary>
    /// One event of a form's history (mapped from the read model's FormHistoryDto).
    /// </summary>
    public class FormHistoryEvent
    {
        public Guid Id { get; set; }

        public string Type { get; set; }

        public string User { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public MetadataItemModel[] Metadata { get; set; }
    }
}
