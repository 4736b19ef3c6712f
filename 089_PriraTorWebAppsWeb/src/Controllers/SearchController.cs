/*
 * Shows the search page and runs searches posted as JSON. The page only carries the starting term
 * to the view, while ExecuteSearch wraps the posted model in a mediator search request and returns
 * its response.
 */
using System.Net;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.Web.Models.Apps.Dashboard;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;

namespace PriraTor.WebApps.Web.Controllers
{
    /// <summary>
    /// The class policy applies to every action, in addition to the [Authorize] on each action.
    /// </summary>
    [Authorize(Policy = "NorvetraAuthorize")]
    [Route("search")]
    public class SearchController : Controller
    {
        private readonly IMediator _mediator;
        private readonly SettingsModel _settingsModel;

        /// <summary>
        /// The logger is injected but not stored; the settings model is kept in a field.
        /// </summary>
        public SearchController(IMediator mediator, ILogger<SearchController> logger, SettingsModel settingsModel)
        {
            _mediator = mediator;
            _settingsModel = settingsModel;
        }

        [HttpGet]
        [Route("")]
        [Authorize]
        public IActionResult Search(string term = "")
        {
            var searchModel = new SearchModel { Term = term };
            return View(searchModel);
        }

        [HttpPost]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SearchRequestResponse), Description = "Search executed successfully")]
        [SwaggerResponse(HttpStatusCode.Unauthorized, typeof(void), Description = "Not authorised to search this/these resources")]
        [Route("execute")]
        [Authorize]
        public async Task<IActionResult> ExecuteSearch([FromBody] SearchRequestModel request)
        {
            // The posted model goes into the search request unchanged, and the response is
            // returned as 200 OK.
            var response = await _mediator.Send(new SearchRequest(request));
            return Ok(response);
        }
    }
}
