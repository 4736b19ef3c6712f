/*
 * Contract for sending a mail message asynchronously, with cancellation.
 */
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Forms;

public interface IEmailSender
{
    Task Send(MailMessage message, CancellationToken cancellationToken);
}
