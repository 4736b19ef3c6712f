/*
 * Serves two user searches from one authentication service: the users API search and a user info
 * field's search from the fields API. Both build a UserSearchFilter, pass it to GetUsers, keep at
 * most the first 20 summaries, and copy id, display name and e-mail into response models. The
 * field search first looks up its field by page and field id, and the field's info type decides
 * what each result fills in. Neither method awaits anything, so each returns an already completed
 * task.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.API.Models.Users;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Fields;
using FieldUserSearchRequest = PriraTor.WebApps.Web.Requests.Fields.ExecuteUserSearchRequest;
using MediatR;

namespace PriraTor.WebApps.Web.API.Request.Users.Handlers
{
  public class ExecuteUserSearchRequestHandler : IRequestHandler<ExecuteUserSearchRequest, UserSearchResponseModel>,
    IRequestHandler<FieldUserSearchRequest, IEnumerable<UserSearchResultModel>>
  {
    private readonly IAuthenticationService _service;
    private readonly IFieldLocatorStrategy _fieldLocator;

    public ExecuteUserSearchRequestHandler(IAuthenticationService service, IFieldLocatorStrategy fieldLocator)
    {
      _service = service;
      _fieldLocator = fieldLocator;
    }
      
    public Task<UserSearchResponseModel> Handle(ExecuteUserSearchRequest request, CancellationToken cancellationToken)
    {
      // Id, role, term and e-mail pass into the filter unchanged. Take(20) below then caps the
      // response, so 35 matches come back as the first 20.
      var searchResults = _service.GetUsers(new UserSearchFilter { Id = request.Model.Id, Role = request.Model.Role, Term = request.Model.Term, Email = request.Model.Email});
      var results = new UserSearchResponseModel { Users = searchResults.Select(summary => new UserSummaryModel { Id = summary.Id, Name = summary.DisplayName, Email = summary.Email, Roles = summary.Roles }).Take(20).ToArray() };
      return Task.FromResult(results);
    }

    /// <summary>
    /// A user info field's user search (the fields API): the users whose name matches the filter, as the users API
    /// searches them, each with the value the field fills in (its info type: the user name, e-mail or display name).
    /// </summary>
    public Task<IEnumerable<UserSearchResultModel>> Handle(FieldUserSearchRequest request, CancellationToken cancellationToken)
    {
      // A missing field fails the request with a KeyNotFoundException naming the field id, before
      // any search runs.
      var field = _fieldLocator.GetField<UserInfoField>(request.PageId, request.FieldId)
                  ?? throw new KeyNotFoundException($"Unable to find field with id: {request.FieldId}");
      var users = _service.GetUsers(new UserSearchFilter { Term = request.Payload.Filter }).Take(20).Select(summary => new UserSearchResultModel
      {
        Type = "user", Id = summary.Id, Name = summary.DisplayName, Email = summary.Email,
        PopulateValue = field.InfoType switch
        {
          UserInfoField.InfoTypes.Email => summary.Email,
          UserInfoField.InfoTypes.DisplayName => summary.DisplayName,
          _ => summary.Id
        }
      });
      // ToArray runs the query here, so the cap of 20 and the info-type choice are applied before
      // the task is returned. Email and DisplayName pick those values; any other info type falls
      // back to the user id.
      return Task.FromResult<IEnumerable<UserSearchResultModel>>(users.ToArray());
    }
  }
}
