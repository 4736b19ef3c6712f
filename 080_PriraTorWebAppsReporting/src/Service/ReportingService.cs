/*
 * Turns report configurations from cached settings into stored report rows, generates them,
 * exports them to Excel, emails them and deletes old ones. ScheduleReports queues one row per
 * enabled recurring configuration at its next cron time. RunReports picks up rows that are due,
 * sends a MediatR request chosen by configuration subtype, stores the resulting sheet as JSON in
 * ReportData, marks the row completed and can email it with an xlsx attachment built by
 * ConvertReportToExcel. PurgeOldReports deletes completed rows past a retention period. The public
 * methods share state only through the Reports rows, whose Scheduled, Started and Completed values
 * mark progress.
 */
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.API.Requests.Reporting;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Reports;
using PriraTor.WebApps.Reporting.Core;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Smtp;
using PriraTor.WebApps.Util.Templates.Email;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using NCrontab;
using Newtonsoft.Json;
using Aspose.Cells;
using System.Data;
using System.Net.Mail;
using System.Reflection;
using PriraTor.WebApps.Administration.Pages.Shared;

namespace PriraTor.WebApps.Reporting.Service
{
    /// <summary>
    /// Apart from the injected services, the only other field is the static IgnoredColumns list,
    /// which is copied and never changed, so progress between calls lives in the database rows.
    /// </summary>
    public class ReportingService : IReportingService
    {
        /// <summary>
        /// Every write in this class is committed through SaveChangesAsync on this context.
        /// </summary>
        private readonly StorageContext _storageContext;
        private readonly IMediator _mediator;
        private readonly ILogger<ReportingService> _logger;
        /// <summary>
        /// Its Cached settings supply the report configurations, the sender address, the site URL
        /// and the retention period.
        /// </summary>
        private readonly SettingsManager _settingsManager;
        private readonly ISmtpService _smtpService;
        private readonly IEmailTemplateService _emailTemplateService;

        public ReportingService(StorageContext storageContext, IMediator mediator, ILogger<ReportingService> logger, SettingsManager settingsManager, ISmtpService smtpService, IEmailTemplateService emailTemplateService)
        {
            _storageContext = storageContext;
            _mediator = mediator;
            _logger = logger;
            _settingsManager = settingsManager;
            _smtpService = smtpService;
            _emailTemplateService = emailTemplateService;
        }

        /// <summary>
        /// One SaveChangesAsync at the end commits all rows added in the loop. For example, cron "0
        /// 6 * * *" read at 14:00 local time gives 06:00 the next day.
        /// </summary>
        public async Task ScheduleReports()
        {
            List<ReportConfiguration> recurringReports = _settingsManager.Cached.ReportConfigurations.Where(reportConfig =>
                    reportConfig.RecurringReport
                    && reportConfig.Enabled).ToList();

            // Returning early skips the save call when no configuration qualifies.
            if (!recurringReports.Any())
            {
                return;
            }

            foreach (var config in recurringReports)
            {
                // A row with Scheduled set and Completed still null is a queued run, so skipping
                // here keeps repeated calls from queuing a second run for the same configuration.
                var scheduledReports = _storageContext.Reports.Where(y => y.ReportConfigurationId == config.Id && y.Scheduled != null && y.Completed == null);

                if (await scheduledReports.AnyAsync())
                {
                    continue;
                }

                // Keeps the DateTime default unless the cron branch below replaces it.
                var nextScheduleTime = new DateTime();

                if (config.RecurringReport)
                {
                    if (!string.IsNullOrEmpty(config.CronExpression))
                    {
                        // CrontabSchedule.Parse throws on a malformed expression; nothing here
                        // catches it, so the save at the end of the method is not reached.
                        var schedule = CrontabSchedule.Parse(config.CronExpression);
                        nextScheduleTime = schedule.GetNextOccurrence(DateTime.Now);
                    }
                    else
                    {
                        // Only a null or empty expression reaches this branch, and the
                        // configuration gets no row.
                        _logger.LogError("Invalid cron expression for report {0}: {1}", config.Name, config.CronExpression);
                        continue;
                    }
                }

                // Started and Completed stay unset, which is what RunReports and the pending check
                // above use to find this row.
                var storedReport = new StoredReportDto()
                {
                    Created = DateTimeOffset.Now,
                    ReportConfigurationId = config.Id,
                    Name = config.Name,
                    Description = config.Description,
                    Scheduled = nextScheduleTime
                };

                await _storageContext.AddAsync(storedReport);
            }

            await _storageContext.SaveChangesAsync();
        }

        /// <summary>
        /// Rows are handled one at a time, and state is saved after each step, so a row shows as
        /// started or completed even if a later report in the loop fails.
        /// </summary>
        public async Task RunReports()
        {
            var now = DateTimeOffset.Now;

            // A row with no Scheduled value is run by the first call that sees it; a scheduled row
            // waits until its time has passed.
            var storedReports = await _storageContext.Reports.Where(
                reportConfig =>
                    reportConfig.Completed == null
                    && (reportConfig.Scheduled == null || reportConfig.Scheduled <= now)).ToListAsync();

            if (!storedReports.Any())
            {
                return;
            }

            _logger.LogInformation($"Generating {storedReports.Count} reports");

            foreach (var report in storedReports)
            {
                var reportConfig = _settingsManager.Cached.ReportConfigurations.FirstOrDefault(y => y.Id == report.ReportConfigurationId);

                // When no cached configuration matches the row, the row is marked completed
                // without data so it is not selected again.
                if (reportConfig == null)
                {
                    report.Completed = DateTimeOffset.Now;
                    await _storageContext.SaveChangesAsync();
                    continue;
                }

                _logger.LogInformation($"Generating report with config Id {report.ReportConfigurationId}");

                // Saving Started before generation shows a long-running report as in progress.
                report.Started = DateTimeOffset.Now;
                await _storageContext.SaveChangesAsync();

                try
                {
                    // A configuration of any other subtype matches no case, and its row is
                    // completed with no ReportData.
                    switch (reportConfig)
                    {
                        case IndexingReportConfiguration:
                            await executeIndexingReport(report);
                            break;
                        case FormsReportConfiguration:
                            await executeFormsReport(report);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed so the loop continues, and the finally
                    // block still sets Completed, so the row is not selected by later calls.
                    _logger.LogError(ex, $"An error occured when generating report with config Id {report.ReportConfigurationId}");
                }
                finally
                {
                    report.Completed = DateTimeOffset.Now;
                    await _storageContext.SaveChangesAsync();
                }

                // This runs after the finally block, so it is reached whether or not generation
                // threw; exceptions from emailReport are not caught here and end the loop.
                if (reportConfig.EmailReport && reportConfig.NotificationConfiguration != null)
                {
                    await emailReport(report, reportConfig);
                }
            }
        }

        /// <summary>
        /// The configuration id chooses the parser. An unknown id leaves the configuration null and
        /// falls to the default case, which throws. The returned stream is rewound to position 0
        /// and is disposed by the caller.
        /// </summary>
        public async Task<MemoryStream> ConvertReportToExcel(Guid reportConfigurationId, string reportData)
        {
            if (string.IsNullOrEmpty(reportData))
            {
                return null;
            }

            var reportConfiguration = _settingsManager.Cached.ReportConfigurations.FirstOrDefault(
                reportCon => reportCon.Id == reportConfigurationId);

            switch (reportConfiguration)
            {
                case IndexingReportConfiguration:
                    return parseIndexingReportAsExcel(reportData);
                case FormsReportConfiguration:
                    return parseFormsReportAsExcel(reportData);
                default:
                    throw new NotImplementedException("Report type not supported");
            }
        }

        /// <summary>
        /// Column headers come from FormsReportLine's public properties minus IgnoredColumns and
        /// are created while handling the first line, so with no lines the sheet has no columns.
        /// Dates are written as year-month-day, 24-hour time and a "+hh:mm" offset.
        /// </summary>
        private MemoryStream parseFormsReportAsExcel(string reportData)
        {
            var deserializedData = JsonConvert.DeserializeObject<FormsReportSheet>(reportData);

            var ignoredColumns = new List<string>(IgnoredColumns);

            var dataTable = new DataTable();

            bool headersPresent = false;

            using (var workbook = new Workbook())
            {
                var sheet = workbook.Worksheets.First();

                foreach (var row in deserializedData.Lines)
                {
                    // Headers depend only on the line type, not on the row's values, so building
                    // them once is enough.
                    if (!headersPresent)
                    {
                        foreach (PropertyInfo propertyInfo in typeof(FormsReportLine).GetProperties())
                        {
                            if (!ignoredColumns.Contains(propertyInfo.Name))
                            {
                                dataTable.Columns.Add(new DataColumn(propertyInfo.Name));
                            }
                        }
                        headersPresent = true;
                    }

                    DataRow dataRow = dataTable.NewRow();

                    foreach (PropertyInfo pi in typeof(FormsReportLine).GetProperties())
                    {
                        if (!ignoredColumns.Contains(pi.Name))
                        {
                            // A missing nullable date becomes an empty string; other values use
                            // their ToString text.
                            if (pi.PropertyType == typeof(DateTimeOffset?))
                            {
                                DateTimeOffset? date = pi.GetValue(row) as DateTimeOffset?;
                                if (!date.HasValue)
                                {
                                    dataRow[pi.Name] = string.Empty;
                                }
                                else
                                {
                                    dataRow[pi.Name] = date.Value.ToString("yyyy-MM-dd HH:mm:ss zzz");
                                }
                            }
                            else if (pi.PropertyType == typeof(DateTimeOffset))
                            {
                                DateTimeOffset date = (DateTimeOffset) pi.GetValue(row);
                                dataRow[pi.Name] = date.ToString("yyyy-MM-dd HH:mm:ss zzz");
                            }
                            else
                            {
                                dataRow[pi.Name] = pi.GetValue(row)?.ToString();
                            }
                        }
                    }

                    dataTable.Rows.Add(dataRow);
                }

                // Writes the whole table into the first worksheet, starting at its top-left cell.
                sheet.Cells.ImportData(dataTable, 0, 0, new ImportTableOptions { InsertRows = true });

                var stream = new MemoryStream();

                workbook.Save(stream, SaveFormat.Xlsx);

                // Rewinding makes readers such as the mail attachment start at the first byte; at
                // the end position the stream would read as empty.
                stream.Position = 0;

                // Only the workbook is disposed by the using block; the MemoryStream stays open
                // for the caller.
                return stream;
            }
        }

        /// <summary>
        /// Works like the forms export and also turns each line's LineMetadata entries into extra
        /// columns named by their Id.
        /// </summary>
        private MemoryStream parseIndexingReportAsExcel(string reportData)
        {
            var deserializedData = JsonConvert.DeserializeObject<IndexingReportSheet>(reportData);

            var ignoredColumns = new List<string>(IgnoredColumns);

            var dataTable = new DataTable();

            bool headersPresent = false;

            using (var workbook = new Workbook())
            {
                var sheet = workbook.Worksheets.First();

                foreach (var row in deserializedData.Lines)
                {
                    if (!headersPresent)
                    {
                        foreach (PropertyInfo propertyInfo in typeof(IndexingReportLine).GetProperties())
                        {
                            if (!ignoredColumns.Contains(propertyInfo.Name))
                            {
                                dataTable.Columns.Add(new DataColumn(propertyInfo.Name));
                            }
                        }

                        // Metadata columns from the first line come after the fixed property
                        // columns. The lookup returns null for an unknown name, and the check
                        // avoids the exception that DataColumnCollection.Add throws on a duplicate
                        // name.
                        foreach (var lineMetadata in row.LineMetadata)
                        {
                            if (dataTable.Columns[lineMetadata.Id] == null)
                            {
                                dataTable.Columns.Add(new DataColumn(lineMetadata.Id));
                            }
                        }
                        headersPresent = true;
                    }

                    DataRow dataRow = dataTable.NewRow();

                    foreach (PropertyInfo pi in typeof(IndexingReportLine).GetProperties())
                    {
                        if (!ignoredColumns.Contains(pi.Name))
                        {
                            if (pi.PropertyType == typeof(DateTimeOffset?))
                            {
                                DateTimeOffset? date = pi.GetValue(row) as DateTimeOffset?;
                                if (!date.HasValue)
                                {
                                    dataRow[pi.Name] = string.Empty;
                                }
                                else
                                {
                                    dataRow[pi.Name] = date.Value.ToString("yyyy-MM-dd HH:mm:ss zzz");
                                }
                                
                            }
                            else if (pi.PropertyType == typeof(DateTimeOffset))
                            {
                                DateTimeOffset date = (DateTimeOffset) pi.GetValue(row);
                                dataRow[pi.Name] = date.ToString("yyyy-MM-dd HH:mm:ss zzz");
                            }
                            else
                            {
                                dataRow[pi.Name] = pi.GetValue(row)?.ToString();
                            }
                        }
                    }

                    foreach (var md in row.LineMetadata)
                    {
                        if (dataTable.Columns[md.Id] == null)
                        {
                            dataTable.Columns.Add(new DataColumn(md.Id));
                        }
                        
                        dataRow[md.Id] = md.Value;
                    }

                    dataTable.Rows.Add(dataRow);
                }

                sheet.Cells.ImportData(dataTable, 0, 0, new ImportTableOptions { InsertRows = true });

                var stream = new MemoryStream();

                workbook.Save(stream, SaveFormat.Xlsx);

                stream.Position = 0;

                return stream;
            }
        }

        /// <summary>
        /// The JSON stored here is what parseIndexingReportAsExcel later deserializes as
        /// IndexingReportSheet. The changes are saved by the finally block in RunReports.
        /// </summary>
        private async Task executeIndexingReport(StoredReportDto report)
        {
            var indexingReportSheet =
                await _mediator.Send(new GenerateIndexingReportRequest(report.ReportConfigurationId));

            report.ReportData = JsonConvert.SerializeObject(indexingReportSheet);

            report.RowCount = indexingReportSheet.Lines.Count();
        }

        /// <summary>
        /// Same pattern as executeIndexingReport, with the forms request and sheet type.
        /// </summary>
        private async Task executeFormsReport(StoredReportDto report)
        {
            var formsReportSheet = await _mediator.Send(new GenerateFormsReportRequest(report.ReportConfigurationId));

            report.ReportData = JsonConvert.SerializeObject(formsReportSheet);

            report.RowCount = formsReportSheet.Lines.Count();
        }

        /// <summary>
        /// With an attachment, the stored JSON is converted to an xlsx file named after the
        /// configuration, and a send failure is logged and rethrown. Without one, a send failure
        /// propagates without being logged here.
        /// </summary>
        private async Task emailReport(StoredReportDto report, ReportConfiguration config)
        {
            using MailMessage mailMessage = await buildMessage(config);

            if (config.NotificationConfiguration.IncludeAttachment)
            {
                var reportData = await ConvertReportToExcel(report.ReportConfigurationId, report.ReportData);
                await using (var reportStream = reportData)
                {
                    // The attachment reads the stream when the mail is sent, so the await using
                    // block keeps the stream open until SendEmail has finished.
                    using var attachment = new Attachment(reportStream, $"{config.Name}.xlsx");
                    mailMessage.Attachments.Add(attachment);
                    try
                    {
                        await _smtpService.SendEmail(mailMessage, "Report", config.Id.ToString());
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "An error occured when sending the email");
                        throw;
                    }
                }
            }
            else
            {
                await _smtpService.SendEmail(mailMessage, "Report", config.Id.ToString());
            }
        }

        /// <summary>
        /// MailAddressCollection.Add parses a comma-separated string, so To, Cc and Bcc can each
        /// hold several addresses. The subject is used as stored; only the body goes through the
        /// placeholder filter.
        /// </summary>
        private async Task<MailMessage> buildMessage(ReportConfiguration config)
        {
            MailMessage mailMessage = new MailMessage();
            mailMessage.From = _settingsManager.Cached.NotificationSettings.GetMailAddress();
            mailMessage.To.Add(config.NotificationConfiguration.To);

            if (!config.NotificationConfiguration.Cc.IsNullOrWhitespace())
            {
                mailMessage.CC.Add(config.NotificationConfiguration.Cc);
            }

            if (!config.NotificationConfiguration.Bcc.IsNullOrWhitespace())
            {
                mailMessage.Bcc.Add(config.NotificationConfiguration.Bcc);
            }

            mailMessage.Subject = config.NotificationConfiguration.Subject;

            string content = String.Empty;

            // Any other BodyType leaves the body empty, and so do a template choice without a
            // template id and a template that loads as null.
            switch (config.NotificationConfiguration.BodyType)
            {
                case EmailBodyType.TextOrHtmlBody:
                    content = config.NotificationConfiguration.Body;
                    break;
                case EmailBodyType.EmailTemplate:
                    if (!config.NotificationConfiguration.EmailTemplateId.HasValue)
                    {
                        _logger.LogWarning("Email configured with a template but no template was configured");
                    }
                    else
                    {
                        var template = await _emailTemplateService.LoadTemplate(
                            config.NotificationConfiguration.EmailTemplateId.Value);

                        content = template?.Content ?? string.Empty;
                    }
                    break;
            }

            // The filter runs on whichever body was chosen, so placeholders work in both plain
            // bodies and templates.
            var filter = getFilter(config);

            content = await filter.Process(content);

            mailMessage.Body = content;

            return mailMessage;
        }

        /// <summary>
        /// A new helper is built for each message from the settings current at that time, with
        /// global placeholders, the notification site URL and the report configuration as context.
        /// </summary>
        private FilterHelper getFilter(ReportConfiguration config)
        {
            return new FilterHelper(
                new FilterContextBuilderFactory()
                    .Default()
                    .AddGlobalPlaceholders(_settingsManager)
                    .AddSiteUrl(_settingsManager.Cached.NotificationSettings.EmailUrl) // url
                    .AddReportConfiguration(config) // ReportConfiguration
                    .Build());
        }

        /// <summary>
        /// A null or non-positive retention turns purging off. With 30 days, the threshold is now
        /// minus 30 days, and rows completed before it are deleted; rows whose Completed is null
        /// are never selected.
        /// </summary>
        public async Task PurgeOldReports()
        {
            if (!_settingsManager.Cached.ReportServiceConfiguration.RemoveReportAfterXDays.HasValue)
            {
                return;
            }

            int removeReportAfterXDays =
                _settingsManager.Cached.ReportServiceConfiguration.RemoveReportAfterXDays.Value;

            if (removeReportAfterXDays <= 0)
            {
                return;
            }

            var reportDateThreshold = DateTimeOffset.Now.AddDays(removeReportAfterXDays * -1);

            // Selecting only ids without tracking avoids loading the potentially large ReportData
            // just to delete rows.
            var reportsToRemove = await _storageContext.Reports.AsNoTracking().Where(y => y.Completed < reportDateThreshold).Select(r => r.Id).ToListAsync();

            if (!reportsToRemove.Any())
            {
                return;
            }

            _logger.LogInformation($"Removed {reportsToRemove.Count} reports older than {reportDateThreshold}");

            // Stub entities that carry only the key are enough for RemoveRange to mark the rows as
            // deleted.
            _storageContext.RemoveRange(reportsToRemove.Select(y => new StoredReportDto { Id = y }));

            await _storageContext.SaveChangesAsync();

            // SQLite does not shrink its file when rows are deleted; VACUUM rebuilds the file to
            // return the freed space.
            if (_storageContext.Database.ProviderName == "Microsoft.EntityFrameworkCore.Sqlite")
            {
                await _storageContext.Database.ExecuteSqlRawAsync("VACUUM;");
            }
        }

        /// <summary>
        /// Property names left out of both Excel exports; LineMetadata is among them because the
        /// indexing export spreads its entries into separate columns.
        /// </summary>
        private static List<string> IgnoredColumns = new List<string>
        {
            "ItemId",
            "MetaDataCollection",
            "LineMetadata",
            "QueueId",
            "PageId"
        };
    }
}
