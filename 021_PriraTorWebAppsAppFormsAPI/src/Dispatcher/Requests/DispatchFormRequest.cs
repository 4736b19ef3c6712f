/*
 * Pairs the route's form id, stored as PageId, with the posted dispatch payload for a MediatR
 * handler that returns DispatchFormResponse.
 */
using PriraTor.WebApps.App.Forms.API.Dispatcher.Models;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Dispatcher.Requests
{
    public class DispatchFormRequest : IRequest<DispatchFormResponse>
    {
        public string PageId { get; }
        public DispatchRequestPayload Payload { get; }

        public DispatchFormRequest(string formId, DispatchRequestPayload payload)
        {
            PageId = formId;
            Payload = payload;

        }
    }
}
