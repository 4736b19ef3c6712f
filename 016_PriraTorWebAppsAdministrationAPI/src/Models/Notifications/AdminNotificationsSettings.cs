/*
 * Settings for administrator email: SMTP connection and sender details, a link URL, check
 * intervals, a template directory, and schedules for reminders, digests and in-tray summaries,
 * each with its own enable flag.
 */
using System.ComponentModel.DataAnnotations;
using PriraTor.WebApps.Administration.Infrastructure.Models;

namespace PriraTor.WebApps.Administration.API.Models.Notifications
{
    public class AdminNotificationsSettings
    {
        public string? SmtpHostName { get; set; }
        public int SmtpPort { get; set; }
        public SmtpSecurity SmtpSecurity { get; set; }
        public string? SmtpUsername { get; set; }
        public string? SmtpPassword { get; set; }
        public string? SmtpFromAdddress { get; set; }
        public string? SmtpFromName { get; set; }
        public bool IgnoreSslErrors { get; set; }

        public string? EmailUrl { get; set; }

        public int CheckPendingInterval { get; set; }
        public int CheckRejectedInterval { get; set; }

        public string? TemplateDirectory { get; set; }

        /// <summary>
        /// Schedule times are plain strings and are not parsed here, so their format is checked
        /// only by whatever reads them.
        /// </summary>
        public string? ReminderTime { get; set; }

        /// <summary>
        /// Each day list starts as an empty array, so an unset schedule has no days rather than
        /// null.
        /// </summary>
        public string[] ReminderDays { get; set; } = [];

        public string? TestEmailAddress { get; set; }

        public string? DigestTime { get; set; }

        public string[] DigestDays { get; set; } = [];

        public bool NotificationsEnabled { get; set; }

        public bool RemindersEnabled { get; set; }

        public bool DigestEnabled { get; set; }

        /// <summary>
        /// These two flags default to true, while every other enable flag here defaults to false.
        /// </summary>
        public bool RiaNotificationsEnabled { get; set; } = true;

        public bool DfaNotificationsEnabled { get; set; } = true;

        public string? IntraySummaryTime { get; set; }

        public string[] IntraySummaryDays { get; set; } = [];

        public bool IntraySummaryEnabled { get; set; }
    }
}
