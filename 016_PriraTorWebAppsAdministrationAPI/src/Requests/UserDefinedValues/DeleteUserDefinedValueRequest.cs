/*
 * A MediatR request with no result that names, by Guid, the user-defined value to delete.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.UserDefinedValues;

public class DeleteUserDefinedValueRequest(Guid userDefinedValueId) : IRequest
{
    public Guid UserDefinedValueId { get; set; } = userDefinedValueId;
}
