using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using MediatR;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.Handlers
{
    /// <summary>
    /// Get available queue types
    /// </summary>
    public class GetQueueTypesRequestHandler : IRequestHandler<GetQueueTypesRequest, QueueTypeModel[]>
    {
        private readonly IPageManagementService _pageManagement;
        public GetQueueTypesRequestHandler(IPageManagementService pageManagement)
        {
            _pageManagement = pageManagement;
        }
        public Task<QueueTypeModel[]> Handle(GetQueueTypesRequest request, CancellationToken cancellationToken)
        {
            // Isolate required indexing pages if requested
            var pages = _pageManagement.GetPages()
                .OfType<IIndexingPage>()
                .Where(page => request.PageId == null || page.Id == request.PageId);
            
            // Unpack all accessible non-deleted queue types across retrieved pages
            var types = pages
                .SelectMany(page => page.QueueTypes)
                .Where(type => !type.Deleted);

            // Reduce to a specific queue type if requested
            if (request.Type != null)
            {
                // An unrecognised type name maps to null, which the filter below treats as no
                // restriction.
                var matchedType = getType(request.Type);
                // Exact runtime type comparison, so subclasses of the shared or personal queue
                // types are excluded.
                types = types.Where(type => matchedType == null || type.GetType() == matchedType);
            }

            // Map to the resultset model
            return Task.FromResult(createMapper().Map<QueueTypeModel[]>(types));
        }

        /// <summary>
        /// Create a local mapper
        /// </summary>
        private IMapper createMapper()
        {
            // The configuration is rebuilt on every request.
            var config = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<IQueueType, QueueTypeModel>();
                // The derived maps inherit the base map and only override Type, so the model
                // carries the lowercase name.
                cfg.CreateMap<SharedQueueType, QueueTypeModel>()
                    .IncludeBase<IQueueType, QueueTypeModel>()
                    .ForMember(model => model.Type, expression =>
                        expression.MapFrom(source => getTypeName(source)));
                cfg.CreateMap<PersonalQueueType, QueueTypeModel>()
                    .IncludeBase<IQueueType, QueueTypeModel>()
                    .ForMember(model => model.Type, expression =>
                        expression.MapFrom(source => getTypeName(source)));
            });
            return config.CreateMapper();
        }

        /// <summary>
        /// Get a configuration-based type based on reported type name
        /// </summary>
        private Type getType(string type)
        {
            // Names match case-sensitively, so "Personal" is unrecognised and applies no type
            // filter.
            return type switch
            {
                "personal" => typeof(PersonalQueueType),
                "shared" => typeof(SharedQueueType),
                _ => null
            };
        }

        /// <summary>
        /// Get the string name of a queue type
        /// </summary>
        private static string getTypeName(IQueueType type)
        {
            // Names here must stay in step with getType so the filter and the reported name agree.
            return type switch
            {
                PersonalQueueType => "personal",
                SharedQueueType => "shared",
                _ => "unknown"
            };
        }
    }
}
