/*
 * A parameterless MediatR request whose handler returns all user-defined value definitions as
 * models.
 */
using PriraTor.WebApps.Administration.API.Models.UserDefinedValues;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.UserDefinedValues;

public class GetUserDefinedValuesRequest : IRequest<List<UserDefinedValueModel>>
{
    public GetUserDefinedValuesRequest()
    {
    }
}
