/*
 * Builds an indexing report for one document type. It first derives a creation-date window from
 * the request's day count and its action constraints, asks for indexing constraints, and then
 * loads matching documents from the indexing read model. From those documents it fills optional
 * statistics, a column list taken from the first document, one row of non-blank cells per
 * document, and the requested customer email addresses that pass a pattern check.
 * calculateModifiedDateTimes merges the action constraints into a start date and an end date, and
 * Handle turns the end date into an exclusive bound. Early returns hand back a sheet that carries
 * only the request's constraint.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.Profile.Model;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.Contraints;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public partial class GenerateIndexingReportHandler(IPageManagementService pageManagement, IndexingReadContext indexRepository, IFileStorageRepository fileStorage, FileStorageContext fileContext, SettingsManager settingsManager, ILogger<GenerateIndexingReportHandler> logger, IProfileService profileService) : IRequestHandler<GenerateIndexingReportRequest, IndexingReportSheet>
{
    private readonly IPageManagementService _pageManagement = pageManagement;
    private readonly IndexingReadContext _indexingReadModel = indexRepository;
    private readonly FileStorageContext _fileContext = fileContext;
    private readonly SettingsManager _settingsManager = settingsManager;
    private readonly IFileStorageRepository _fileStorage = fileStorage;
    private readonly ILogger<GenerateIndexingReportHandler> _logger = logger;
    private readonly IProfileService _profileService = profileService;
    /// <summary>
    /// Case-insensitive pattern that accepts a quoted or dot-separated local part and a domain that
    /// is either a bracketed IPv4 literal or dotted labels; Handle uses it to drop customer
    /// addresses that do not match.
    /// </summary>
    private readonly string EmailRegex = "^(?i)(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$";

    public async Task<IndexingReportSheet> Handle(GenerateIndexingReportRequest request, CancellationToken cancellationToken)
    {
        // The profile looked up for the current tenant's partition is passed on to
        // buildIndexingConstraints.
        var user = await _profileService.GetAsync(TenantContext.Current.PartitionKey, new Administrator());
        var modifiedSince = DateTimeOffset.Now.AddDays(request.ReportConstraint.DaysModified * -1).Date;
        // Start of the day DaysModified days ago, as a local date; it acts as the floor for the
        // report window.
        var fileConstraints = DateTimeOffset.Now.AddDays(request.ReportConstraint.DaysModified * -1).Date;

        var (modifiedDateFrom, modifiedDateTo) = calculateModifiedDateTimes(request.ReportConstraint.ActionConstraints);

        // The later of the two starts wins, and a null constraint start compares false, so the
        // day-count floor is used. For example, DaysModified 30 with a dateRange starting 10 days
        // ago gives a window that starts 10 days ago.
        var modifiedFromDate = modifiedDateFrom > fileConstraints ? modifiedDateFrom : fileConstraints;

        var indexingConstraints = await buildIndexingConstraints(modifiedFromDate.Value, request.ReportConstraint.OwnedBy, user, request.ReportConstraint.FilterOutDeleted);

        var output = new IndexingReportSheet()
        {
            Columns = null,
            Constraint = request.ReportConstraint,
            ReportRows = []
        };
        // With no indexing constraints the result is a sheet with null Columns, no rows and no
        // statistics.
        if (!indexingConstraints.Any())
        {
            return output;
        }

        // One day is added so the To date is inclusive: a To date on the 10th gives an exclusive
        // bound at the start of the 11th. A null To date means there is no upper bound.
        var modifiedToDate = modifiedDateTo?.Date.AddDays(1);
        // ToList runs the query once, so the counts and loops below all work on the same in-memory
        // set.
        var docEntities = _indexingReadModel.DocEntities
            .Where(x => x.DocTypeId == request.ReportConstraint.DocTypeId
                && x.CreatedOn >= modifiedFromDate
                && (modifiedToDate == null || x.CreatedOn < modifiedToDate)
                && (request.ReportConstraint.FilterOutDeleted == false || x.Deleted == false))
            .ToList();

        if (!docEntities.Any())
        {
            return output;
        }

        #region Document Statistics
        // Statistics are filled only when deleted documents were loaded; otherwise the deleted
        // count would always be zero, and Statistics stays unset.
        if (request.ReportConstraint.FilterOutDeleted == false)
        {
            output.Statistics = new IndexingReportSheet.Statistic()
            {
                NumOfScannedDocs = docEntities.Count(),
                NumOfDeletedDocs = docEntities.Where(x => x.Deleted).Count(),
                NumOfOutstandingScannedDocs = docEntities.Where(x => !x.Deleted).Count(),
                NumOfOutstandingScannedDocsWithException = docEntities.Where(x => x.LastException != null && !x.Deleted).Count()
            };
        };
        #endregion

        // Columns come only from the first document, grouped by index and name to drop repeated
        // pairs.
        var columnProjection = docEntities.Select(x => x.Columns).FirstOrDefault().GroupBy(x => new { x.Index, x.Name }).Select(x => new { x.Key.Name, x.Key.Index }).ToList();
        foreach (var column in columnProjection)
        {
            // Only the index is checked, so when two names share an index the first one is kept.
            var isColumnFound = output.Columns != null && output.Columns.Any(x => x.Index == column.Index);
            if (!isColumnFound)
            {
                if (output.Columns == null) output.Columns = [];
                output.Columns.Add(new IndexingReportSheet.ReportColumn(columnName: column.Name, index: column.Index));
            }
        }

        foreach (var res in docEntities.Select(x => x.DocId))
        {
            // Each document is fetched again by DocId from the read model rather than reused from
            // docEntities.
            var doc = _indexingReadModel.DocEntities.Where(x => x.DocId == res).FirstOrDefault();
            // Row numbers are 1-based and follow the order of docEntities.
            var index = output.ReportRows!.Count + 1;
            var reportRow = new IndexingReportSheet.ReportRow
            {
                Index = index,
                DocumentStatus = getDocumentStatus(doc!),
            };

            // KeyIndex counts only non-blank cells, so cells are packed together rather than
            // aligned to column indexes: the values "a", "", "b" become cells with KeyIndex 1 and
            // 2.
            var keyIndex = 1;

            foreach (var column in doc!.Columns.OrderBy(x => x.Index))
            {
                if (!string.IsNullOrWhiteSpace(column.Value))
                {
                    var cell = new IndexingReportSheet.ReportCell()
                    {
                        Index = index,
                        Value = column.Value,
                        KeyIndex = keyIndex
                    };
                    keyIndex++;
                    reportRow.DisplayCells.Add(cell);
                }
            }
            output.ReportRows!.Add(reportRow);
        }

        var customers = request.ReportConstraint.CustomerEmailAddresses;

        if (customers != null && customers.Any())
        {
            // The address list is created only when addresses were requested; addresses that fail
            // the pattern are dropped without an error.
            output.CustomerEmailAddresses = [];
            var regEx = new Regex(EmailRegex);
            foreach (var customer in customers)
            {
                if (regEx.IsMatch(customer))
                {
                    output.CustomerEmailAddresses.Add(customer);
                }
            }
        }

        return output;
    }

    /// <summary>
    /// Folds the action constraints into a start date and an end date; an empty array yields (null,
    /// null), which leaves Handle with the day-count floor and no upper bound.
    /// </summary>
    private (DateTimeOffset?, DateTimeOffset?) calculateModifiedDateTimes(ActionConstraint[] actionConstraints)
    {
        DateTimeOffset? min = null;
        DateTimeOffset? max = null;
        foreach (var constraint in actionConstraints)
        {
            // A Type that matches none of the cases is ignored.
            switch (constraint.Type)
            {
                case ("none"):
                    continue;

                case ("offsetDays"):
                    // Start of the day DaysOffset days ago; it replaces min only when it is not
                    // later than the current min.
                    var dt = DateTimeOffset.Now.AddDays(constraint.DaysOffset * -1).Date;
                    if (min != null)
                    {
                        if (dt.Date > min)
                            continue;
                    }
                    min = dt;
                    break;

                case ("dateRange"):
                    bool FromDate = false, ToDate = false;
                    // DateTimeOffset.Parse throws on text it cannot read, so a malformed date
                    // fails the whole request; a blank string leaves its flag false.
                    if (!string.IsNullOrEmpty(constraint.FromDate)) FromDate = DateTimeOffset.Parse(constraint.FromDate) != default;
                    if (!string.IsNullOrEmpty(constraint.ToDate)) ToDate = DateTimeOffset.Parse(constraint.ToDate) != default;

                    if (FromDate && ToDate)
                    {
                        var fromDt = DateTimeOffset.Parse(constraint.FromDate!).Date;
                        if (min == null || fromDt <= min)
                            min = fromDt;
                        var toDt = DateTimeOffset.Parse(constraint.ToDate!).Date;
                        // An end date replaces max only when it is earlier or equal, so across
                        // several ranges the earliest To date bounds the window.
                        if (max == null || toDt <= max) max = toDt;
                        continue;
                    }
                    if (FromDate && !ToDate)
                    {
                        var fromDt = DateTimeOffset.Parse(constraint.FromDate!).Date;
                        if (min == null || fromDt <= min)
                            min = fromDt;
                        continue;
                    }
                    if (!FromDate && ToDate)
                    {
                        var toDt = DateTimeOffset.Parse(constraint.ToDate!).Date;
                        if (max == null || toDt <= max) max = toDt;
                        continue;
                    }
                    // A range with neither date set contributes nothing.
                    break;

                case ("currentMonth"):
                    // Called with 0 here and with -1 for the previous month; as with the other
                    // starts, the result replaces min only when it is earlier or equal.
                    var curntMonth = getStartOfMonthDateTime(0);
                    if (min == null || curntMonth <= min)
                        min = curntMonth;
                    break;

                case ("previousMonth"):
                    var startOfPreviousMonth = getStartOfMonthDateTime(-1);
                    if (min == null || startOfPreviousMonth <= min)
                        min = startOfPreviousMonth;
                    break;
            }
        }
        return (min, max);
    }
}
