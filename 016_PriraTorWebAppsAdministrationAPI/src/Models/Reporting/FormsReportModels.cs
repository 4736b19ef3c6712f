/*
 * A forms report sheet is an array of lines, and each line describes one form with its optional
 * submission, token and user contact details, status, timestamps and page.
 */
namespace PriraTor.WebApps.Administration.API.Models.Reporting;

public class FormsReportSheet
{
    public FormsReportLine[] Lines { get; set; }
}

public class FormsReportLine
{
    public Guid FormId { get; set; }
    public Guid? SubmissionId { get; set; }
    public string? Token { get; set; }
    public string UserId { get; set; }
    public string? UserDisplayName { get; set; }
    public string? Email { get; set; }
    public string FormStatus { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset LastModified { get; set; }
    public string PageId { get; set; }
    public string PageName { get; set; }
}
