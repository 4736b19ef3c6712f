using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Web.API.Models.Users;
using MediatR;

namespace PriraTor.WebApps.Web.API.Request.Users.Handlers
{
  public class ExecuteUserSearchRequestHandler : IRequestHandler<ExecuteUserSearchRequest, UserSearchResponseModel>
  {
    private readonly IAuthenticationService _service;

    public ExecuteUserSearchRequestHandler(IAuthenticationService service)
    {
      _service = service;
    }
      
    /// <summary>
    /// Runs synchronously and returns a completed task. The cancellation token is not observed.
    /// </summary>
    public Task<UserSearchResponseModel> Handle(ExecuteUserSearchRequest request, CancellationToken cancellationToken)
    {
      var searchResults = _service.GetUsers(new UserSearchFilter { Id = request.Model.Id, Role = request.Model.Role, Term = request.Model.Term, Email = request.Model.Email});
      // Only the first 20 matches in service order are returned. Take runs after the projection,
      // so no more than 20 summaries are enumerated.
      var results = new UserSearchResponseModel { Users = searchResults.Select(summary => new UserSummaryModel { Id = summary.Id, Name = summary.DisplayName, Email = summary.Email, Roles = summary.Roles }).Take(20).ToArray() };
      return Task.FromResult(results);
    }
  }
}
