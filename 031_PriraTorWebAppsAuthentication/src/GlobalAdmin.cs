using System.Security.Claims;

namespace PriraTor.WebApps.Authentication
{
    /// <summary>
    /// The built-in "admin" user every provider signs in while an admin password is configured.
    /// </summary>
    public static class GlobalAdmin
    {
        public const string UserName = "admin";

        public const string AdministratorRole = "http://norvetra.prirator.com.au/security/roles/administrator";

        /// <summary>
        /// An authenticated principal named "admin" in the administrator role, issued by the
        /// given service type.
        /// </summary>
        public static ClaimsPrincipal Create(string serviceType)
        {
            var claims = new[]
            {
                new Claim(ClaimTypes.Name, UserName),
                new Claim(ClaimTypes.NameIdentifier, UserName),
                new Claim(ClaimTypes.Role, AdministratorRole)
            };

            return new ClaimsPrincipal(new ClaimsIdentity(claims, serviceType, ClaimTypes.Name, ClaimTypes.Role));
        }
    }
}
