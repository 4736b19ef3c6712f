/*
 * Brief view of one user: display name, id, email and role names.
 */
namespace PriraTor.WebApps.Web.API.Models.Users
{
    public class UserSummaryModel
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public string Email { get; set; }
        public string[] Roles { get; set; }
    }
}
