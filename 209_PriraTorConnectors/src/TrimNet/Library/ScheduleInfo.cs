/*
 * Copies the name and uri of a TRIM.SDK schedule into a plain object; a null schedule gives null
 * instead of an empty object.
 */
using System;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class ScheduleInfo
    {
        internal static ScheduleInfo? FromSchedule(TRIM.SDK.Schedule? schedule)
        {
            if (schedule == null)
            {
                return null;
            }

            var schedule_info = new ScheduleInfo
            {
                Name = schedule.Name,
                Uri = schedule.Uri.Value,
            };

            return schedule_info;
        }

        public string Name { get; set; }

        public long Uri { get; set; }
    }
}
