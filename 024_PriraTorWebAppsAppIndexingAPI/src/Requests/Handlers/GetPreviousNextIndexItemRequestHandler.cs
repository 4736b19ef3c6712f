/*
 * Turns a previous/next request into a GetNextItemIdByOrderRequest carrying the same item, queue,
 * filter and direction, and sends it through the mediator. When a non-empty id comes back, the
 * response carries it as NextItemId; otherwise the handler returns null rather than an empty
 * response.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Indexing.API.Requests;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
	public class GetPreviousNextIndexItemRequestHandler : IRequestHandler<GetPreviousNextIndexItemRequest, GetPreviousNextIndexItemResponse>
	{
		private readonly IMediator _mediator;

		public GetPreviousNextIndexItemRequestHandler(IMediator mediator)
		{
			_mediator = mediator;
		}

		public async Task<GetPreviousNextIndexItemResponse> Handle(GetPreviousNextIndexItemRequest request, CancellationToken cancellationToken)
		{
			var response = new GetPreviousNextIndexItemResponse();

			var orderRequest = new GetNextItemIdByOrderRequest
			{
				CurrentItemId = request.ItemId,
				Filter = request.Filter,
				IsNext = request.IsNext,
				QueueId = request.QueueId
			};

			var item = await _mediator.Send(orderRequest, cancellationToken);

			// Guid.Empty is treated the same as no result.
			if (item.HasValue && item != System.Guid.Empty)
			{
				response.NextItemId = item;
				return response;
			}

			return null;
		}
	}
}
