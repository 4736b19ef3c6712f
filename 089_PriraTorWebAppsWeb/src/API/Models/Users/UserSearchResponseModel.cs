/*
 * Result of a user search: the matching users as summaries.
 */
namespace PriraTor.WebApps.Web.API.Models.Users
{
    public class UserSearchResponseModel
    {
        public UserSummaryModel[] Users { get; set; }
    }
}
