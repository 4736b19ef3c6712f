/*
 * Runs the two licence filters against a hand-built action context whose services hold a licence
 * manager with nothing loaded. The API filter sets an UnlicensedResult, and the page filter
 * redirects to the licence status page. An action marked IgnoreLicense is left with no result, so
 * it would run.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.License;
using PriraTor.WebApps.License.Filters;

namespace WebApps.Tests.LicenseFilters;

/// <summary>
/// Without a licence loaded the licensed actions refuse; only actions marked IgnoreLicense run.
/// </summary>
public class LicenseFilterTests
{
    private static ActionExecutingContext context(string action)
    {
        // The only licence manager the filters can reach is the one in the request services.
        var services = new ServiceCollection().AddSingleton<ILicenseManager, NoLicenceLoaded>().BuildServiceProvider();
        var http = new DefaultHttpContext { RequestServices = services };
        // The descriptor points at the real controller method, so attributes on it, such as
        // IgnoreLicense, can be seen through its MethodInfo.
        var descriptor = new ControllerActionDescriptor { MethodInfo = typeof(SampleController).GetMethod(action)! };
        var actionContext = new ActionContext(http, new RouteData(), descriptor);
        return new ActionExecutingContext(actionContext, new List<IFilterMetadata>(), new Dictionary<string, object?>(), new SampleController());
    }

    [Fact]
    public void An_api_action_answers_403_without_a_licence()
    {
        var executing = context(nameof(SampleController.Licensed));

        new LicensedApi("RIA").OnActionExecuting(executing);

        // Setting a result in OnActionExecuting stops the action from running; here that result is
        // UnlicensedResult.
        Assert.IsType<UnlicensedResult>(executing.Result);
    }

    [Fact]
    public void A_page_action_is_sent_to_the_licence_status_page_without_a_licence()
    {
        var executing = context(nameof(SampleController.Licensed));

        new LicensedAttribute("DFA").OnActionExecuting(executing);

        var redirect = Assert.IsType<RedirectToRouteResult>(executing.Result);
        Assert.Equal("License", redirect.RouteValues!["controller"]);
        Assert.Equal("Status", redirect.RouteValues["action"]);
    }

    [Fact]
    public void An_action_marked_IgnoreLicense_runs_without_a_licence()
    {
        var executing = context(nameof(SampleController.Exempt));

        new LicensedApi("RIA").OnActionExecuting(executing);

        // A null result leaves the action free to run, since the filter returned without setting
        // one.
        Assert.Null(executing.Result);
    }

    public class SampleController : Controller
    {
        public IActionResult Licensed() => Ok();

        [IgnoreLicense]
        public IActionResult Exempt() => Ok();
    }

    /// <summary>
    /// The state of the licence manager when no licence file has been loaded.
    /// </summary>
    private class NoLicenceLoaded : ILicenseManager, ILicenseStatus
    {
        public void Load(Stream stream) => throw new NotSupportedException();
        public PriraTor.WebApps.Licensing.License License => null;
        public ILicenseQuota LicenseQuota => null;
        /// <summary>
        /// Status is the object itself, so every status flag below is false and the licence counts
        /// as neither found nor valid.
        /// </summary>
        public ILicenseStatus Status => this;
        public string HostName => "web01";
        public bool TryGetModule(string name, out PriraTor.WebApps.Licensing.Module module)
        {
            // No module is ever found, matching a manager with no licence.
            module = null;
            return false;
        }

        public bool Signed => false;
        public bool Expired => false;
        public bool CorrectHost => false;
        public bool Demonstration => false;
        public bool Valid => false;
        public bool Found => false;
    }
}
