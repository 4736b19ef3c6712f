/*
 * Builds a new SecurityTrustee by copying only the Id and AccessLevel of a SecurityUserSetting.
 */
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Common;

internal static class SecurityTrusteeMapper
{
    public static SecurityTrustee Map(SecurityUserSetting input) =>
        new()
        {
            Id          = input.Id,
            AccessLevel = input.AccessLevel,
        };
}
