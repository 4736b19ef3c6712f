/*
 * Intray line items: each describes a file with its size and creation time, the page and queue it
 * belongs to with the queue's status, its MIME type and its notes. IntrayModel simply groups an
 * array of these lines.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using System;

namespace PriraTor.WebApps.Web.Models.Intray
{
    public class IntrayLineModel
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The size is held in a long, so files above the int range still fit.
        /// </summary>
        public long FileSize { get; set; }

        public DateTimeOffset Created { get; set; }

        public string PageId { get; set; }

        public string PageName { get; set; }

        public Guid QueueId { get; set; }

        public string QueueName { get; set; }

        public string QueueStatus { get; set; }

        public string MimeType { get; set; }

        public ItemNote[] Notes { get; set; }
    }

    public class IntrayModel
    {
        public IntrayLineModel[] Items { get; set; }
    }
}
