/*
 * Finds the id of the next waiting item in a queue for the calling user, excluding the current
 * item. Candidates are items that are unclaimed or claimed by that user, optionally narrowed by a
 * text filter and by processor state. Both `sortAndFilterItems` (which also receives the current
 * item id) and the fallback `orderItems` read the same base query. The first id either one yields
 * is returned, or null when neither yields one.
 */
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using PriraTor.WebApps.Administration.Contracts.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Seedwork;
using PriraTor.WebApps.API.Seedwork;
using PriraTor.WebApps.App.Indexing.API.Builders.Impl;
using PriraTor.WebApps.App.Indexing.API.Exceptions;
using PriraTor.WebApps.App.Indexing.API.Seedwork;
using PriraTor.WebApps.App.Indexing.API.Services;
using PriraTor.WebApps.App.Indexing.API.Services.LabelGeneration;
using PriraTor.WebApps.Core.Authorization;
using PriraTor.WebApps.Indexing.CQRS.Commands;
using PriraTor.WebApps.Indexing.CQRS.Queries;
using PriraTor.WebApps.Indexing.Domain;
using PriraTor.WebApps.Indexing.Domain.Contracts;
using PriraTor.WebApps.Indexing.Domain.ExportConfigurations;
using PriraTor.WebApps.Indexing.Domain.Options;
using PriraTor.WebApps.Indexing.Domain.Queues;
using PriraTor.WebApps.Indexing.Domain.Templates;
using PriraTor.WebApps.Indexing.Domain.Transactions;
using PriraTor.WebApps.Indexing.Hubs;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Queries;
using PriraTor.WebApps.Util;
using Polly;
using System.Linq.Expressions;
using PriraTor.WebApps.Indexing.Services;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    public partial class GetNextItemIdByOrderRequestHandler : IRequestHandler<GetNextItemIdByOrderRequest, Guid?>
    {
        public async Task<Guid?> Handle(GetNextItemIdByOrderRequest request, CancellationToken cancellationToken)
        {
            GetPreviousNextIndexItemResponse response = new GetPreviousNextIndexItemResponse();

            var currentQueue = request.QueueId;

            // The user id lets items already claimed by this same user stay selectable alongside
            // unclaimed ones.
            var destUserId = _user.GetUserId();

            var baseQuery = _context.Items.AsNoTracking().Include(dto => dto.Claimed)
                .Where(y =>
                    y.QueueId == currentQueue && (int) y.Status == (int) ItemStatus.Waiting &&
                    y.Id != request.CurrentItemId
                )
                .Where(y => y.Claimed == null || y.Claimed.UserId == destUserId);

            // The filter matches as a substring against the file name or any metadata value, e.g.
            // "inv" matches a file named "invoice_a.pdf".
            if (!request.Filter.IsNullOrWhitespace())
            {
                baseQuery = baseQuery.Include(dto => dto.File).Include(dto => dto.MetadataValues).Where(i =>
                    EF.Functions.Like(i.File.Name, String.Format("%{0}%", request.Filter)) ||
                    i.MetadataValues.Any(mdv =>
                        EF.Functions.Like(mdv.FieldValue, String.Format("%{0}%", request.Filter))));
            }

            // Items with no processors or preprocessors pass, since `All` over an empty collection
            // is true.
            if (request.CheckNoRunningProcessors)
            {
                baseQuery = baseQuery.Where(y => (int) y.Status == (int) ItemStatus.Waiting
                                                 && y.ProcesorsV2.All(p => p.Status != ItemStatus.Running)
                                                 && y.PreProcessors.All(p =>
                                                     p.Status != ItemStatus.Running && p.Status != ItemStatus.PreProcessing &&
                                                     p.Status != ItemStatus.PreProcessVerifying &&
                                                     p.Status != ItemStatus.PreProcessWaiting)
                );
            }

            // Sorting by override is requested only when `SortByOverride` holds text.
            var doSort = !string.IsNullOrEmpty(request.SortByOverride);

            var availableItems =
                await sortAndFilterItems(baseQuery, request.QueueId, request.CurrentItemId, request.IsNext,
                    request.SortByOverride, doSort);

            // `FirstOrDefaultAsync` over non-nullable Guids yields `Guid.Empty` when nothing
            // matches, which is why the check below compares against `Guid.Empty` rather than
            // null.
            var nextItem = await availableItems.Select(y => y.Id).FirstOrDefaultAsync();

            if (nextItem != Guid.Empty)
            {
                return nextItem;
            }

            // The fallback gets no current item id, yet the current item stays excluded because
            // `baseQuery` already filters it out.
            var orderedItems = await orderItems(baseQuery, currentQueue, request.IsNext, request.SortByOverride);

            var firstItem = await orderedItems.Select(y => y.Id).FirstOrDefaultAsync();

            if (firstItem != Guid.Empty)
            {
                return firstItem;
            }

            // Null tells the caller that no eligible item exists in the queue under these filters.
            return default(Guid?);
        }
    }
}
