/*
 * Carries a report configuration id through MediatR to build an indexing report sheet;
 * ConfigurationId is a read-only alias that always returns the same id.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

public class GenerateIndexingReportRequest : IRequest<IndexingReportSheet>
{
    public Guid ReportConfigurationId { get; set; }

    // The name the report handler reads it by.
    public Guid ConfigurationId => ReportConfigurationId;

    public GenerateIndexingReportRequest(Guid reportConfigId)
    { 
        ReportConfigurationId = reportConfigId;
    }
}
