/*
 * Asks MediatR for a stored report by id; the response holds the report stream and a name, and
 * disposing the response disposes that stream.
 */
using System;
using System.IO;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class DownloadReportRequest : IRequest<DownloadReportResponse>
{
    public Guid ReportId { get; set; }

    public DownloadReportRequest(Guid reportId)
    {
        ReportId = reportId;
    }
}

public class DownloadReportResponse : IDisposable
{
    public Stream Report { get; set; }

    public string Name { get; set; }

    public void Dispose()
    {
        // The null-conditional call lets a response with no stream be disposed without throwing.
        Report?.Dispose();
    }
}
