/*
 * Exposes the current user and the configured LDAP host and base DN from an AppContext as
 * IUserSessionDetails, reading them afresh on every property access rather than caching them.
 */
namespace PriraTor.Core.Common.Identity
{
    public class UserSessionDetailsAdaptor : IUserSessionDetails
    {
        private readonly AppContext _appContext;

        public UserSessionDetailsAdaptor(AppContext app_context)
        {
            _appContext = app_context;
        }

        public UserIdentity User => _appContext.CurrentUser;

        public string LdapHost => _appContext.AppConfig.LDAPHostPort;

        public string BaseDn => _appContext.AppConfig.LDAPBaseDN;
    }
}
