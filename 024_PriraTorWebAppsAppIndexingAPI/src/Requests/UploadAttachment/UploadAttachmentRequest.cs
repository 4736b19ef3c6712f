/*
 * Carries the target item id and the uploaded form file to the upload handler, which answers with
 * an UploadAttachmentResponseModel reporting success or a rejection message.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.App.Indexing.API.Requests.UploadAttachment
{
    public class UploadAttachmentRequest : IRequest<UploadAttachmentResponseModel>
    {
        public IFormFile Attachment { get; set; }

        public UploadAttachmentRequest(Guid itemId, IFormFile attachment)
        {
            ItemId = itemId;
            Attachment = attachment;
        }

        public Guid ItemId { get; set; }
    }
}
