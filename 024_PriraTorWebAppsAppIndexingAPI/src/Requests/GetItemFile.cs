/*
 * MediatR request that locates an item's file by page, queue, item and file id and is answered
 * with a TempFileActionResult. FileId is declared nullable, but the constructor always assigns it
 * a value. An internal response class pairs a temporary file with its MIME type.
 */
using System;
using PriraTor.WebApps.Seedwork.API.ActionResults;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetItemFile : IRequest<TempFileActionResult>
    {
        public GetItemFile(string pageId, Guid queueId, Guid itemId, Guid fileId)
        {
            PageId = pageId;
            QueueId = queueId;
            FileId = fileId;
            ItemId = itemId;
        }

        public string PageId { get; }
        public Guid QueueId { get; }
        public Guid ItemId { get; }
        public Guid? FileId { get; }
    }

    internal class GetItemFileResponse
    {
        public ITemporaryFile Data { get; internal set; }
        public string Mime { get; internal set; }
    }
}
