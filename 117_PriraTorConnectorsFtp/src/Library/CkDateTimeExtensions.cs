/*
 * Extension methods that turn a Chilkat CkDateTime into a .NET DateTime tagged Local or Utc, built
 * from Chilkat's ticks for that kind.
 */
using Chilkat;

namespace PriraTor.Connectors.Ftp.Library;

internal static class CkDateTimeExtensions
{
    public static DateTime AsLocalDateTime(this CkDateTime date) => 
        new(date.GetAsDateTimeTicks(true), DateTimeKind.Local);

    public static DateTime AsUtcDateTime(this CkDateTime date) =>
        new(date.GetAsDateTimeTicks(false), DateTimeKind.Utc);
}
