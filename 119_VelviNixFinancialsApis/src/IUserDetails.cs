/*
 * Holds one user from SearchUserListAsync; its six properties match UserSearchFields by name, and
 * AccountDisabled is the only bool.
 */
namespace VelviNix.FinancialsApis
{
    public interface IUserDetails
    {
        string Portal { get; set; }

        string UserId { get; set; }

        string GivenName { get; set; }

        string FamilyName { get; set; }

        string Email { get; set; }

        bool AccountDisabled { get; set; }
    }
}
