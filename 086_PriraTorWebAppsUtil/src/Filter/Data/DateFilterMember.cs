/*
 * Supplies the current server-local date as a filter value. It is re-read on every access and
 * rendered as yyyyMMdd, with no separators.
 */
using System;

namespace PriraTor.WebApps.Util.Filter.Data
{
    public class DateFilterMember : IFilterPrimitive<DateTimeOffset>, IFilterStringable
    {
        public DateTimeOffset Value => DateTimeOffset.Now;

        public string Name { get; } = "date";

        public string DisplayName => "Date";

        public override string ToString()
        {
            return Value.ToString("yyyyMMdd");
        }
    }
}
