/*
 * Deletes the stored on-disk folders of approved forms that have outlived each page's retention
 * period. Execute resolves the configured stored-forms root and walks every enabled forms page.
 * For each page it queries the read context for approved forms last modified at or before the
 * cutoff, then removes the matching folders under root/pageId/formId. The query is read-only, and
 * this job changes no form rows. A counter and a stopwatch report how many folders were deleted
 * and how long the pass took.
 */
using PriraTor.WebApps.Administration.Infrastructure.Filesystem;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Forms.EF;
using Quartz;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Forms.Forms;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using NodaTime;

namespace PriraTor.WebApps.Web.Scheduler.Jobs
{
    internal class FormApprovedCleanerJob : IJob
    {
        private readonly IPageManagementService _pageManagement;
        private readonly ILogger<FormApprovedCleanerJob> _logger;
        private readonly FormsReadContext _readContext;
        private readonly string _formsStoredPath;
        private readonly IPathResolverHelper _pathResolver;

        public FormApprovedCleanerJob(string formsStoredPath, IPageManagementService pageManagement, FormsReadContext readContext, ILogger<FormApprovedCleanerJob> logger, IPathResolverHelper pathResolver)
        {
            _pageManagement = pageManagement;
            _readContext = readContext;
            _logger = logger;
            _formsStoredPath = formsStoredPath;
            _pathResolver = pathResolver;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            int cleanCount = 0;
            var sw = new Stopwatch();
            sw.Start();

            // root of stored forms
            var storedDirectory = new DirectoryInfo(_pathResolver.Resolve(_formsStoredPath));
            foreach (var page in getPages())
            {
                _logger.LogInformation("Cleaning approved form metadata for page {pageId}", page.Id);
                // A retention of zero means keep forever, so the page is skipped before any query
                // runs.
                if (page.Sessions.ApprovedFormRetentionDays == 0)
                {
                    _logger.LogInformation("Page {pageId} has indefinite retention. Not removing any stored approved forms data", page.Id);
                    continue;
                }

                // Example: with 30 days of retention, a form last modified 31 days ago falls at or
                // before the cutoff and expires, while one modified 29 days ago is kept.
                var expiryThresholdInstant = SystemClock.Instance.GetCurrentInstant() - Duration.FromDays(page.Sessions.ApprovedFormRetentionDays);
                _logger.LogInformation("Expiring forms not modified since {timestamp}", expiryThresholdInstant.ToDateTimeOffset());

            // The cutoff is converted to DateTimeOffset for comparison with Modified. Ids come
            // back as lower-case strings so they can be matched against folder names, which are
            // lower-cased below.
            var expiryOffset = expiryThresholdInstant.ToDateTimeOffset();
            // get expired forms
            var expiredForms = await _readContext.Forms
                .AsNoTracking()
                .Where(y => y.PageId == page.Id
                         && y.Modified <= expiryOffset
                         && y.Status == FormStatus.Approved)
                .Select(y => y.Id.ToString().ToLower())
                .ToListAsync();

                // No expired rows means there are no folders to inspect, so the filesystem is not
                // touched for this page.
                if (!expiredForms.Any())
                {
                    _logger.LogInformation("No expired forms found");
                    continue;
                }

                // root of stored forms for target page
                var storedFiles = storedDirectory.GetDirectories().FirstOrDefault(y => string.Equals(y.Name, page.Id, StringComparison.InvariantCultureIgnoreCase))?.GetDirectories().Where(y => expiredForms.Contains(y.Name.ToLower())).ToList();
                // The page folder is matched to the page id ignoring case, and its subfolders by
                // lower-cased name. When the page has no folder, the chained lookup yields null
                // and the empty list means nothing is deleted.
                foreach (var file in storedFiles ?? new List<DirectoryInfo>())
                {
                    _logger.LogDebug("Found expired form with formid: " + file.Name + " at path " + file.FullName);
                    try
                    {
                        // Deletion is recursive. A failure on one folder is logged, does not raise
                        // the count and does not stop the remaining folders.
                        Directory.Delete(file.FullName, true);
                        cleanCount += 1;
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "Unable to delete form with formid: " + file.Name + " at path " + file.FullName);
                    }

                }
            }
            sw.Stop();

            _logger.LogInformation("Cleaned {count} old approved forms in {elapsed}", cleanCount, sw.Elapsed);
        }

        /// <summary>
        /// Only enabled pages that implement IFormsPage are cleaned.
        /// </summary>
        private IEnumerable<IFormsPage> getPages()
        {
            return _pageManagement.GetPages().OfType<IFormsPage>().Where(page => page.Enabled);
        }
    }
}
