/*
 * Tests one condition against a stored message and its parsed MIME content.
 */
using System.Threading.Tasks;
using MimeKit;

namespace PriraTor.WebApps.SMTP.Rules
{
    public interface IConditionRunner
    {
        Task<bool> Run(ReceivedMessage message, MimeMessage mime);
    }
}
