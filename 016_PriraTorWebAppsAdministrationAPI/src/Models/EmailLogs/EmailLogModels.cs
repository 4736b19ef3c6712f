/*
 * Models for email logs. One entry records the success flag, source and source id, recipients,
 * sender, subject, response text and creation time. A filter carries a search term and a sort key.
 * The response carries a total count, a page size and the log entries, which start as an empty
 * list.
 */
namespace PriraTor.WebApps.Administration.API.Models.EmailLogs;

public class EmailLogModel
{
    public bool Success { get; set; }
    public string Source { get; set; }
    public string SourceId { get; set; }
    public string To { get; set; }
    public string CC { get; set; }
    public string From { get; set; }
    public string Subject { get; set; }
    public string Response { get; set; }
    public DateTimeOffset Created { get; set; }
}

public class GetEmailLogsFilter
{
    public string Term { get; set; }
    public string Sort { get; set; }
}

public class GetEmailLogsResponse
{
    public int TotalCount { get; set; }
    public int PageSize { get; set; }
    public List<EmailLogModel> Logs { get; set; } = new List<EmailLogModel>();
}
