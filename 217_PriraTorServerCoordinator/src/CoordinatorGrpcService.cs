/*
 * Serves the coordinator's gRPC contract. Heartbeat and restart calls only write a log entry and
 * change no state, so a restart request restarts nothing here.
 */
using PriraTor.Grpc;
using Microsoft.Extensions.Logging;

namespace PriraTor.Server.Coordinator
{
    internal class CoordinatorGrpcService : ICoordinatorService
    {
        private readonly ILogger _logger;

        public CoordinatorGrpcService(ILogger logger)
        {
            _logger = logger;
        }

        public void HeartBeat()
        {
            _logger.LogInformation("HeartBeat");
        }

        public void Restart()
        {
            _logger.LogInformation("Restart");
        }
    }
}
