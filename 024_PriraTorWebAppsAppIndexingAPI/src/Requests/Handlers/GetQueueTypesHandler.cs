/*
 * Lists the queue types on indexing pages that the current user may view, as QueueTypeModel
 * objects. Handle walks every page from the page-management service, keeps the indexing pages
 * (optionally one by id), flattens their queue types, drops deleted ones, narrows by kind when
 * asked and then by a per-type view permission. It maps the result with an AutoMapper
 * configuration built on each call, which labels each type personal or shared.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using MediatR;
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    public class GetQueueTypesHandler : IRequestHandler<GetQueueTypes, QueueTypeModel[]>
    {
        private readonly IPageManagementService _pageManagement;
        private readonly IPermissionsService _permissions;
        private readonly IPrincipal _user;

        public GetQueueTypesHandler(IPageManagementService pageManagement, IPermissionsService permissions, IPrincipal user)
        {
            _pageManagement = pageManagement;
            _permissions = permissions;
            _user = user;
        }

        public Task<QueueTypeModel[]> Handle(GetQueueTypes request, CancellationToken cancellationToken)
        {
            // The query is deferred: later filters only add to it, and pages are enumerated when
            // the mapper iterates it. A null PageId keeps queue types from every indexing page.
            var types = _pageManagement
                .GetPages().OfType<IIndexingPage>()
                .Where(page => request.PageId == null || page.Id == request.PageId)
                .SelectMany(page => page.QueueTypes)
                .Where(type => !type.Deleted);

            if (request.Type != null)
            {
                var matchedType = getType(request.Type);
                // An unrecognized Type string gives a null matchedType, which lets every type
                // through, while "shared" keeps only objects whose runtime type is exactly
                // SharedQueueType.
                types = types.Where(type => matchedType == null || type.GetType() == matchedType);
            }

            // Each remaining type gets its own Authorize call for its queue-type resource and the
            // view operation; types that fail are dropped without raising an error.
            types = types.Where(type => _permissions.Authorize(_user, IndexingResource.ForQueueType(type.Id), "http://webapps.prirator.com/authorization/operations/indexing/queueType#view"));

            var mapper = createMapper();

            var result = mapper.Map<QueueTypeModel[]>(types);
            return Task.FromResult(result);
        }

        private IMapper createMapper()
        {
            var mapperConfiguration = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<IQueueType, QueueTypeModel>();
                // IncludeBase reuses the interface map for shared members, so only Type needs a
                // rule here; the personal map below does the same.
                cfg.CreateMap<SharedQueueType, QueueTypeModel>()
                    .IncludeBase<IQueueType, QueueTypeModel>()
                    .ForMember(model => model.Type, expression => expression.MapFrom(source => getTypeName(source)));
                cfg.CreateMap<PersonalQueueType, QueueTypeModel>()
                    .IncludeBase<IQueueType, QueueTypeModel>()
                    .ForMember(model => model.Type, expression => expression.MapFrom(source => getTypeName(source)));
            });

            return mapperConfiguration.CreateMapper();
        }

        private Type? getType(string type)
        {
            switch (type)
            {
                case "personal": return typeof(PersonalQueueType);
                case "shared": return typeof(SharedQueueType);
                default: return null;
            }
        }

        /// <summary>
        /// An IQueueType that is neither class maps to "unknown".
        /// </summary>
        private static string getTypeName(IQueueType type)
        {
            switch (type)
            {
                case PersonalQueueType _: return "personal";
                case SharedQueueType _: return "shared";
                default: return "unknown";
            }
        }
    }
}
