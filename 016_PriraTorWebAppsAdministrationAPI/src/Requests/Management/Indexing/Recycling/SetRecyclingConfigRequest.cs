/*
 * MediatR request carrying a RecyclingConfigModel; being a non-generic IRequest, its handler
 * returns no value to the sender.
 */
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;
using MediatR;


namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling;

public class SetRecyclingConfigRequest: IRequest
{
    public RecyclingConfigModel Model { get; set; }

    public SetRecyclingConfigRequest(RecyclingConfigModel model)
    {
        Model = model;
    }
}
