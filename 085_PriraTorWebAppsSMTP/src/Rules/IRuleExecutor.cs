/*
 * Applies a context's rules to one received message and returns a RuleResult, with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.SMTP.Rules
{
    public interface IRuleExecutor
    {
        Task<RuleResult> Execute(ReceivedMessage message, IRuleContext context, CancellationToken cancellationToken);
    }
}
