using System;

namespace PriraTor.WebApps.Util.Filter.Data
{
    /// <summary>
    /// Current server-local time. "hh" is 12-hour, so 13:05:09 renders as 010509.
    /// </summary>
    public class TimeFilterMember : IFilterPrimitive<DateTimeOffset>, IFilterStringable
    {
        public string Name { get; } = "time";

        public string DisplayName => "Time";

        public DateTimeOffset Value => DateTimeOffset.Now;

        public override string ToString()
        {
            return Value.ToString("hhmmss");
        }

    }
}
