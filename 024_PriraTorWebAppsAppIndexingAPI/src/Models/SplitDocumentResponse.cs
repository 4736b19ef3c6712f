/*
 * Result of splitting a document: the new item's id and name, plus an action URL.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class SplitDocumentResponse
    {
        public Guid SplitDocumentItemId { get; set; }
        public string SplitDocumentName { get; set; }
        public string ActionUrl { get; set; }
    }
}
