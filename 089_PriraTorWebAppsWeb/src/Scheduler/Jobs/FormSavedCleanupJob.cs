/*
 * Purges forms that were started but never completed once they pass each page's saved-form
 * retention. For every enabled forms page it selects incomplete forms created at or before the
 * cutoff. For each such form it sends a DeleteFormCommand through the mediator, then deletes the
 * form's stored data through an IFormStorageRepository resolved in a fresh Autofac child scope and
 * commits. Failures are handled per form, and a count and the elapsed time are logged at the end.
 */
using Quartz;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.Forms;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using NodaTime;
using IContainer = Autofac.IContainer;
using ILifetimeScope = Autofac.ILifetimeScope;

namespace PriraTor.WebApps.Web.Scheduler.Jobs
{
    internal class FormSavedCleanupJob : IJob
    {
        private readonly IPageManagementService _pageManagement;
        private readonly ILogger<FormSavedCleanupJob> _logger;
        private readonly FormsReadContext _readContext;
        private readonly IMediator _mediator;
        private readonly ILifetimeScope _scope;

        public FormSavedCleanupJob(IPageManagementService pageManagement,  FormsReadContext readContext, ILogger<FormSavedCleanupJob> logger, IMediator mediator, IFormStorageRepository formStorage, ILifetimeScope scope)
        {
            _pageManagement = pageManagement;
            _readContext = readContext;
            _logger = logger;
            _mediator = mediator;
            _scope = scope;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            int cleanCount = 0;

            var sw = new Stopwatch();
            sw.Start();
            foreach (var page in getPages())
            {
                _logger.LogInformation("Deleting saved forms for page {pageId}", page.Id);
                // A retention of zero turns the cleanup off for that page.
                if (page.Sessions.SavedFormRetentionDays == 0)
                {
                    _logger.LogInformation("Page {pageId} has saved form cleanup disabled. skipping", page.Id);
                    continue;
                }

                // The cutoff is compared with Created, not Modified, so an incomplete form edited
                // recently still expires once its creation date passes the limit. For example,
                // with 14 days a form created 15 days ago is removed.
                var expiryThresholdInstant = SystemClock.Instance.GetCurrentInstant() - Duration.FromDays(page.Sessions.SavedFormRetentionDays);
                _logger.LogInformation("Deleting incomplete forms created before {timestamp}", expiryThresholdInstant.ToDateTimeOffset());

                var expiryOffset = expiryThresholdInstant.ToDateTimeOffset();

                // get incomplete forms
                var expiredForms = await _readContext.Forms
                    .AsNoTracking()
                    .Where(y => y.PageId == page.Id
                        && y.Created <= expiryOffset
                        && (y.Status == FormStatus.Incomplete))
                    .Select(y => y.Id)
                    .ToListAsync();

                // loop through incomplete forms and delete them
                foreach (var form in expiredForms)
                {
                    _logger.LogDebug("Deleting form with id: {0}", form);
                    try
                    {
                        //non transactional ais fine here because we didn't modify forms badly, we just delete them
                        await _mediator.Send(new DeleteFormCommand(form, "System Cleanup"));
                        // A new lifetime scope per form gives each deletion its own repository
                        // instance, which is disposed when the using block ends. The deletion is
                        // committed before that disposal.
                        using (var lifetime = _scope.BeginLifetimeScope())
                        {
                            var formStorage = lifetime.Resolve<IFormStorageRepository>();
                            await formStorage.DeleteForm(form, page.Id);
                            await formStorage.Commit();
                        }
                        
                        // The count rises only when both the command and the storage deletion
                        // succeed. If the storage step throws after the command was sent, this
                        // method does not reverse the command and only logs the error.
                        cleanCount += 1;
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, $"An error occured while deleting form with id: {form}");
                    }
                }
            }
            sw.Stop();
            _logger.LogInformation("Cleaned {count} old saved forms in {elapsed}", cleanCount, sw.Elapsed);
        }

        /// <summary>
        /// Only enabled pages that implement IFormsPage are purged.
        /// </summary>
        private IEnumerable<IFormsPage> getPages()
        {
            return _pageManagement.GetPages().OfType<IFormsPage>().Where(page => page.Enabled);
        }
    }
}
