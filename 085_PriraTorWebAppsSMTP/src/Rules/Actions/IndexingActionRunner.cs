// Written for the build: the runner 089's SmtpModule registers for a rule's indexing action (IndexingAction:
// send the message's files to an indexing queue). Creating indexing items from a message was not shipped with
// the SMTP part, so the runner refuses the action; the rule executor reports that as the action's failure.
using PriraTor.WebApps.Administration.Infrastructure.SmtpRules.Actions;

namespace PriraTor.WebApps.SMTP.Rules.Actions;

public class IndexingActionRunner : ActionRunnerBase<IndexingAction>
{
    public override Task<IActionResult> Run(IndexingAction action, IActionContext context, CancellationToken cancellationToken) =>
        throw new NotSupportedException("Sending a message to an indexing queue was not shipped with the SMTP part");

    /// <summary>
    /// An indexing capture would count against the quota.
    /// </summary>
    public override Task<bool> ConsumesQuota(IAction ruleAction) => Task.FromResult(true);
}
