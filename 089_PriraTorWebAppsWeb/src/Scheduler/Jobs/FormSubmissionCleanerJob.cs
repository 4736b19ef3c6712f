/*
 * Deletes the stored folders of submitted forms whose retention period has passed. For each
 * enabled forms page with a nonzero retention, Execute computes a cutoff instant and queries the
 * forms read context for that page's submitted forms modified at or before it. It then removes the
 * matching subfolders under the page's folder in the resolved storage path. Database rows are only
 * read here. A failed deletion is logged and does not stop the run, and the total count and
 * elapsed time are logged at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Forms.EF;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using NodaTime;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs
{
    /// <summary>
    /// Job to clean out stored forms from disk and database, which
    /// have passed the retention policy for the page
    /// </summary>
    internal class FormSubmissionCleanerJob : IJob
    {
        readonly IPageManagementService _pageManagement;
        readonly ILogger<FormSubmissionCleanerJob> _logger;
        readonly FormsReadContext _readContext;
        /// <summary>
        /// Resolved through _pathResolver on each run. Execute expects it to hold one folder per
        /// page, named by page id, each holding one folder per form id.
        /// </summary>
        readonly string _formsStoredPath; 
        readonly IPathResolverHelper _pathResolver;

        public FormSubmissionCleanerJob(string formsStoredPath,
            IPageManagementService pageManagement, 
            FormsReadContext readContext,
            ILogger<FormSubmissionCleanerJob> logger,
            IPathResolverHelper pathResolver)
        {
            _pageManagement = pageManagement;
            _readContext = readContext;
            _logger = logger;
            _formsStoredPath = formsStoredPath;
            _pathResolver = pathResolver;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            var cleanCount = 0;
            var sw = new Stopwatch();
            sw.Start();

            // get generic data directory
            DirectoryInfo storedDirectory = new DirectoryInfo(_pathResolver.Resolve(_formsStoredPath));

            // Get all enabled forms pages and clear out old data using the TTL
            foreach (var page in getPages())
            {
                _logger.LogTrace("Cleaning metadata for page {pageId}", page.Id);

                // Zero days means keep forever; any other value is used as a day count below.
                if (page.Sessions.SubmissionRetentionDays == 0)
                {
                    _logger.LogTrace("Page {pageId} has indefinite retention. Not removing any stored forms", page.Id);
                    continue;
                }

                // Calculate the time-to-live of forms to data
                var expiry = SystemClock.Instance.GetCurrentInstant() - Duration.FromDays(page.Sessions.SubmissionRetentionDays);

                // With a retention of 30 days, a run at noon sets the cutoff to noon 30 days
                // earlier, and forms modified exactly at the cutoff also count as expired.
                _logger.LogTrace("Expiring forms not modified since {timestamp}", expiry.ToDateTimeOffset());

                // Get all expired forms for this page ID
                var expiryOffset = expiry.ToDateTimeOffset();
                // Forms in any status other than submitted are kept whatever their age. Ids are
                // lowercased strings so they match the lowercased folder names below.
                var expiredForms = await _readContext.Forms
                    .Where(y => y.PageId == page.Id && y.Modified <= expiryOffset && y.Status == FormSessionStatus.Submitted)
                    .AsNoTracking()
                    .Select(y=>y.Id.ToString().ToLower())
                    .ToListAsync();

                if (!expiredForms.Any())
                {
                    _logger.LogTrace("No expired forms found");
                    continue;
                }

                // Get all directories which match the expired forms
                var formFolders = storedDirectory.GetDirectories().FirstOrDefault(y =>
                        string.Equals(y.Name, page.Id, StringComparison.InvariantCultureIgnoreCase))?.GetDirectories().Where(y =>
                        expiredForms.Contains(y.Name.ToLower())).ToList();

                // Null means no folder is named after the page id, compared case-insensitively, so
                // nothing is deleted for this page.
                if (formFolders == null) continue;

                foreach (var expiredFolder in formFolders)
                {
                    _logger.LogDebug("Found expired form with formid: " + expiredFolder.Name + " at path " +
                                     expiredFolder.FullName);

                    try
                    {
                        // Removes the folder with all its contents. cleanCount only rises after a
                        // successful delete, so failures are not counted.
                        Directory.Delete(expiredFolder.FullName, true);
                        cleanCount++;
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "Unable to delete form with formid: " + expiredFolder.Name +
                                            " at path " + expiredFolder.FullName);
                    }
                }
            }

            sw.Stop();

            // The count is the total across all pages in this run.
            _logger.LogDebug("Cleaned {count} old forms in {elapsed}", cleanCount, sw.Elapsed);
        }


        IEnumerable<IFormsPage> getPages()
        {
            // Disabled pages and pages that are not forms pages are never cleaned.
            return _pageManagement.GetPages().OfType<IFormsPage>().Where(page => page.Enabled);
        }
    }
 
}
