/*
 * Copies a TRIM SDK schedule's name and URI into a plain object, converting the URI to int; a null
 * schedule yields null rather than an exception.
 */
using System;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
	using Interop = Interop.TRIMSDK;

	public class ScheduleInfo : IScheduleInfo
	{
		public string Name { get; set; }

		public int Uri { get; set; }

		internal static ScheduleInfo FromSchedule(Interop.ISchedule schedule)
		{
			if (schedule == null)
				return null;

			return new ScheduleInfo()
			{
				Name = schedule.Name,
				Uri = Convert.ToInt32(schedule.Uri)
			};
		}
	}
}
