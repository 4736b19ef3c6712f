/*
 * Lists a page's templates for the injected principal. A permission check runs first and throws
 * InvalidOperationException when the principal may not view the page's forms. Then the template
 * service loads all templates for the page, and a shared AutoMapper instance turns them into
 * TemplateSummary values. The principal comes from the constructor, not from the request.
 */
namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

using System.Security.Principal;
using AutoMapper;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Forms.Templates;
using PriraTor.WebApps.Forms.Templates.Queries;
using MediatR;
using Microsoft.Extensions.Logging;
using Models;

public class GetTemplatesRequestHandler : IRequestHandler<GetTemplatesRequest, TemplateSummary[]>
{
    private readonly ILogger<GetTemplatesRequestHandler> _logger;
    private readonly IPermissionsService _authz;
    private readonly ITemplateService _templateService;
    private readonly IPrincipal _user;
    
    public GetTemplatesRequestHandler(
        IPermissionsService authz,
        ITemplateService templateService,
        IPrincipal user,
        ILogger<GetTemplatesRequestHandler> logger)
    {
        _authz = authz;
        _templateService = templateService;
        _user = user;
        _logger = logger;
    }
    
    /// <summary>
    /// Built once and shared by all handler instances; it maps ITemplate to TemplateSummary by
    /// matching member names.
    /// </summary>
    private static readonly IMapper _mapper = createMapper();

    private static IMapper createMapper()
    {
        var cfg = new MapperConfiguration(b =>
        {
            b.CreateMap<ITemplate, TemplateSummary>();
        });

        return cfg.CreateMapper();
    }


    public async Task<TemplateSummary[]> Handle(GetTemplatesRequest message, CancellationToken ct)
    {
        // Runs before the load, so an unauthorized caller triggers no template query.
        guard(message);
        
        _logger.LogDebug("Getting templates for page");
        
        var templates = await _templateService.GetAll(message.PageId, ct);
        
        _logger.LogDebug("Mapping templates to model");
        return _mapper.Map<TemplateSummary[]>(templates);
    }

    private void guard(GetTemplatesRequest message)
    {
        _logger.LogDebug("Checking for page permissions for {pageId}", message.PageId);
        // The check pairs a forms resource scoped to this page id with the view operation string.
        if (!_authz.Authorize(_user, FormsResource.ForPage(message.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#view"))
            throw new InvalidOperationException();
    }
}
