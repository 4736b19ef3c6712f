/*
 * Condition runner that matches every message, returning a completed true result without
 * inspecting the message.
 */
using System.Threading.Tasks;
using MimeKit;

namespace PriraTor.WebApps.SMTP.Rules.Conditions;

public class AllConditionRunner : IConditionRunner
{
    public Task<bool> Run(ReceivedMessage message, MimeMessage mime)
    {
        return Task.FromResult(true);
    }
}
