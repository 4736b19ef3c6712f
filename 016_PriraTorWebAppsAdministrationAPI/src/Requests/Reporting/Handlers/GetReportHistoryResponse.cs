/*
 * Response that pairs a list of report history items with a count.
 */
using PriraTor.WebApps.Administration.API.Models.Reporting;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public class GetReportHistoryResponse
{
    public List<ReportHistoryItem> Reports { get; set; }

    public int Count { get; set; }

}
