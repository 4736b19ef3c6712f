/*
 * Converts a Chilkat CkDateTime to a DateTime, asking Chilkat for local or UTC ticks and tagging
 * the result with the matching DateTimeKind.
 */
using System;
using Chilkat;

namespace ImapConnector.Imap;

internal static class CkDateTimeExtensions
{
    public static DateTime AsLocalDateTime(this CkDateTime date)
    {
        var dateTime = date.GetAsDateTimeTicks(true);
        return new DateTime(dateTime, DateTimeKind.Local);
    }

    public static DateTime AsUtcDateTime(this CkDateTime date)
    {
        var dateTime = date.GetAsDateTimeTicks(false);
        return new DateTime(dateTime, DateTimeKind.Utc);
    }
}
