/*
 * Tests a server connection from a submitted address and optional authentication. It rejects an
 * address that is not absolute, maps any authentication to the service type, and asks the service
 * for routes. Success means only that no exception was thrown. Every exception is logged and
 * turned into a failed result carrying its message.
 */
using AutoMapper;
using PriraTor.WebApps.Integrations.PriraTor;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers
{
    internal class TestConnectionRequestHandler : IRequestHandler<TestConnectionRequest, Models.Integrations.PriraTor.PriraTorServerTestResult>
    {
        /// <summary>
        /// Shared static mapper combining both administration profiles, so authentication models
        /// and their OAuth options map together.
        /// </summary>
        private static readonly IMapper Mapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile<PriraTorAdministrationProfile>();
            expression.AddProfile<OAuthAdministrationProfile>();
        }).CreateMapper();
        
        private readonly IPriraTorServerService _service;
        private readonly ILogger _logger = Log.ForContext<TestConnectionRequestHandler>();

        public TestConnectionRequestHandler(IPriraTorServerService service)
        {
            _service = service;
        }

        public async Task<Models.Integrations.PriraTor.PriraTorServerTestResult> Handle(TestConnectionRequest request, CancellationToken cancellationToken)
        {
            try
            {
                var address = request.Model.Address;
                // A relative or malformed address fails without calling the service.
                if (!Uri.TryCreate(address, UriKind.Absolute, out var uriAddress))
                {
                    return new Models.Integrations.PriraTor.PriraTorServerTestResult
                    {
                        IsSuccess = false,
                        Reason = "Target address is not valid"
                    };
                }
                
                // Missing authentication passes null to the service.
                var authenticationBase = request.Model.Authentication == null ? null : Mapper.Map<AuthenticationBase>(request.Model.Authentication);

                // The returned routes are discarded; the call serves only as a probe.
                await _service.GetRoutes(uriAddress, request.Model.IgnoreSslErrors, cancellationToken, authenticationBase);
                return new Models.Integrations.PriraTor.PriraTorServerTestResult { IsSuccess = true };
            }
            catch (Exception e)
            {
                _logger.Information(e,"Test has failed. Returning error result");
                return new Models.Integrations.PriraTor.PriraTorServerTestResult
                {
                    IsSuccess = false,
                    Reason = e.Message
                };
            }
        }
    }
}
