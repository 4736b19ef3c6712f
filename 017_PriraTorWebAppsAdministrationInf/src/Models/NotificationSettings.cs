/*
 * Holds the notification mail settings: SMTP connection details, check intervals, reminder, digest
 * and summary schedules, and on/off switches. The object is read from and written to XML. The
 * EmailUrl field is hidden from the serializer and reaches XML only through EmailUrlForXml, which
 * normalises the trailing slash on output. GetMailAddress builds the sender address, using caller
 * values where given and the stored SMTP defaults otherwise.
 */
using System.Net.Mail;
using System.Xml.Serialization;
using NodaTime;

namespace PriraTor.WebApps.Administration.Infrastructure.Models;

public class NotificationSettings
{
    /// <summary>
    /// Serialized under the element name EmailUrl, so the XML keeps that name while the normalising
    /// logic sits in this wrapper.
    /// </summary>
    [XmlElement("EmailUrl")] public string EmailUrlForXml {
        get
        {
            // A null or empty URL is written as an empty element instead of a lone slash.
            if (string.IsNullOrEmpty(EmailUrl))
            {
                return string.Empty;
            }
            
            return EmailUrl.EndsWith("/") ? $"{EmailUrl.TrimEnd('/')}/" : EmailUrl + "/";
        }
        // Stores the text exactly as read; the slash is fixed only when the value is written out
        // again.
        set => EmailUrl = value; //Required for deserialization
    }

    /// <summary>
    /// Hidden from the serializer so the URL is not written twice.
    /// </summary>
    [XmlIgnore]
    public string EmailUrl;

    public string SmtpHostName { get; set; } //SMTP host name
    public string SmtpPort { get; set; } //SMTP port 
    public string SmtpUsername { get; set; } //SMTP username 
    public string SmtpPassword { get; set; } //SMTP password 
    public string SmtpFromAdddress { get; set; } //SMTP from address 
    public string SmtpFromName { get; set; } //SMTP from name 
    public bool IgnoreSslErrors { get; set; } //Ignore SSL errors
    public SmtpSecurity SmtpSecurity { get; set; }
    public int CheckPendingInterval { get; set; } = 60; //timer interval for next run
    public int CheckRejectedInterval { get; set; } = 60; //timer interval for next run
    public string TemplateDirectory { get; set; } //html templates

    // Reminder settings
    public string[] RemindDays { get; set; } = { };
    /// <summary>
    /// NodaTime time of day with no date or zone; defaults to 09:00.
    /// </summary>
    public LocalTime RemindTime { get; set; } = new(9, 0); //remind time
    // Digest settings
    public string[] DigestDays { get; set; } = { };
    public LocalTime DigestTime { get; set; } = new(9, 0); //digest time
    // Notification settings
    public bool NotificationsEnabled { get; set; } = true;
    public bool RemindersEnabled { get; set; } = true;
    public bool DigestEnabled { get; set; } = true;

    /// <summary>
    /// Picks the address and the display name independently: a null or empty argument falls back to
    /// the stored value. For example, GetMailAddress(null, "Ops") uses SmtpFromAdddress with the
    /// name "Ops". The MailAddress constructor throws if the chosen address is null, empty or badly
    /// formed.
    /// </summary>
    public MailAddress GetMailAddress(string? inputFromAddress = null, string? inputFromName = null)
    {
        string? displayName = null;
        string? fromAddress = null;
        
        if (!string.IsNullOrEmpty(inputFromAddress))
        {
            fromAddress = inputFromAddress;
        }
        else
        {
            fromAddress = SmtpFromAdddress;
        }
        
        if (!string.IsNullOrEmpty(inputFromName))
        {
            displayName = inputFromName;
        } else
        {
            displayName = SmtpFromName;
        }
        
        return new MailAddress(fromAddress, displayName);
    }
    
    public bool RiaNotificationsEnabled { get; set; } = true;
    public bool DfaNotificationsEnabled { get; set; } = true;
    
    // Summary settings
    public string[] IntraySummaryDays { get; set; } = { };
    public LocalTime IntraySummaryTime { get; set; } = new(9, 0);
    public bool IntraySummaryEnabled { get; set; } = true;
}
