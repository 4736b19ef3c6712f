/*
 * Handles a delete request by passing only its FileId to the recycling service, and turns any
 * failure into an unsuccessful response instead of letting the exception reach the sender.
 */
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;
using PriraTor.WebApps.Indexing.Services; 
using MediatR; 
using Serilog; 

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling.Handlers;

public class DeleteItemRequestHandler : IRequestHandler<DeleteItemRequest, DeleteItemResponse>
{
    private readonly IRecyclingService _recyclingService;
    /// <summary>
    /// Captured once per type from Serilog's static Log, so the logger in place when this class is
    /// first used is the one kept.
    /// </summary>
    private static readonly ILogger Logger = Log.ForContext<DeleteItemRequestHandler>();

    public DeleteItemRequestHandler(IRecyclingService recyclingService)
    {
        _recyclingService = recyclingService;
    }

    public async Task<DeleteItemResponse> Handle(DeleteItemRequest request, CancellationToken cancellationToken)
    {
        var response = new DeleteItemResponse();
        
        try
        {
            await _recyclingService.DeleteFile(request.FileId, cancellationToken);
            
            response.Success = true;
        }
        catch (Exception e)
        {
            // Every exception, cancellation included, lands here, so callers must check Success
            // rather than expect a throw; the exception message travels back in Response.
            Logger.Error(e, "An error occured while attempting to delete the file");
            
            response.Success = false;
            response.Response = e.Message;
        }

        return response;
    }
}
