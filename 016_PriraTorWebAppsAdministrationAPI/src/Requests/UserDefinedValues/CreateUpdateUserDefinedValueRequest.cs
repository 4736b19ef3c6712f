/*
 * A MediatR request that carries one user-defined value model; its handler replies with that
 * value's Guid id.
 */
using PriraTor.WebApps.Administration.API.Models.UserDefinedValues;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.UserDefinedValues;

public class CreateUpdateUserDefinedValueRequest(UserDefinedValueModel model) : IRequest<Guid>
{
    public UserDefinedValueModel Model { get; set; } = model;
}
