/*
 * Defines a delete action with no settings and its runner, which returns the base class Delete
 * result directly.
 */
using PriraTor.WebApps.Administration.Infrastructure.SmtpRules.Actions;

namespace PriraTor.WebApps.SMTP.Rules.Actions;

public class DeleteAction : IAction
{ }

public class DeleteActionRunner : ActionRunnerBase<DeleteAction>
{
    public override Task<IActionResult> Run(DeleteAction action, IActionContext context,
        CancellationToken cancellationToken)
    {
        return Task.FromResult(Delete(action));
    }

    /// <summary>
    /// Deleting never counts against quota.
    /// </summary>
    public override Task<bool> ConsumesQuota(IAction ruleAction) => Task.FromResult(false);
}
