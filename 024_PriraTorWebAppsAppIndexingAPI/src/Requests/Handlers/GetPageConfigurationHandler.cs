/*
 * Builds the configuration model for one indexing page. Handle calls guard, which requires
 * PageView permission and an existing page and throws otherwise. It then maps the page with an
 * AutoMapper instance that turns capture fields into their ids and fields into configuration
 * objects through the factory. After mapping, setPermissions adds flags for the extra page
 * operations the user may perform. Capture.ScanProfiles is then replaced with the list that
 * getScanProfiles resolves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Feature.ScanProfiles;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class GetPageConfigurationHandler : IRequestHandler<GetPageConfigurationRequest, IndexingPageConfiguration>
{
	private readonly IPermissionsService _authz;
	private readonly IPageManagementService _pageService;
	private readonly IMapper _mapper;
	private readonly IFieldConfigurationFactory _configurationFactory;
	private readonly IScanProfileService _scanProfileService;

	/// <summary>
	/// The mapper is built per instance because the Field map calls _configurationFactory from a
	/// lambda. The constructor must therefore assign that field before calling createMapper.
	/// </summary>
	private IMapper createMapper() => new MapperConfiguration(expression =>
	{
		expression.CreateMap<IIndexingPage, IndexingPageConfiguration>()
			.ForMember(configuration => configuration.Capture, configurationExpression =>
			{
				// Capture is mapped from the whole page, which uses the IIndexingPage to
				// CaptureConfiguration map below.
				configurationExpression.MapFrom(page => page);
			})
			.ForMember(configuration => configuration.Fields, configurationExpression =>
			{
				configurationExpression.MapFrom(page => page.Fields);
			});

		expression.CreateMap<IIndexingPage, CaptureConfiguration>()
			.ForMember(capture => capture.Fields, configurationExpression =>
			{
				configurationExpression.MapFrom(page => page.Capture.Fields);
			})
			.ForMember(configuration => configuration.ScanProfiles, configurationExpression =>
			{
				configurationExpression.MapFrom(page => page.ScanProfiles);
			});

		// Each capture field becomes just its Id string.
		expression.CreateMap<ICaptureField, string>()
			.ConstructUsing(field => field.Id);

		expression.CreateMap<Field, FieldConfigurationBase>()
			.ConstructUsing(field => _configurationFactory.Create(field));
	}).CreateMapper();

	public GetPageConfigurationHandler(IPermissionsService authz, IPageManagementService pageService, IFieldConfigurationFactory configurationFactory, IScanProfileService scanProfileService)
	{
		_authz = authz;
		_pageService = pageService;
		_configurationFactory = configurationFactory;
		_scanProfileService = scanProfileService;
		_mapper = createMapper();
	}

	public async Task<IndexingPageConfiguration> Handle(GetPageConfigurationRequest request, CancellationToken cancellationToken)
	{
		IIndexingPage page = guard(request.PageId, request.User);

		var model = _mapper.Map<IndexingPageConfiguration>(page);

		setPermissions(model, request.User);

		// This overwrites the ScanProfiles the mapper copied from the page, so the resolved list
		// always wins.
		model.Capture.ScanProfiles = getScanProfiles(page.ScanProfiles).ToArray();

		return model;
	}

	/// <summary>
	/// Each flag is added only when authorized, so a missing key means the user lacks that
	/// operation; the three checks are independent.
	/// </summary>
	private void setPermissions(IndexingPageConfiguration model, IPrincipal user)
	{
		if (_authz.Authorize(user, IndexingResource.ForPage(model.Id), IndexingOperations.Page.ManagePage))
		{
			model.Permissions.Add("manage", true);
		}

		if (_authz.Authorize(user, IndexingResource.ForPage(model.Id), IndexingOperations.Page.Overview))
		{
			model.Permissions.Add("overview", true);
		}

		if (_authz.Authorize(user, IndexingResource.ForPage(model.Id), IndexingOperations.Page.Search))
		{
			model.Permissions.Add("search", true);
		}
	}

	private IIndexingPage guard(string pageId, IPrincipal user)
	{
		// A missing permission and a missing page both throw the same InvalidOperationException,
		// so callers cannot tell them apart.
		if (!_authz.Authorize(user, IndexingResource.ForPage(pageId), IndexingOperations.Page.PageView))
		{
			throw new InvalidOperationException();
		}

		IIndexingPage? page = _pageService.GetPages().GetPage<IIndexingPage>(pageId);

		if (page == null)
		{
			throw new InvalidOperationException();
		}

		return page;
	}

	/// <summary>
	/// Yields at most one profile id. For example, none configured and a default exists gives that
	/// default's id; none configured and no default gives an empty sequence; configured [a, b]
	/// gives [a].
	/// </summary>
	private IEnumerable<Guid> getScanProfiles(IEnumerable<Guid>? configuredProfiles)
	{
		// A null configuration is treated the same as an empty one.
		Guid[] profileIds = configuredProfiles?.ToArray() ?? Array.Empty<Guid>();

		var defaultProfile = _scanProfileService.GetScanProfiles().FirstOrDefault(p => p.Default);

		if (!profileIds.Any() && defaultProfile != null)
		{
			return new[] { defaultProfile.Id };
		}

		return profileIds.Take(1);
	}
}
