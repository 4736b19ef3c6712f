// Missing from the shipped part: the action-runner factory 089's SmtpModule registers over its
// Func<Type, IActionRunner>; a rule's action is run by the IActionRunner<TAction> registered for
// the action's own type.
namespace PriraTor.WebApps.SMTP.Rules;

public class ResolvingActionFactory : IActionRunnerFactory
{
    private readonly Func<Type, IActionRunner> _resolve;

    public ResolvingActionFactory(Func<Type, IActionRunner> resolve)
    {
        _resolve = resolve;
    }

    public IActionRunner Create(IAction ruleAction) =>
        _resolve(typeof(IActionRunner<>).MakeGenericType(ruleAction.GetType()));

    public TRunner Create<TRunner>() where TRunner : IActionRunner<IAction> => (TRunner)_resolve(typeof(TRunner));
}
