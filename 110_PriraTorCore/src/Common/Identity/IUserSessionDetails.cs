/*
 * Holds a user identity together with the session's LDAP host and base DN.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Common.Identity;

public interface IUserSessionDetails
{
    UserIdentity User { get; }
    string LdapHost { get; }
    string BaseDn { get; }
}
