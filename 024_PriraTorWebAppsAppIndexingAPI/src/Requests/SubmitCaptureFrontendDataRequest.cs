/*
 * Passes the posted form and the id of a capture frontend to a handler that answers with an array
 * of metadata item models.
 */
using System;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using Microsoft.AspNetCore.Http;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class SubmitCaptureFrontendDataRequest : IRequest<MetadataItemModel[]>
    {
        public SubmitCaptureFrontendDataRequest(Guid frontendId,
            IFormCollection form)
        {
            FrontendId = frontendId;
            Form = form;
        }

        public Guid FrontendId { get; }

        public IFormCollection Form { get; }
    }
}
