/*
 * Defines a handler for saved-form summaries and the PageSummary shape. Its Handle always returns
 * an empty array without consulting the session service, the permissions service or the mapper.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.App.Forms.API.Models;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Models;
using MediatR;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Sessions;
using ISessionService = PriraTor.WebApps.Forms.Sessions.ISessionService;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public class GetSavedFormsRequestHandler(
    ISessionService sessionService,
    IPermissionsService authz,
    ILogger<GetSavedFormsRequestHandler> logger) : IRequestHandler<GetSavedFormsRequest, FormSummary[]>
{
    /// <summary>
    /// Built once in the static initializer and shared by all handler instances; AutoMapper maps
    /// members by matching names.
    /// </summary>
    private static readonly IMapper _mapper = createMapper();
    private readonly ISessionService _sessionService = sessionService;
    private readonly IPermissionsService _authz = authz;
    private readonly ILogger<GetSavedFormsRequestHandler> _logger = logger;

    private static IMapper createMapper()
    {
        var mapConfig = new MapperConfiguration(c =>
        {
            // Lets any Instant member on the source types become a DateTimeOffset on the summary,
            // through NodaTime's conversion with a zero offset.
            c.CreateMap<NodaTime.Instant, DateTimeOffset>().ConvertUsing(instant => instant.ToDateTimeOffset());
            c.CreateMap<IAppPage, PageSummary>();
            c.CreateMap<IForm, FormSummary>();
        });

        return mapConfig.CreateMapper();
    }

    public async Task<FormSummary[]> Handle(GetSavedFormsRequest message, CancellationToken cancellationToken)
    {
        return Array.Empty<FormSummary>();
    }

}

/// <summary>
/// Destination for IAppPage in the shared mapper; Type, Name and Id are filled from source members
/// of the same names.
/// </summary>
public class PageSummary
{
    public string Type { get; set; }

    public string Name { get; set; }

    public string Id { get; set; }
}
