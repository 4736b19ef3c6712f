/*
 * Action result that writes a 403 response with a message naming the unlicensed module, by
 * building an ObjectResult and delegating execution to it.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.License.Filters
{
    public class UnlicensedResult : IActionResult
    {
        private readonly string _module;

        public UnlicensedResult(string module)
        {
            _module = module;
        }

        public Task ExecuteResultAsync(ActionContext context)
        {
            return new ObjectResult($"Module {_module} unlicensed")
            {
                StatusCode = 403
            }.ExecuteResultAsync(context);
        }
    }
}
