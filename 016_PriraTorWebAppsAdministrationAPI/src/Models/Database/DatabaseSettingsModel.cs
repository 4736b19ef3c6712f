/*
 * Database maintenance settings: the reorganise schedule, a flag to reorganise today, and optional
 * offsets for the last reorganise and for midnight.
 */
namespace PriraTor.WebApps.Administration.API.Models.Database;

public class DatabaseSettingsModel
{
    public string ReorganiseSchedule { get; set; }
    public bool ReorganiseToday { get; set; }
    public DateTimeOffset? LastReorganised { get; set; }
    public DateTimeOffset? MidnightDateTimeOffset { get; set; }
}
