// Written for the build: the constructor and services of the indexing report handler built from
// GenerateIndexingReportHandler.LastActionFilter.cs, .Helpers.cs, .Handle.cs and .ProcessItem.cs.
// GenerateIndexingReportHandler.cs (left out) holds the same constructor, the e-mail pattern and the
// action-date bounds beside an older Handle written for another report model; these are its lines
// (and the per-item step under the name .Handle.cs calls it by).
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.Indexing.ReadModel;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public partial class GenerateIndexingReportHandler(IPageManagementService pageManagement, IndexingReadContext indexRepository, IFileStorageRepository fileStorage, FileStorageContext fileContext, SettingsManager settingsManager, ILogger<GenerateIndexingReportHandler> logger, IProfileService profileService)
{
    private readonly IPageManagementService _pageManagement = pageManagement;
    private readonly IndexingReadContext _indexingReadModel = indexRepository;
    private readonly FileStorageContext _fileContext = fileContext;
    private readonly SettingsManager _settingsManager = settingsManager;
    private readonly IFileStorageRepository _fileStorage = fileStorage;
    private readonly ILogger<GenerateIndexingReportHandler> _logger = logger;
    private readonly IProfileService _profileService = profileService;
    private readonly string EmailRegex = "^(?i)(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$";

    private Task processReportLine(WebApps.Indexing.ReadModel.Dtos.ItemDto item, IndexingReportConfiguration reportConfiguration,
        List<IndexingReportLine> reportLines, List<IQueueType> types, List<MetadataPair> metadataColumns) =>
        Handle(item, reportConfiguration, reportLines, metadataColumns, types);

    /// <summary>
    /// Merges all action constraints into one lower and one upper bound. The lower bound keeps the
    /// earliest start seen, so constraints widen the window. For example, offsetDays 7 and 30 give
    /// a start 30 days back. The upper bound keeps the earliest ToDate seen. Both stay null when
    /// nothing sets them.
    /// </summary>
    private (DateTimeOffset?, DateTimeOffset?) calculateModifiedDateTimes(ActionConstraint[] actionConstraints)
    {
        DateTimeOffset? min = null;
        DateTimeOffset? max = null;
        foreach (var constraint in actionConstraints)
        {
            switch (constraint.Type)
            {
                // "none" adds no bound, and unknown types fall through the switch the same way.
                case ("none"):
                    continue;

                case ("offsetDays"):
                    // Only the date part is kept, so the bound starts at local midnight, not at
                    // the current time of day.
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
                    // DateTimeOffset.Parse throws FormatException on a non-empty string it cannot
                    // read, which aborts the whole request.
                    if (!string.IsNullOrEmpty(constraint.FromDate)) FromDate = DateTimeOffset.Parse(constraint.FromDate) != default;
                    if (!string.IsNullOrEmpty(constraint.ToDate)) ToDate = DateTimeOffset.Parse(constraint.ToDate) != default;

                    if (FromDate && ToDate)
                    {
                        var fromDt = DateTimeOffset.Parse(constraint.FromDate!).Date;
                        if (min == null || fromDt <= min)
                            min = fromDt;
                        var toDt = DateTimeOffset.Parse(constraint.ToDate!).Date;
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
                    break;

                case ("currentMonth"):
                    // The month start comes from getStartOfMonthDateTime. 0 gives the current
                    // month and -1 the previous one, and the result is kept only if it is earlier
                    // than the current min.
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
