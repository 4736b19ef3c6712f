/*
 * Lists the fields for SearchUserListAsync, one per IUserDetails property, alphabetical and valued
 * 0 to 5.
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
    public enum UserSearchFields
    {
        AccountDisabled,
        Email,
        FamilyName,
        GivenName,
        Portal,
        UserId
    }
}
