/*
 * Supplies the current UTC time as a filter value, re-read on every access and rendered in the
 * round-trip ISO 8601 "O" format.
 */
using System;

namespace PriraTor.WebApps.Util.Filter.Data
{
    internal class NowFilterMember : IFilterPrimitive<DateTimeOffset>, IFilterStringable
    {
        public string Name => "now";

        public string DisplayName => "Now";

        public DateTimeOffset Value => DateTimeOffset.UtcNow;

        public override string ToString()
        {
            return Value.ToString("O");
        }
    }
}
