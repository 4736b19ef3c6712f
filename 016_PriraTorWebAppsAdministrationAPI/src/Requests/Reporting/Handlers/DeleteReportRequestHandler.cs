/*
 * Deletes one stored report by id: it looks the report up in the StorageContext, throws
 * KeyNotFoundException when it is absent, then removes it and commits.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Storage;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public class DeleteReportRequestHandler : IRequestHandler<DeleteReportRequest>
{
    public readonly StorageContext _storageContext;

    public DeleteReportRequestHandler(StorageContext storageContext)
    {
        _storageContext = storageContext;
    }

    public async Task Handle(DeleteReportRequest request, CancellationToken cancellationToken)
    {
        var report = await _storageContext.Reports.FirstOrDefaultAsync(y => y.Id == request.ReportId);

        if (report == null)
        {
            // A missing report is an error here, while the configuration delete ignores an unknown
            // id.
            throw new KeyNotFoundException($"Unable to find report with id {request.ReportId}");
        }

        _storageContext.Reports.Remove(report);

        // Remove only marks the entity as deleted; the database changes when SaveChangesAsync
        // runs.
        await _storageContext.SaveChangesAsync();
    }
}
