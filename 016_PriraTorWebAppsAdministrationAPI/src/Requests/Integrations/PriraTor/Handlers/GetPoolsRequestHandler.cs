/*
 * Returns the pools from cached settings together with the instances they reference, both
 * converted by a shared AutoMapper mapper.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using MediatR;
using Models = PriraTor.WebApps.Administration.Infrastructure.Models;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers {
    public class GetPoolsRequestHandler : IRequestHandler<GetPoolsRequest, GetPoolsResponse> {
        private readonly SettingsManager _settingsManager;

        /// <summary>
        /// Built once for the type from the administration profile and shared by all handler
        /// instances.
        /// </summary>
        private static IMapper Mapper = createMapper();
        private static IMapper createMapper() {
            var config = new MapperConfiguration(expression => {
                expression.AddProfile<AdministrationPriraTorServerProfile>();
            });
            return config.CreateMapper();
        }

        public GetPoolsRequestHandler(SettingsManager settingsManager) {
            _settingsManager = settingsManager;
        }

        /// <summary>
        /// Reads only cached settings, so it runs synchronously inside Task.FromResult.
        /// </summary>
        public Task<GetPoolsResponse> Handle(GetPoolsRequest request, CancellationToken cancellationToken) {
            var pools = _settingsManager.Cached.PriraTorServerPool;         

            // Member ids from all pools, with null lists treated as empty, are de-duplicated and
            // joined to cached servers, so unmatched ids drop out and shared servers appear once.
            return Task.FromResult(new GetPoolsResponse {
                Pools = Mapper.Map<Pool[]>(pools),
                Instances = Mapper.Map<Instance[]>(
                        pools.SelectMany(p => p.Members ?? Enumerable.Empty<Guid>()).Distinct()
                     .Join(
                         _settingsManager.Cached.PriraTorServer,
                         s => s, 
                         instance => instance.Id, 
                         (s, instance) => instance)
                    )
            });
        }
    }
}
