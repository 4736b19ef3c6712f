using MediatR;
using PriraTor.WebApps.Web.API.Models.Users;

namespace PriraTor.WebApps.Web.API.Request.Users
{
  /// <summary>
  /// Wraps the posted search model so MediatR can route it to its handler.
  /// </summary>
  public class ExecuteUserSearchRequest : IRequest<UserSearchResponseModel>
  {
    public UserSearchRequestModel Model { get; }

    public ExecuteUserSearchRequest(UserSearchRequestModel model)
    {
      Model = model;
    }
  }
}
