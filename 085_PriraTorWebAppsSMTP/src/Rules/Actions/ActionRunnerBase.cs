/*
 * Base class for typed action runners. The untyped Run checks that the action is of the runner's
 * type T and forwards it to the typed overload, and any other action type throws
 * InvalidOperationException. Subclasses supply the typed run and the quota check. Delete builds a
 * successful result with the Deleted resolution and no capture.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.SMTP.Rules.Actions;

public abstract class ActionRunnerBase<T> : IActionRunner<T> where T : IAction
{
    public async Task<IActionResult> Run(IAction action, IActionContext context, CancellationToken cancellationToken)
    {
        if (action is T t)
        {
            return await Run(t, context, cancellationToken);
        }

        throw new System.InvalidOperationException($"Action {action.GetType()} is not valid for this runner");
    }

    public abstract Task<IActionResult> Run(T action, IActionContext context, CancellationToken cancellationToken);

    public abstract Task<bool> ConsumesQuota(IAction ruleAction);

    protected static IActionResult Delete(T action) =>
        new ActionResult { Status = ActionStatus.Success, Resolution = ActionResolution.Deleted };
}
