/*
 * Handles a MediatR request to advance an ID counter: it finds the counter field on the given
 * page, asks the authority server to increment that field's named counter for the current user and
 * machine, and returns the counter's output value as a string.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Integrations.AuthorityServer;
using PriraTor.WebApps.Web.Helpers.Fields;
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

public class IncrementIDCounterHandler : IRequestHandler<IncrementIDCounterRequest, string>
{
    private readonly IFieldLocatorStrategy _fieldLocator;
    private readonly IHttpContextAccessor _httpContext;
    private SettingsManager _settings;
    private IAuthorityServerService _authorityServerService;

    public IncrementIDCounterHandler(IFieldLocatorStrategy fieldLocator, SettingsManager settings, IAuthorityServerService authorityServerService, IHttpContextAccessor httpContext)
    {
        _fieldLocator = fieldLocator;
        _httpContext = httpContext;
        _settings = settings;
        _authorityServerService = authorityServerService;
    }

    public async Task<string> Handle(IncrementIDCounterRequest request, CancellationToken cancellationToken)
    {
        var field = _fieldLocator.GetField<IDCounterField>(request.PageId, request.FieldId);

        // A null identity name is sent as "Anonymous" instead of null.
        var user = _httpContext.HttpContext.User.Identity.Name ?? "Anonymous";
        // Each call creates a new Guid, so every request sends a distinct identifier along with
        // the counter name, user and machine name.
        var counter = _authorityServerService.IncrementIDCounter(field.IDCounterName, user, Environment.MachineName, Guid.NewGuid()).GetAwaiter().GetResult();

        return counter.OutputValue;
    }
}
