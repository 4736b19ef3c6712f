/*
 * Restores several recycled items. It first looks up, in one read-only query, the file each
 * requested item belongs to, then calls the recycling service for each file and item pair in turn.
 * The lookup runs outside the try block, so a failing query propagates to the caller, while any
 * failure during restoring is logged and reported as an unsuccessful response.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling.Handlers;

public class RestoreItemsRequestHandler : IRequestHandler<RestoreItemsRequest, RestoreItemResponse>
{
    private static readonly ILogger Logger = Log.ForContext<RecyclingService>();

    private readonly IndexingReadContext _readContext;
    private readonly IRecyclingService _recyclingService;
    private readonly IPrincipal _user;

    public RestoreItemsRequestHandler(
        IRecyclingService recyclingService, IPrincipal user, IndexingReadContext readContext
    )
    {
        _recyclingService = recyclingService;
        _user = user;
        _readContext = readContext;
    }

    public async Task<RestoreItemResponse> Handle(RestoreItemsRequest request, CancellationToken cancellationToken)
    {
        // Ids with no matching item drop out of the list; with an empty request or no matches the
        // loop does nothing and Success is still true.
        var filePairs = await _readContext.Items.Include(dto => dto.File).AsNoTracking()
            .Where(y => request.ItemIds.Contains(y.Id))
            .Select(y => new {FileId = y.File.Id, ItemId = y.Id}).ToListAsync();

        var response = new RestoreItemResponse();
        try
        {
            // Restores run one at a time; the first exception stops the loop, and items restored
            // before it are not undone here.
            foreach (var filePair in filePairs)
            {
                await _recyclingService.RestoreFile(
                    filePair.FileId,
                    filePair.ItemId,
                    _user.GetUserId(),
                    cancellationToken);
            }
        
            response.Success = true;
        }
        catch (Exception e)
        {
            Logger.Error(e, "An error occured while attempting to restore the items");
            response.Success = false;
            response.Response = e.Message;
        }

        return response;
    }
}
