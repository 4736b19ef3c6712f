using System;

namespace PriraTor.WebApps.Util.Filter.Data
{
    /// <summary>
    /// Current server-local time on the 24-hour clock, so 13:05:09 renders as 130509.
    /// </summary>
    public class TimeFilterMember : IFilterPrimitive<DateTimeOffset>, IFilterStringable
    {
        public string Name { get; } = "time";

        public string DisplayName => "Time";

        public DateTimeOffset Value => DateTimeOffset.Now;

        public override string ToString()
        {
            return Value.ToString("HHmmss");
        }

    }
}
