using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.SMTP.Rules
{
    public interface IActionRunner
    {
        /// <summary>
        /// Run the rule action process
        /// </summary>
        /// <param name="action"> The rule action </param>
        /// <param name="context"> The pipeline object </param>
        Task<IActionResult> Run(IAction action, IActionContext context, CancellationToken cancellationToken);

        /// <summary>
        /// Returns true if the action will consume some quota if it runs successfully 
        /// </summary>
        /// <param name="ruleAction"> The rule action </param>
        Task<bool> ConsumesQuota(IAction ruleAction);
    }
}
