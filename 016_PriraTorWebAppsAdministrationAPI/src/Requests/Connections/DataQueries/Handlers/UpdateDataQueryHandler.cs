/*
 * Replaces one cached connection data query with a newly mapped copy of the request payload, then
 * saves the settings. It returns 404 when the id is unknown and 409 when another query already
 * uses the name, ignoring case.
 */
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries.Handlers
{
    public class UpdateDataQueryHandler : IRequestHandler<UpdateDataQueryRequest>
    {
        private readonly SettingsManager _settingsManager;
        /// <summary>
        /// The AutoMapper configuration with ConnectionsProfile is built once and shared by every
        /// handler instance.
        /// </summary>
        private static readonly IMapper Mapper = createMapper();

        static IMapper createMapper() =>
            new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<ConnectionsProfile>();
            }).CreateMapper();

        public UpdateDataQueryHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }
        
        public async Task Handle(UpdateDataQueryRequest request, CancellationToken cancellationToken)
        {
            var model = request.Payload;
            // The payload id is overwritten with the request's id. This lets the name check below
            // exclude the query being updated.
            model.Id = request.DataQueryId;
            
            var connections = _settingsManager.Cached.ConnectionDataQueries; 
            // The lookup uses the request id. A missing entity throws before any name check or
            // change.
            var entity = connections.FirstOrDefault(r => r.Id == request.DataQueryId);
            if (entity == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }
            
            // Names are compared after ToLower. For example, renaming query 5 from "Sales" to
            // "sales" is allowed, but it conflicts if query 7 is named "SALES".
            if (connections.Any(y => y.Name.ToLower() == model.Name.ToLower() && y.Id != model.Id))
            {
                throw new HttpResponseException(HttpStatusCode.Conflict);
            }

            // The entry is replaced at its existing index, so its position in the list stays the
            // same. Because the mapping targets a new ConnectionDataQuery, any property that is
            // not mapped from DataQuery ends up with its default value.
            var index = connections.IndexOf(entity);
            connections[index] = Mapper.Map<DataQuery, ConnectionDataQuery>(model, new ConnectionDataQuery());
            await _settingsManager.Save();

        }
    }
}
