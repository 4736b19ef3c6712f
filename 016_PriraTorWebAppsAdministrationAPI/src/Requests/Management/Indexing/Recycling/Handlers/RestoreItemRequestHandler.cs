/*
 * Restores one recycled item by passing its file id, its item id and the current user's id to the
 * recycling service, then reports the outcome in the response. Any exception, including one raised
 * by cancellation, is logged and turned into Success false instead of propagating.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Util;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling.Handlers;

public class RestoreItemRequestHandler : IRequestHandler<RestoreItemRequest, RestoreItemResponse>
{
    private static readonly ILogger Logger = Log.ForContext<RecyclingService>();
    
    private readonly IRecyclingService _recyclingService;
    private readonly IPrincipal _user;

    public RestoreItemRequestHandler(IRecyclingService recyclingService, IPrincipal user)
    {
        _recyclingService = recyclingService;
        _user = user;
    }
    
    public async Task<RestoreItemResponse> Handle(RestoreItemRequest request, CancellationToken cancellationToken)
    {
        var response = new RestoreItemResponse();

        try
        {
            await _recyclingService.RestoreFile(request.FileId, request.ItemId, _user.GetUserId(), cancellationToken);
            response.Success = true;
        }
        catch (Exception e)
        {
            Logger.Error(e, "An error occured while attempting to restore the file");
            response.Success = false;
            // Only the exception message goes back to the caller; the full exception with its
            // stack is written to the log.
            response.Response = e.Message;
        }

        return response;
    }
}
