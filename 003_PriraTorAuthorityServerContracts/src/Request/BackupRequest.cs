/*
 * Carries the fields needed to create a backup. Configuration and ScheduleConfiguration are typed
 * objects here, while the Backup model keeps the configuration and schedule as JSON strings.
 * ScheduleConfiguration names its kind in Type and has Hour, Day and Date slots.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class BackupRequest
    {
        public string Name { set; get; }
        public string Location { set; get; }
        public string NotificationEmailAddress { set; get; }
        public bool SendSuccessEmails { set; get; }
        public Configuration Configuration { set; get; }
        public ScheduleConfiguration ScheduleConfiguration { set; get; }
        public int RunLimit { set; get; }
    }

    public class Configuration
    {
        public List<string> Items { set; get; }
        public bool AllItems { set; get; }
    }

    public class ScheduleConfiguration
    {
        public string Type { set; get; }
        public int Hour { get; set; }
        public int Day { get; set; }
        public int Date { get; set; }
    }  
}
