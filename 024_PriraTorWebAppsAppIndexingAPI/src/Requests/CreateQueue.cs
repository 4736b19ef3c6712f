/*
 * MediatR request that wraps a CreateQueueRequestModel payload as given and is answered with
 * QueueDetails.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;


namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class CreateQueue : IRequest<QueueDetails>
    {
        public CreateQueue(CreateQueueRequestModel payload)
        {
            Payload = payload;
        }

        public CreateQueueRequestModel Payload { get; }
    }
}
