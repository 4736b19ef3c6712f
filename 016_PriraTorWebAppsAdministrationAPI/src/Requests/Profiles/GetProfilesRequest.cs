/*
 * Carries the paging, filter and sort inputs for a MediatR query that returns one page of user
 * profiles as a GetUserProfilesResponse.
 */
using PriraTor.WebApps.Administration.API.Models.Profiles;
using JetBrains.Annotations;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
    public class GetProfilesRequest : IRequest<GetUserProfilesResponse>
    {
        /// <summary>
        /// Filter and sort default to empty strings, but callers may still pass null explicitly,
        /// and nothing here checks the values.
        /// </summary>
        public GetProfilesRequest(int skip, int take, [CanBeNull] string filter = "", [CanBeNull] string sort = "")
        {
            Skip = skip;
            Take = take;
            Filter = filter;
            Sort = sort;
        }
        public int Skip { get; set; }
        public int Take { get; set; }
        public string Filter { get; set; }
        public string Sort { get; set; }
    }
}
