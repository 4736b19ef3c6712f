/*
 * A single schedule kind, Daily, which is also the default value.
 */
namespace PriraTor.RestSync.Api.Models;

public enum ScheduleTypes
{
    Daily
}
