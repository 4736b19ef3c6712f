/*
 * Finds the id of the item that comes right after or right before a given item in its queue,
 * ordered by Order, after the request filter is applied. GetQueryAsync loads the reference item,
 * narrows a no-tracking query to the same queue, and keeps only items with a strictly greater
 * Order (IsNext) or a strictly smaller one. It then sorts ascending or descending so that Handle
 * takes the nearest neighbour, or returns null when none is left.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
	public partial class GetNextItemIdByOrderRequestHandler : IRequestHandler<GetNextItemIdByOrderRequest, Guid?>
	{
		private async Task<IQueryable<ItemDto>> GetQueryAsync(GetNextItemIdByOrderRequest request)
		{
			// FirstAsync throws when CurrentItemId matches no item, so an unknown id fails here
			// instead of yielding null.
			var reference = await _read.Items
				.Where(i => i.Id == request.CurrentItemId)
				.FirstAsync();

			var query = _read.Items
				.AsNoTracking()
				.Where(i => i.Queue.Id == request.QueueId);

			query = FilterQueryGenerator.Apply(query, request.Filter);

			// The comparison is strict, so items that share the reference Order are skipped in
			// both directions.
			query = query.Where(i =>
				(reference.Order < i.Order && request.IsNext) ||
				(reference.Order > i.Order && !request.IsNext));

			query = request.IsNext
				? query = query.OrderBy(i => i.Order)
				: query = query.OrderByDescending(i => i.Order);

			return query;
		}

		public async Task<Guid?> Handle(GetNextItemIdByOrderRequest request, CancellationToken cancellationToken)
		{
			IQueryable<ItemDto> query = await GetQueryAsync(request);
			ItemDto? item = await query.FirstOrDefaultAsync(cancellationToken);
			if (item == null) return null;
			var nextItemId = item.Id;
			return nextItemId;
		}

	}
}
