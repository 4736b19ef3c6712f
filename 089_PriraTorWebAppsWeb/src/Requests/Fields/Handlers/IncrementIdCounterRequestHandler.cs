/*
 * Handles an IncrementIdCounterRequest. It locates the ID counter field on the requested page and
 * asks the authority server service to increment the counter named by that field. It returns the
 * output value reported by that service.
 */
namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

using System;
using System.Threading;
using System.Threading.Tasks;
using Administration.Fields;
using Administration.Infrastructure;
using Helpers.Fields;
using Integrations.AuthorityServer;
using MediatR;
using Microsoft.AspNetCore.Http;

public class IncrementIdCounterRequestHandler : IRequestHandler<IncrementIdCounterRequest, string>
{
    private SettingsManager _settings;
    private IAuthorityServerService _authorityServerService;
    private readonly IFieldLocatorStrategy _fieldLocator;
    private readonly IHttpContextAccessor _httpContext;

    public IncrementIdCounterRequestHandler(IFieldLocatorStrategy fieldLocator,
        SettingsManager settings, IAuthorityServerService authorityServerService,
        IHttpContextAccessor httpContext)
    {
        _fieldLocator = fieldLocator;
        _httpContext = httpContext;
        _settings = settings;
        _authorityServerService = authorityServerService;
    }

    public async Task<string> Handle(IncrementIdCounterRequest request, CancellationToken cancellationToken)
    {
        var fieldData = _fieldLocator.GetField<IDCounterField>(request.PageId, request.FieldId);

        // When the identity carries no name, the counter is incremented under "Anonymous".
        var user = _httpContext.HttpContext.User.Identity.Name ?? "Anonymous";

        // Each call passes the machine name and a fresh Guid alongside the counter name and user.
        // The task is waited on synchronously with GetAwaiter().GetResult(), so a failure surfaces
        // as its own exception rather than wrapped in an AggregateException.
        var result = _authorityServerService.IncrementIDCounter(fieldData.IDCounterName,
            user, Environment.MachineName, Guid.NewGuid()).GetAwaiter().GetResult();

        return result.OutputValue;
    }
}
