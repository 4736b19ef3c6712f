/*
 * Defines the mail-sending contract: a test send built from supplied settings, plus three ways to
 * send a message, each reporting success as a bool.
 */
using System.Net.Mail;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using MimeKit;

namespace PriraTor.WebApps.Util.Smtp;

public interface ISmtpService
{
    Task<bool> SendTestEmail(string toAddress, NotificationSettings settings);
    Task<bool> SendEmail(string to, string subject, string body);
    Task<bool> SendEmail(MimeMessage message);
    Task<bool> SendEmail(MailMessage message, string source = null, string sourceId = null);
}
