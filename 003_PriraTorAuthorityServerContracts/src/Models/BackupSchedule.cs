/*
 * Models three schedule shapes that share an Hour: daily, weekly (adds Day) and monthly (adds
 * Date). BackupSchedule holds one reference to each shape.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class DailySchedule
    {
        public int Hour { get; set; }
    }
    public class WeeklySchedule
    {
        public int Hour { get; set; }
        public int Day { set; get; }
    }
    public class MonthlySchedule
    {
        public int Hour { get; set; }
        public int Date { set; get; }
    }

    public class BackupSchedule
    {
        public DailySchedule Daily { get; set; }
        public WeeklySchedule Weekly { get; set; }
        public MonthlySchedule Monthly { get; set; }
    }    
}
