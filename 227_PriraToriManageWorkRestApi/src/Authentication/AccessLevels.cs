/*
 * Two access levels, User and Admin, backed by integers zero and one.
 */
namespace PriraTor.iManageWork.RestApi.Authentication
{
    public enum AccessLevels
    {
        User = 0,
        Admin = 1
    }
}
