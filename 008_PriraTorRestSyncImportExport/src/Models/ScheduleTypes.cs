/*
 * Schedule kinds; Daily is the only member declared.
 */
namespace PriraTor.RestSync.ImportExport.Models;

public enum ScheduleTypes
{
    Daily = 0
}
