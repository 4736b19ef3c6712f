/*
 * Finds, for each requested device, the latest Timestamp among the capture quota rows recorded for
 * it, and returns device id and time pairs.
 */
using PriraTor.WebApps.Administration.Storage;

using MediatR;

using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Capture.Throughput.Queries;

public class LastCaptureActivityForDeviceQueryHandler : IRequestHandler<LastCaptureActivityForDeviceQuery,IEnumerable<KeyValuePair<Guid,DateTimeOffset?>>>
{

    private readonly StorageContext _storageContext;

    public LastCaptureActivityForDeviceQueryHandler(
        StorageContext storageContext)
    {
        _storageContext = storageContext;
    }

    public async Task<IEnumerable<KeyValuePair<Guid, DateTimeOffset?>>> Handle(LastCaptureActivityForDeviceQuery request, CancellationToken cancellationToken)
    {
        // The ids are copied to a list, which the Contains filter below runs against in the
        // database query.
        var deviceIds = request.Devices.ToList();

        var captures = await _storageContext.CaptureQuotas.AsNoTracking().Where(y => deviceIds.Contains(y.Device)).ToListAsync();

        List<KeyValuePair<Guid,DateTimeOffset?>> res = [];
        // Devices with no rows form no group, so they are left out of the result rather than
        // paired with null.
        foreach (var group in captures.GroupBy(d => d.Device))
        {
            var max = group.Max(y => y.Timestamp);
            res.Add(new KeyValuePair<Guid, DateTimeOffset?>(group.Key,max));
        }

        return res;
    }
}
