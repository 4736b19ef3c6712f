/*
 * MediatR request that records one capture against a throughput pool. The handler loads the pool,
 * throws if it does not exist, builds a capture tied to the pool's id, user, device, file and unit
 * count, stores it through the repository and returns the new capture's id.
 */
using PriraTor.WebApps.Capture.Devices;
using PriraTor.WebApps.Capture.Throughput.Domain;
using PriraTor.WebApps.FileManagement;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Capture.Throughput.Commands;

public static class RecordCapture
{
    /// <summary>
    /// Units defaults to 1, so a caller that omits it records a single unit for the capture.
    /// </summary>
    public class Request(PoolId poolId, DeviceId device, FileId file, string user, int units = 1) : IRequest<CaptureId>
    {
        public PoolId PoolId { get; } = poolId;
        public DeviceId Device { get; } = device;
        public FileId File { get; } = file;
        public string User { get; } = user;
        public int Units { get; } = units;
    }
        
    public class Handler(IThroughputRepository repository) : IRequestHandler<Request, CaptureId>
    {
        /// <summary>
        /// The logger is tagged with the Handler type so its debug entries can be traced to this
        /// command.
        /// </summary>
        private readonly ILogger _logger = Log.ForContext<Handler>();
            
        public async Task<CaptureId> Handle(Request request, CancellationToken cancellationToken)
        {
            var pool = await repository.Get(request.PoolId);

            if (pool is null)
                throw new InvalidOperationException("Pool could not be found");
                 
            _logger.Debug("Pool {poolId} not expired. Creating capture", pool.Id);

            // The capture takes pool.Id from the loaded pool, so it is only created once the
            // lookup has succeeded.
            var capture = Domain.Capture.Create(pool.Id, request.User, request.Device, request.File, request.Units);

            await repository.Create(capture);

            _logger.Debug("Created capture record {captureId}", capture.Id);

            return capture.Id;
        }
    }
}
