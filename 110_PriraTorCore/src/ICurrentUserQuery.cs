/*
 * Exposes the current user's identity through a single read-only property.
 */
using PriraTor.Core.Common.Identity;

namespace PriraTor.Core;

public interface ICurrentUserQuery
{
    UserIdentity CurrentUser { get; }
}
