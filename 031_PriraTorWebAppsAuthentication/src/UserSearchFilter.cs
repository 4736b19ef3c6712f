// Written for the build: the search filter that callers hand to IAuthenticationService.GetUsers as
// new UserSearchFilter { Id = ..., Role = ..., Term = ... } (indexing notifications, the forms and
// monitoring permission executors); only the interface was shipped.
namespace PriraTor.WebApps.Authentication
{
    public class UserSearchFilter : IUserSearchFilter
    {
        public string Term { get; set; }

        public string Role { get; set; }

        public string Id { get; set; }

        public string Email { get; set; }

        public string Name { get; set; }

        public int Limit { get; set; }
    }
}
