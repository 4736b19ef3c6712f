using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.SMTP.Rules
{
    /// <summary>
    /// Implements the process for executing a specific rule action
    /// </summary>
    public interface IActionRunner<TAction> : IActionRunner where TAction : IAction
    {
        /// <summary>
        /// Run the rule action process
        /// </summary>
        /// <param name="action"> The rule action </param>
        /// <param name="context"> The pipeline object </param>
        Task<IActionResult> Run(TAction action, IActionContext context, CancellationToken cancellationToken);
    }
}
