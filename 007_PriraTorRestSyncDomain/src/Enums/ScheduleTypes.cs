/*
 * Schedule kinds; Daily is the only value and so also the default.
 */
namespace PriraTor.RestSync.Domain.Enums;

public enum ScheduleTypes
{
    Daily = 0
}
