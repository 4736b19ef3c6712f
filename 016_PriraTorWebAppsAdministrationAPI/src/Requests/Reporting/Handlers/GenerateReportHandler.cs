/*
 * Builds a report sheet for a MediatR request: for each report configuration it works out a date
 * window from the action constraints, loads the workflow instances whose named date property falls
 * inside it, and assembles content for each instance. That content comes from profile entries
 * recorded in the instance's step history, page-management fields for profiles that match the
 * configured profile ids and filter, summary values and schema properties. Flat-file
 * configurations collect one merged dictionary per instance into the row's Properties, while other
 * types add a nested content dictionary to the row for each instance. calculateModifiedDateTimes
 * supplies the window, everything else runs inline in Handle, and each configuration gives one
 * ReportRow appended in request order.
 */
using Autofac.Core;
using PriraTor.Server.Api.Extensions;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Core;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Data;
using System.Net.Mail;
using PriraTor.WebApps.Account.Profile;
using System.Linq.Expressions;
using PriraTor.WebApps.Indexing.ReadModel.Model;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public partial class GenerateReportHandler : IRequestHandler<GenerateReportRequest, ReportSheet>
{
    #region Fields
    private readonly IPageManagementService _pageManagement;
    private readonly IndexingReadContext _indexingReadModel;
    private readonly FileStorageContext _fileContext;
    private readonly SettingsManager _settingsManager;
    private readonly IFileStorageRepository _fileStorage;
    private readonly ILogger<GenerateReportHandler> _logger;
    private readonly IProfileService _profileService;
    private readonly string EmailRegex = @"^(?i)(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-0-9a-z]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

    /// <summary>
    /// Every dependency arrives through this constructor and is held in a readonly field, so all
    /// per-request data lives in local variables of Handle.
    /// </summary>
    public GenerateReportHandler(IPageManagementService pageManagement,
        IndexingReadContext indexRepository,
        IFileStorageRepository fileStorage,
        FileStorageContext fileContext,
        SettingsManager settingsManager,
        ILogger<GenerateReportHandler> logger,
        IProfileService profileService)
    {
        _pageManagement = pageManagement;
        _indexingReadModel = indexRepository;
        _fileContext = fileContext;
        _settingsManager = settingsManager;
        _fileStorage = fileStorage;
        _logger = logger;
        _profileService = profileService;
    }
    #endregion

    #region Public Interface
    /// <summary>
    /// Takes request.Reports in order and appends exactly one ReportRow per configuration, even
    /// when no case matches. The cancellation token is passed only to the database query, not to
    /// the profile lookups or the in-memory merging.
    /// </summary>
    public async Task<ReportSheet> Handle(GenerateReportRequest request, CancellationToken cancellationToken)
    {
        var reportOuput = new ReportSheet();

        // Declared outside the report loop and replaced only when a configuration has "profile"
        // constraints, so a configuration without any keeps the list set by the one before it.
        var profileIds = new List<string>();

        for (var r = 0; r < request.Reports.Length; r++)
        {
            var reportConfig = request.Reports[r];

            var reportRow = new ReportRow(reportConfig);

            // Get dates
            var (fromDateTime, toDateTime) = calculateModifiedDateTimes(reportConfig.ActionConstraints);

            // From is set by offsetDays, dateRange or month constraints, but to is set only by a
            // dateRange constraint with a usable ToDate. Reading .Value throws
            // InvalidOperationException when either is missing, so each configuration must supply
            // both ends.
            var dateFrom = fromDateTime.Value.DateTime;
            var dateTo = toDateTime.Value.DateTime;
            // The first "dateType" constraint names the case property that is compared against the
            // window; a configuration without one fails on this line.
            var datePropertyName = reportConfig.ActionConstraints.FirstOrDefault(a => a.Type == "dateType").DatePropertyName;

            // calculateModifiedDateTimes truncates the end to midnight, so for modified-date
            // properties the end moves to 23:59:59 that day; an end given as midnight then still
            // includes everything modified later that same day.
            if(datePropertyName.Contains("DateModified") || datePropertyName.Contains("ModifiedDate")) { dateTo = dateTo.AddHours(23).AddMinutes(59).AddSeconds(59); }

            // Both bounds are inclusive and compare the first property with that name, cast to
            // DateTime. The projection brings each case's full Properties and History into memory,
            // because all later work is done on these lists.
            var cases = await _indexingReadModel.WorkflowInstances.AsQueryable()
                .Where(a => dateFrom <= (DateTime)(a.Properties.Where(p => p.Name == datePropertyName).Select(p => p.Value).FirstOrDefault())
                && dateTo >= (DateTime)(a.Properties.Where(p => p.Name == datePropertyName).Select(p => p.Value).FirstOrDefault()))
                .Select(a => new 
                { 
                    a.DateModified, 
                    a.Id, 
                    a.WorkflowName, 
                    a.Properties, 
                    a.Tags,
                    Steps = a.History.ToList()
                })
                .ToListAsync(cancellationToken);

            // Do some content setup first
            ulong workflowId = 0;
            var workflowLogPropertyName = "CombinedDocumentLogs";
            var defaultProfileId = _profileService.GetActiveProfile().Id;

            if (reportConfig.ActionConstraints.Any(a => a.Type == "workflow"))
            {
                ulong.TryParse(reportConfig.ActionConstraints.Where(a => a.Type == "workflow").Select(a => a.Workflow).FirstOrDefault(), out workflowId);
            }

            if (reportConfig.ActionConstraints.Any(a => a.Type == "workflowProperty"))
            {
                workflowLogPropertyName = reportConfig.ActionConstraints.Where(a => a.Type == "workflowProperty").Select(a => a.WorkflowLogPropertyName).FirstOrDefault();
            }

            // A "profile" constraint replaces the whole list; the values are matched later against
            // profile names and ids, and the value "none" has a special meaning below.
            if (reportConfig.ActionConstraints.Where(a=>a.Type == "profile").Select(a=>a.Profile).Any())
            {
                profileIds = reportConfig.ActionConstraints.Where(a => a.Type == "profile").Select(a => a.Profile).ToList();
            }

            // Get profile content
            Dictionary<string, dynamic> profiles = new Dictionary<string, dynamic>();

            var flatProperties = new List<Dictionary<string, object>>();
            var flatWorkflows = new List<Dictionary<string, object>>();

            // With "none", every case gets a row in which each schema key starts as an empty
            // string and is then overwritten by a case property of the same name. For example,
            // keys Status and Owner with only Status present give Owner = "". These rows come
            // before the per-case rows that flat files add further down.
            if (profileIds.Contains("none"))
            {
                var props = new Dictionary<string, object>();
                foreach (var key in reportConfig.SchemaKeys)
                {
                    props[key] = string.Empty;
                }
                flatProperties.AddRange(
                    cases.Select(a => {
                        var combinedProps = new Dictionary<string, object>();
                        foreach (var item in props)
                        {
                            combinedProps[item.Key] = item.Value;
                        }
                        foreach (var item in a.Properties)
                        {
                            if (reportConfig.SchemaKeys.Contains(item.Name))
                            {
                                combinedProps[item.Name] = item.Value;
                            }
                        }
                        return combinedProps;
                    }).ToList());
            }

            // Each case gathers its own profile entries, property groups and summary values before
            // they are merged in one of two shapes, depending on the report type.
            foreach (var @case in cases)
            {
                var profileLogContent = new List<Dictionary<string, dynamic>>();
                var propertyProfileEntryValues = @case.Properties.Where(w => w.Name == workflowLogPropertyName).FirstOrDefault()?.Value;
                var caseProfile = await _profileService.GetProfileByIdAsync(defaultProfileId);

                var profileIndexGroupContent = new List<List<Dictionary<string, object>>>();
                var profileIndexation = new List<string>();
                var profile = new Profile();
                var filteredProfileContent = new Dictionary<string, dynamic>();


                // Combine historical profiles and current profiles
                foreach (var step in @case.Steps)
                {
                    try
                    {
                        // Each step's Details holds a JSON list of dictionaries; at most one entry
                        // per step is kept, namely the last dictionary that has a ProfileName key.
                        if (step.Details != null)
                        {
                            var stepDetails = JsonConvert.DeserializeObject<List<Dictionary<string, dynamic>>>(step.Details);

                            if (stepDetails != null)
                            {
                                var profileEntry = stepDetails.Where(a => a.ContainsKey("ProfileName")).LastOrDefault();

                                if (profileEntry != null)
                                {
                                    if (profileEntry.ContainsKey("ProfileName"))
                                    {
                                        // The entry is stored as JSON text so that it can be
                                        // deserialised as a full Profile in the next loop; a case
                                        // with several such steps yields several entries, in
                                        // history order.
                                        profileIndexation.Add(JsonConvert.SerializeObject(profileEntry));
                                    }
                                    else
                                    {
                                        _logger.LogError($"Expected a ProfileName property for {step.Details}");
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A step whose Details cannot be deserialised is logged and skipped, so
                        // one bad step does not stop the rest of the case.
                        _logger.LogError(ex, $"There was an error with step {step.Id} when trying to deserialise it's log");
                        continue;
                    }
                }

                // A flat file whose case history records no profile still gets content from an
                // empty Profile, so the case contributes that content to its merged row.
                if(reportConfig.Type == ReportConfigurationType.FlatFile && profileIndexation.Count == 0)
                {
                    profileLogContent.Add(profile.GetContent());
                    profile.ProfileName = "Default Profile";
                }

                // The kept profile entries are deserialised here as whole Profile objects; the
                // first pass only decided which entries to keep.
                foreach (var profileContime in profileIndexation)
                {
                    profile = JsonConvert.DeserializeObject<Profile>(profileContime);

                    if (profile != null)
                    {
                        // A profile is kept if the list holds its lower-cased name, its name with
                        // spaces replaced by hyphens, or its Id when PageManagementVersion is "V1"
                        // or "V2". For example, "Main Office" matches "main office" or
                        // "Main-Office" (case kept), but not "main-office".
                        if (((profileIds.Contains(profile.ProfileName.ToLower()) || profileIds.Contains(profile.ProfileName.ToString().Replace(" ", "-"))) || profileIds.Contains(profile.Id.ToString()) && (string)profile.PageManagementVersion == "V2") || (profileIds.Contains(profile.Id.ToString()) && (string)profile.PageManagementVersion == "V1"))
                        {
                            // Any earlier content dictionary that has this profile's name among
                            // its values is removed before the new content is added, so when the
                            // name is present in the content, a later step's entry replaces an
                            // earlier one.
                            profileLogContent.RemoveAll(item => item.ContainsValue(profile.ProfileName));
                            profileLogContent.Add(profile.GetContent());
                            profile.ProfileName = "Default Profile " + (profile.ProfileFilterValue == null ? string.Empty : profile.ProfileFilterValue);
                        }
                        else
                        {
                            continue;
                        }
                    }

                    var filterName = profile.ProfileFilterName;
                    var filterValue = (string)profile.ProfileFilterValue;
                    var filterType = profile.ProfileFilterType;

                    // A report without a "filter" entry applies no filter here.
                    var filter = reportConfig.ActionConstraints.FirstOrDefault(a => a.Type == "filter");

                    // Applies only when the report has a filter. The profile is skipped if its
                    // filter name is neither "Default Profile" nor the filter's type, or if both
                    // values are non-empty and differ. For example, profile Region/North with
                    // filter Region/"" is kept, and with Region/South it is skipped. Its content
                    // added above stays in profileLogContent either way.
                    if (filter != null && ((filterName != "Default Profile" && filterName != filter.ProfileFilterType) || (filterValue != "" && filterValue != filter.ProfileFilterValue && filter.ProfileFilterValue != "")))
                        continue;

                    var propGroups = new List<Dictionary<string, object>>();

                    // An absent page property list is replaced by an empty one so that the grid
                    // from page management can be appended below.
                    if (profile.ProfilePageProperties == null)
                    {
                        profile.ProfilePageProperties = new List<ProfilePageProperties>();
                    }
                    var profilePageProps = profile.ProfilePageProperties;

                    var matchedProp = new Dictionary<string, string>();
                    // The profile's own filter name and value are passed to page management as the
                    // match, except for profiles whose filter type is "Default Profile", which
                    // pass an empty match.
                    if (profile.ProfileFilterType != "Default Profile")
                    {
                        matchedProp[profile.ProfileFilterName] = (string)profile.ProfileFilterValue;
                    }

                     var grid = _pageManagement.GetProfileProperties(profile.ProfilePageProperties, matchedProp);
                     // profilePageProps is the same list as profile.ProfilePageProperties, so the
                     // loop below covers the stored page properties plus the grid just returned.
                     profilePageProps.Add(grid);


                    foreach (var pageProp in profilePageProps)
                    {
                        if (pageProp == null)
                        {
                            continue;
                        }

                        // Each field adds one dictionary to propGroups, keyed by its Label rather
                        // than its schema name, and using FormattedValue when present. Fields
                        // outside SchemaKeys still add an empty dictionary.
                        foreach (var pagePropItem in pageProp.Fields)
                        {
                            var pagePropContent = new Dictionary<string, object>();

                            if (reportConfig.SchemaKeys.Contains(pagePropItem.SchemaProperty))
                            {
                                pagePropContent[pagePropItem.Label] = pagePropItem.FormattedValue ?? pagePropItem.Value;
                            }

                            propGroups.Add(pagePropContent);
                        }
                    }

                    // One group of field dictionaries per kept profile, in the order of the case's
                    // history.
                    profileIndexGroupContent.Add(propGroups);
                }

                var summaryGroupContent = new List<Dictionary<string, object>>();

                foreach (var summaryItem in reportConfig.SummaryConfigurations)
                {
                    // Each summary configuration contributes the pairs getProperties returns for
                    // the case's properties; a null result contributes nothing.
                    var additionalProps = getProperties(@case.Properties, (string)summaryItem.DataPath, summaryItem.Name);

                    if (additionalProps != null)
                    {
                        var additionalPropContent = new Dictionary<string, object>();
                        foreach (var prop in additionalProps)
                        {
                            additionalPropContent.Add(prop.Key, prop.Value);
                        }

                        if (additionalProps != null)
                        {
                            summaryGroupContent.Add(additionalPropContent);
                        }
                    }
                }

                // Merge order sets precedence, because later writes overwrite the same key:
                // profile content first, then page fields, then summary values, then the case's
                // schema properties. So a page field labelled Status loses to a case property
                // named Status.
                if (reportConfig.Type == ReportConfigurationType.FlatFile)
                {
                    var combinedProps = new Dictionary<string, object>();

                    foreach (var item in profileLogContent)
                    {
                        foreach (var item2 in item)
                        {
                            combinedProps[item2.Key] = item2.Value;
                        }
                    }

                    foreach (var item in profileIndexGroupContent)
                    {
                        foreach (var item2 in item)
                        {
                            foreach (var subContent in item2)
                            {
                                combinedProps[subContent.Key] = subContent.Value;
                            }
                        }
                    }

                    foreach (var item in summaryGroupContent)
                    {
                        foreach (var item2 in item)
                        {
                            combinedProps[item2.Key] = item2.Value;
                        }
                    }

                    foreach (var item in @case.Properties)
                    {
                        if (reportConfig.SchemaKeys.Contains(item.Name))
                        {
                            combinedProps[item.Name] = item.Value;
                        }
                    }

                    flatProperties.Add(combinedProps);
                }

                // Then add the combined content
                var combinedContent = new Dictionary<string, dynamic>();
                var propertyCombinedContent = new Dictionary<string, dynamic>();
                var summaryCombinedContent = new Dictionary<string, dynamic>();

                if (profileLogContent.Count > 0)
                {
                    foreach (var item in profileLogContent)
                    {
                        // Every pair from each profile's content becomes its own single-entry
                        // dictionary in the "Indexation" list, keeping duplicates from different
                        // profiles.
                        if (!combinedContent.ContainsKey("Indexation")) combinedContent["Indexation"] = new List<Dictionary<string, object>>();
                        foreach (var item2 in item)
                        {
                            combinedContent["Indexation"].Add(new Dictionary<string, object> { { item2.Key, item2.Value } });
                        }
                    }
                }

                if(profileIndexGroupContent.Count > 0)
                {
                    foreach(var item in profileIndexGroupContent)
                    {
                        foreach (var item2 in item)
                        {
                            foreach (var subContent in item2)
                            {
                                if (!propertyCombinedContent.ContainsKey("Properties")) propertyCombinedContent["Properties"] = new List<List<Dictionary<string, object>>>();
                                if (subContent.Key == "Indexation")
                                {
                                    propertyCombinedContent["Indexation"].Add(new Dictionary<string, object> { { subContent.ToString(), subContent.Value } });
                                    continue;
                                }
                                propertyCombinedContent["Properties"]?.Add(new Dictionary<string, object> { { subContent.Key, subContent.Value } });
                            }
                        }
                    }
                }

                if (summaryGroupContent.Count > 0)
                {
                    foreach (var item in summaryGroupContent)
                    {
                        foreach(var item2 in item)
                        {
                            // Summary pairs are split into single-entry dictionaries under
                            // "Summary" in the same way as the profile content.
                            if (!summaryCombinedContent.ContainsKey("Summary")) summaryCombinedContent["Summary"] = new List<Dictionary<string, object>>();
                            summaryCombinedContent["Summary"].Add(new Dictionary<string, object> { { item2.Key, item2.Value } });
                        }
                    }
                }

                // Merge propertyCombinedContent into combinedContent
                foreach (var kvp in propertyCombinedContent)
                {
                    // Keys merged in later overwrite any existing key with the same name, with
                    // property content applied before summary content.
                    combinedContent[kvp.Key] = kvp.Value;
                }

                foreach (var kvp in summaryCombinedContent)
                {
                    combinedContent[kvp.Key] = kvp.Value;
                }

                // Non-flat reports add one content dictionary to the row per case; for flat files
                // this combined content is built but never used, since their output is the flat
                // row added above.
                if (reportConfig.Type != ReportConfigurationType.FlatFile)
                {
                    reportRow.AddContent(combinedContent);
                }
            }

            if (reportConfig.Type == ReportConfigurationType.FlatFile)
            {
                // Assigned once after all cases, so the row holds any "none" rows first and then
                // one merged dictionary per case; it is empty when no case matched and "none" was
                // not requested.
                reportRow.Properties = flatProperties.ToArray();
            }

            reportOuput.Rows.Add(reportRow);
        }

        return reportOuput;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Combines every date constraint into one window. From takes the earliest candidate start, and
    /// to takes the earliest candidate end, which only dateRange supplies. Either end stays null if
    /// no constraint sets it, and unknown constraint types are ignored.
    /// </summary>
    private (DateTimeOffset? from, DateTimeOffset? to) calculateModifiedDateTimes(ActionConstraint[] actionConstraints)
    {
        DateTimeOffset? fromDateTime = null;
        DateTimeOffset? toDateTime = null;

        foreach (var constraint in actionConstraints)
        {
            switch (constraint.Type)
            {
                case "offsetDays":
                    // For example, DaysOffset 7 gives midnight seven days before now. Only the
                    // date part is kept, so the time of day never narrows the start.
                    var offsetDateTime = DateTimeOffset.Now.AddDays(-constraint.DaysOffset);
                    var offsetOnlyDate = offsetDateTime.Date;
                    
                    if (!fromDateTime.HasValue || offsetOnlyDate <= fromDateTime.GetValueOrDefault())
                    {
                        fromDateTime = offsetOnlyDate;
                    }
                    break;

                case "dateRange":
                    // An empty or missing date text counts as absent. Text that cannot be parsed
                    // makes DateTimeOffset.Parse throw FormatException, and a value equal to
                    // default is also treated as absent.
                    var fromCheckBoolean = !string.IsNullOrEmpty(constraint.FromDate) && DateTimeOffset.Parse(constraint.FromDate) != default;
                    var toCheckBoolean = !string.IsNullOrEmpty(constraint.ToDate) && DateTimeOffset.Parse(constraint.ToDate) != default;

                    if(fromCheckBoolean && toCheckBoolean)
                    {
                        var fromDateTimeParse = DateTimeOffset.Parse(constraint.FromDate);
                        var fromOnlyDate = fromDateTimeParse.Date;

                        if (!fromDateTime.HasValue || fromOnlyDate <= fromDateTime.GetValueOrDefault())
                        {
                            fromDateTime = fromOnlyDate;
                        }

                        var toDateTimeParse = DateTimeOffset.Parse(constraint.ToDate);
                        var toOnlyDate = toDateTimeParse.Date;

                        // The end keeps the smaller value: with two ranges ending on the 10th and
                        // the 20th, the window ends on the 10th, while starts compete with those
                        // from every other constraint type.
                        if (!toDateTime.HasValue || toOnlyDate <= toDateTime.GetValueOrDefault())
                        {
                            toDateTime = toOnlyDate;
                        }
                    }
                    else if(fromCheckBoolean && !toCheckBoolean)
                    {
                        var fromDateTimeParse = DateTimeOffset.Parse(constraint.FromDate);
                        var fromOnlyDate = fromDateTimeParse.Date;

                        if (!fromDateTime.HasValue || fromOnlyDate <= fromDateTime.GetValueOrDefault())
                        {
                            fromDateTime = fromOnlyDate;
                        }
                    }
                    else if(!fromCheckBoolean && toCheckBoolean)
                    {
                        var toDateTimeParse = DateTimeOffset.Parse(constraint.ToDate);
                        var toOnlyDate = toDateTimeParse.Date;

                        if (!toDateTime.HasValue || toOnlyDate <= toDateTime.GetValueOrDefault())
                        {
                            toDateTime = toOnlyDate;
                        }
                    }
                    break;

                case "currentMonth":
                    // The month constraints supply only a start and compete with the other starts,
                    // so whichever of them is earliest wins.
                    var monthDateTime = getStartOfMonthDateTime(0);

                    if (!fromDateTime.HasValue || monthDateTime <= fromDateTime.GetValueOrDefault())
                    {
                        fromDateTime = monthDateTime;
                    }

                    break;
                case "previousMonth":
                    var previousMonthDateTime = getStartOfMonthDateTime(-1);

                    if (!fromDateTime.HasValue || previousMonthDateTime <= fromDateTime.GetValueOrDefault())
                    {
                        fromDateTime = previousMonthDateTime;
                    }
                    break;
            }
        }

        return (fromDateTime, toDateTime);
    }
    #endregion
}
