/*
 * Manages app pages and their groups, all held in the cached settings object and written back
 * through Save(true). Reads come from the cached page list; for a principal in one particular
 * role, that list is first filtered by an edit-permission check. Each page returned is stamped
 * with the group whose entries hold its id. New pages are checked for a duplicate UrlName, then
 * given fresh ids for any queues, actions, stages or importers that clash with stored pages, and
 * then appended. Renaming or deleting a page also rewrites or removes its group entries through
 * UpdateGroups, which saves again. Imported dependencies and groups are merged by id or group
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.AppPageDefaults;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Users;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.Connectors;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Administration.Infrastructure.Services
{
    public class LegacyPageService : BasePageService
    {
        /// <summary>
        /// Owns the cached page, group, connection and integration lists. Several methods lock on
        /// this instance while mutating or saving.
        /// </summary>
        private readonly SettingsManager _settings;
        /// <summary>
        /// File system abstraction, used here only to write imported email templates.
        /// </summary>
        private readonly IFileSystem _fileSystem;
        private readonly ILogger _logger;
        /// <summary>
        /// May be null; GetPages then skips the owner filter.
        /// </summary>
        private readonly IPrincipal _principal;
        /// <summary>
        /// Decides, page by page, whether an owner-role principal can edit that page.
        /// </summary>
        private readonly IPermissionsService _authz;
        private readonly IAdminPermissionService _adminPermissionService;

        /// <summary>
        /// The export service, bundle factory and cloner go only to the base class. The other
        /// dependencies are kept for the page and group work below.
        /// </summary>
        public LegacyPageService(
            SettingsManager settings,
            IExportService exportService,
            ExportBundleFactory exportBundleFactory,
            ILogger<LegacyPageService> logger,
            IPageCloner cloner,
            IFileSystem fileSystem,
            IPrincipal principal,
            IPermissionsService authz,
            IAdminPermissionService adminPermissionService) : base(exportService, exportBundleFactory, cloner)
        {
            _settings = settings;
            _logger = logger;
            _fileSystem = fileSystem;
            _principal = principal;
            _authz = authz;
            _adminPermissionService = adminPermissionService;
        }

        /// <summary>
        /// The returned pages are the cached objects, so setting Group on them changes the shared
        /// settings state. That change is kept by the next save.
        /// </summary>
        public override IEnumerable<IAppPage> GetPages()
        {
            var list = _settings.Cached.AppPages;
            
            // Only principals in this role are limited to the pages they may edit; anyone else
            // sees every stored page.
            if (_principal != null && _principal.IsInRole("http://norvetra.prirator.com.au/security/roles/administratorEditOwner"))
            {
                // ToList runs the authorization check once per page now, rather than each time the
                // result is enumerated.
                list = list.Where(y => _authz.Authorize(_principal, AppPageOwnerResource.ForPage(y.Id), "http://webapps.prirator.com/authorization/operations/page#edit")).ToList();
            }
            foreach (var appPage in list)
            {
                appPage.Group = GetPageGroup(appPage.Id);
            }
            return list;
        }

        /// <summary>
        /// Matches on UrlName rather than Id. The same pageId string is then used to find the group
        /// entry.
        /// </summary>
        public override bool TryGetPage(string pageId, out IAppPage appPage)
        {
            appPage = _settings.Cached.AppPages.FirstOrDefault(p => p.UrlName == pageId);
            if (appPage != null)
                appPage.Group = GetPageGroup(pageId);
            return appPage != null;
        }

        /// <summary>
        /// Writes no page fields itself. Only the group entries that held existingId are switched
        /// to page.Id, and then whatever the cached settings hold is saved. The settings are saved
        /// twice, once inside UpdateGroups and again here.
        /// </summary>
        public override IAppPage UpdatePage(IAppPage page, string existingId = null)
        {
            UpdatePageIdInAnyGroups(page, existingId);
            _settings.Save(true).ConfigureAwait(false).GetAwaiter().GetResult();
            return page;
        }

        /// <summary>
        /// If existingId equals page.Id, the entries are left unchanged but the groups are still
        /// saved.
        /// </summary>
        private void UpdatePageIdInAnyGroups(IAppPage page, string existingId)
        {
            var groups = GetGroups();
            foreach (var group in groups)
            {
                foreach (var grouping in group.Pages)
                {
                    if (grouping.Identifier == existingId)
                    {
                        grouping.Identifier = page.Id;
                    }
                }
            }
            UpdateGroups(groups);
        }

        private void RemovePageIdInAnyGroups(string pageId)
        {
            var groups = GetGroups();
            foreach (var group in groups)
            {
                // Iterates over a copy, because entries are removed from group.Pages inside the
                // loop.
                foreach (var grouping in group.Pages.ToList())
                {
                    if (grouping.Identifier == pageId)
                    {
                        group.Pages.Remove(grouping);
                    }
                }
            }
            UpdateGroups(groups);
        }

        /// <summary>
        /// Only the concrete AppPage type can be stored in the cached list, so any other IAppPage
        /// is rejected before any state changes.
        /// </summary>
        public override IAppPage CreatePage(IAppPage page)
        {
            var castPage = page as AppPage;
            if (castPage == null)
            {
                throw new ArgumentException("Page does not conform to legacy "
                                            + typeof(AppPage).FullName + " cast.", nameof(page));
            }
            _logger.LogDebug("Checking to see whether page with Id {PageId} already exists", page.UrlName);
            
            var existingPages = GetPages();
            
            // The duplicate check runs over GetPages, so for an owner-filtered principal it covers
            // only the pages that principal can see.
            if (existingPages.Any(p => p.UrlName == page.UrlName))
            {
                _logger.LogInformation("Page with Id {PageId} already exists", page.UrlName);
                throw new ConflictingPageException(page.UrlName);
            }
            
            // Runs before the page is added, so every id comparison inside it is against other
            // stored pages only, never against this page itself.
            PreAdditionMigration(castPage);
            
            lock (_settings)
            {
                _settings.Cached.AppPages.Add(castPage);
                _settings.Save(true).ConfigureAwait(false).GetAwaiter().GetResult();
            }
            return castPage;
        }

        private void PreAdditionMigration(AppPage castPage)
        {
            // This is one of two main goals for this method, we need to check if number of queues defined here is the same as those of other pages
            // and change the ids of them. This is because other pages may copy the from this page, or another page so all queue and related ids need to
            // be unique
            if (castPage is RIAPage riaPage)
            {
                // For each queue whose Guid is already used by any stored RIA page, a new Guid is
                // issued. Route stages in this page's actions that target the old queue id are
                // then pointed at the new one.
                foreach (var queue in riaPage.Queues)
                {
                    var originalId = queue.Id;
                    if (_settings.Cached.AppPages.Where(y => y is RIAPage).Cast<RIAPage>().SelectMany(y => y.Queues).Any(q => q.Id == originalId))
                    {
                        queue.Id = Guid.NewGuid();

                        foreach (var action in riaPage.Actions)
                        {
                            // The route stages are filtered and materialized here; the old id is
                            // then compared against each stage's target queue type.
                            foreach (var stage in action.Stages.Where(y =>
                                         y is RouteActionStage s && s.Target != null).Cast<RouteActionStage>().ToList())
                            {
                                if (stage.Target?.QueueType?.Id == originalId)
                                {
                                    stage.Target.QueueType.Id = queue.Id;
                                }
                            }
                        }
                    }
                }

                // This is the other main goal of this method, we need to check if the action already exists within any other pages or not, if it does then we need to
                // generate a new guid for it and also update the autoprocess stage as well if defined
                foreach (var action in riaPage.Actions)
                {
                    if (_settings.Cached.AppPages.Where(y => y is RIAPage).Cast<RIAPage>().SelectMany(y => y.Actions).Any(q => q.Id == action.Id))
                    {
                        // The auto-process stages that point at this action are collected before
                        // the action's Id is replaced. ToList fixes the list while it still
                        // matches the old id, so a deferred query would find nothing afterwards.
                        var autoProcessStages = riaPage.PreProcessing?.Stages?.Where(y =>
                            y.Processor is AutoProcessPreProcessorStage s && s.ActionId == action.Id).Select(y => y.Processor).Cast<AutoProcessPreProcessorStage>().ToList();

                        action.Id = Guid.NewGuid();

                        if (autoProcessStages != null)
                            foreach (var stage in autoProcessStages)
                            {
                                stage.ActionId = action.Id;
                            }

                        // When an action is re-keyed, its stages get new ids too. Condition-end
                        // stages are not re-keyed directly; each is renewed together with its
                        // condition so that ConditionStageId still points to it. A condition with
                        // no matching end keeps its old id.
                        foreach (var stage in action.Stages)
                        {
                            if (stage is ConditionActionStage condition)
                            {
                                var conditionEnd = action.Stages.Where(y =>
                                        y is ConditionEndActionStage e && e.ConditionStageId == condition.Id)
                                    .Cast<ConditionEndActionStage>().FirstOrDefault();
                                if (conditionEnd != null)
                                {
                                    condition.Id = Guid.NewGuid();
                                    conditionEnd.Id = Guid.NewGuid();
                                    conditionEnd.ConditionStageId = condition.Id;
                                }
                            }
                            else if (!(stage is ConditionEndActionStage))
                            {
                                stage.Id = Guid.NewGuid();
                            }
                        }
                    }
                }

                foreach (var preProcessor in riaPage.PreProcessing?.Stages)
                {
                    // This check reads PreProcessing.Stages on every stored RIA page.
                    if (_settings.Cached.AppPages.Where(y => y is RIAPage).Cast<RIAPage>().SelectMany(y => y.PreProcessing.Stages).Any(q => q.Id == preProcessor.Id))
                    {
                        if (preProcessor.Processor is ConditionPreProcessorStage)
                        {
                            // The matching end stage is found by the condition's old id, before it
                            // is overwritten below. The end stage then gets the new id in its
                            // ConditionStageId.
                            var conditionEnd = riaPage.PreProcessing?.Stages.Where(y =>
                                                      y.Processor is ConditionEndPreProcessorStage s &&
                                                      s.ConditionStageId == preProcessor.Id).Select(y => y.Processor)
                                                      .Cast<ConditionEndPreProcessorStage>().FirstOrDefault();
                            var newId = Guid.NewGuid();
                            if (conditionEnd != null)
                            {
                                conditionEnd.ConditionStageId = newId;
                            }

                            preProcessor.Id = newId;
                        }
                        else
                        {
                            preProcessor.Id = Guid.NewGuid();
                        }
                    }
                }

                // Importers are only re-keyed; nothing else in the page refers to their ids here.
                foreach (var importer in riaPage.Imports)
                {
                    if (_settings.Cached.AppPages.Where(y => y is RIAPage).Cast<RIAPage>().SelectMany(y => y.Imports).Any(q => q.Id == importer.Id))
                    {
                        importer.Id = Guid.NewGuid();
                    }
                }
            }
        }

        /// <summary>
        /// Each of the four settings collections gains only the bundle items whose Id is not
        /// already present; items already present are left as they are. The settings are saved once
        /// at the end, and only if at least one item was added.
        /// </summary>
        public override void ImportDependecies(ExportBundle exportBundle)
        {
            var changeMade = false;
            
            if (exportBundle.ConnectionDataQueries != null && 
                exportBundle.ConnectionDataQueries.Any())
            {
                foreach (var dataQuery in exportBundle.ConnectionDataQueries)
                {
                    if (!_settings.Cached.ConnectionDataQueries.Any(y => y.Id == dataQuery.Id))
                    {
                        lock (_settings)
                        {
                            _settings.Cached.ConnectionDataQueries.Add(dataQuery);
                            changeMade = true;
                        }
                    }
                }
            }
            
            if (exportBundle.ConnectionDataSources != null) 
            {
                if (exportBundle.ConnectionDataSources.Any())
                {
                    foreach (var dataSource in exportBundle.ConnectionDataSources)
                    {
                        if (!_settings.Cached.ConnectionDataSources.Any(y => y.Id == dataSource.Id))
                        {
                            lock (_settings)
                            {
                                _settings.Cached.ConnectionDataSources.Add(dataSource);
                                changeMade = true;
                            }
                        }
                    }
                }
            }
            
            if (exportBundle.Connectors != null) 
            {
                if (exportBundle.Connectors.Any())
                {
                    foreach (var connector in exportBundle.Connectors)
                    {
                        if (!_settings.Cached.ConnectorInstances.Any(y => y.Id == connector.Id))
                        {
                            lock (_settings)
                            {
                                _settings.Cached.ConnectorInstances.Add(connector);
                                changeMade = true;
                            }
                        }
                    }
                }
            }
            
            if (exportBundle.Integrations != null) 
            {
                if (exportBundle.Integrations.Any())
                {
                    foreach (var integration in exportBundle.Integrations)
                    {
                        if (!_settings.Cached.IntegrationSettings.Instances.Any(y => y.Id == integration.Id))
                        {
                            lock (_settings)
                            {
                                _settings.Cached.IntegrationSettings.Instances.Add(integration);
                                changeMade = true;
                            }
                        }
                    }
                }
            }

            // Templates are written as {Id}.json under a fixed relative path. A file that already
            // exists is not overwritten, and template writes do not set changeMade because they
            // never touch the settings.
            if (exportBundle.EmailTemplates != null && exportBundle.EmailTemplates.Any())
            {
                if (!_fileSystem.Directory.Exists("~/App_Data/Templates/EmailTemplates/"))
                {
                    _fileSystem.Directory.CreateDirectory("~/App_Data/Templates/EmailTemplates/");
                }
                foreach (var exportBundleEmailTemplate in exportBundle.EmailTemplates)
                {
                    var templatePath = _fileSystem.Path.Combine("~/App_Data/Templates/EmailTemplates/",
                        $"{exportBundleEmailTemplate.Id}.json");
                    
                    if (!_fileSystem.File.Exists(templatePath))
                    {
                        _fileSystem.File.WriteAllText(templatePath, exportBundleEmailTemplate.Content);
                    }
                }
            }
            
            if (changeMade)
            {
                lock (_settings)
                {
                    _settings.Save(true).ConfigureAwait(false).GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// Deletes by the page's UrlName, not its Id.
        /// </summary>
        public bool DeletePage(IAppPage page)
        {
            return DeletePage(page.UrlName);
        }

        /// <summary>
        /// Pages are matched by Id; ids with no matching page are skipped. The settings are saved
        /// even if nothing matched, and the method returns true in every case.
        /// </summary>
        public override async Task<bool> EnableDisablePages(string[] pageIds, bool enable)
        {
            foreach (var pageId in pageIds)
            {
                var page = _settings.Cached.AppPages.Where(y => y.Id == pageId).FirstOrDefault();
                if(page != null)
                {
                    page.Enabled = enable;
                }
            }
            await _settings.Save(true);
            return true;
        }

        /// <summary>
        /// Pages are removed by UrlName and saved first. Each id is then removed from the groups,
        /// and each of those calls saves again.
        /// </summary>
        public override async Task<bool> DeletePages(string[] pageIds)
        {
            _settings.Cached.AppPages.RemoveAll(p => pageIds.Contains(p.UrlName));
            await _settings.Save(true);
            foreach (var id in pageIds)
            {
                RemovePageIdInAnyGroups(id);
            }
            return true;
        }
        
        /// <summary>
        /// Removes the first page whose UrlName matches, saves, and then removes the id from all
        /// groups outside the lock.
        /// </summary>
        public override bool DeletePage(string pageId)
        {
            lock (_settings)
            {
                var index = _settings.Cached.AppPages.FindIndex(p => pageId == p.UrlName);
                _settings.Cached.AppPages.RemoveAt(index);
                _settings.Save(true).ConfigureAwait(false).GetAwaiter().GetResult();
            }
            RemovePageIdInAnyGroups(pageId);
            return true;
        }

        /// <summary>
        /// Both indexes are taken before the source page is removed. For example, with pages
        /// [A,B,C,D], moving D before B gives source 3 and destination 1; removing D leaves
        /// [A,B,C], and inserting at 1 gives [A,D,B,C]. Moving A before C gives source 0 and
        /// destination 2, which ends as [B,C,A,D].
        /// </summary>
        public override bool MovePage(string pageId, string destinationId, bool moveAfter = false)
        {
            var pages = GetPages().ToList();
            var pageIds = pages.Select(p => p.UrlName).ToList();
            var sourceIndex = pageIds.FindIndex(p => p == pageId);
            var destinationIndex = pageIds.FindIndex(p => p == destinationId);
            
            lock (_settings) 
            {
                var page = pages[sourceIndex];
                pages.RemoveAt(sourceIndex);
                if (moveAfter)
                {
                    pages.Insert(destinationIndex+1,page);
                }
                else
                {
                    pages.Insert(destinationIndex,page);
                }
                // The page list used here comes from GetPages. For an owner-filtered principal it
                // holds only that principal's pages, so they take back their own places in the stored
                // list in the new order and every other page keeps its place.
                var moved = new Queue<IAppPage>(pages);
                // The cast is needed because the stored list holds AppPage while the queue holds
                // IAppPage. pages has the same members as before the move, so Contains picks
                // exactly the slots to refill.
                _settings.Cached.AppPages = _settings.Cached.AppPages.Select(p => pages.Contains(p) ? (AppPage)moved.Dequeue() : p).ToList();
                _settings.Save(true).ConfigureAwait(false).GetAwaiter().GetResult();
            }
            return true;
        }

        /// <summary>
        /// Only ids found in GetPages are kept, in the order of orderedIds, in the places those pages
        /// held. Pages from GetPages whose ids are not listed are dropped from the stored list; pages
        /// that GetPages leaves out for an owner-filtered principal keep their places.
        /// </summary>
        public override bool ReorderPages(string[] orderedIds)
        {
            // Ids not found among the visible pages are ignored. Matching here is by Id.
            var sortedPages = new List<IAppPage>();
            var pages = GetPages().ToList();
            foreach (var id in orderedIds)
            {
                var page = pages.FirstOrDefault(p => p.Id == id);
                if (page != null)
                {
                    sortedPages.Add(page);
                }
            }
            var sorted = new Queue<IAppPage>(sortedPages);
            // Example: stored [A,B,C] and orderedIds [C,A] give the queue [C,A]. A's slot takes C,
            // B's slot takes A, and C's slot finds the queue empty, becomes null and is dropped,
            // leaving [C,A].
            _settings.Cached.AppPages = _settings.Cached.AppPages
                .Select(p => !pages.Contains(p) ? p : sorted.Count > 0 ? (AppPage)sorted.Dequeue() : null)
                .Where(p => p != null).ToList();
            _settings.Save(true).ConfigureAwait(false).GetAwaiter().GetResult();
            return true;
        }

        public override AppPageDefaultConfiguration GetAppPageDefaultConfiguration()
        {
            return _settings.Cached.AppPageDefaultConfiguration;
        }

        /// <summary>
        /// Replaces the whole default configuration object, then returns it as read back from the
        /// cache after saving.
        /// </summary>
        public override AppPageDefaultConfiguration UpdateAppPageDefaultConfiguration(AppPageDefaultConfiguration appPageDefaultConfiguration)
        {
            _settings.Cached.AppPageDefaultConfiguration = appPageDefaultConfiguration;
            _settings.Save(true).ConfigureAwait(false).GetAwaiter().GetResult();
            return _settings.Cached.AppPageDefaultConfiguration;
        }

        public override IEnumerable<Group> GetGroups()
        {
            return _settings.Cached.AppPageGroups;
        }

        /// <summary>
        /// Deferred query: the group of each page is looked up when the result is enumerated, not
        /// when this method is called.
        /// </summary>
        public override IEnumerable<IAppPage> GetUngroupedPages()
        {
            return GetPages().Where(c => GetPageGroup(c.Id) == null);
        }

        /// <summary>
        /// Stores a fresh list built from the argument, so this works even when groups is the
        /// cached list itself.
        /// </summary>
        public override IEnumerable<Group> UpdateGroups(IEnumerable<Group> groups)
        {
            _settings.Cached.AppPageGroups = groups.ToList();
            _settings.Save(true).ConfigureAwait(false).GetAwaiter().GetResult();
            return _settings.Cached.AppPageGroups;
        }

        /// <summary>
        /// Returns the first group that lists the id, or null if no group does.
        /// </summary>
        public override Group GetPageGroup(string pageId)
        {
            return GetGroups().FirstOrDefault(g => g.Pages.Any(a => a.Identifier == pageId));
        }

        public NavMenuSettings GetNavMenuSettings()
        {
            return _settings.Cached.GeneralSettings.NavMenuSettings;
        }

        public override async Task AssignPagesToGroup(string[] pageIds, string group)
        {
            // The ids are cleared from every group first, so each page ends up in the target group
            // or in none.
            foreach (var grouping in _settings.Cached.AppPageGroups.Where(y => y.Pages.Any(p => pageIds.Contains(p.Identifier))).ToList())
            {
                grouping.Pages.RemoveAll(p => pageIds.Contains(p.Identifier));
            }
            // A null or empty group name, or a name no group has, leaves the pages ungrouped.
            if (!string.IsNullOrEmpty(group))
            {
                var grouping = _settings.Cached.AppPageGroups.Where(y =>
                    y.GroupName == group).FirstOrDefault();

                grouping?.Pages.AddRange(pageIds.Select(y => new Group.Page {Identifier = y}));
            }

            await _settings.Save(true);
        }

        /// <summary>
        /// Groups are merged by GroupName. An unknown name adds the whole incoming group object; a
        /// known name gains only the page entries whose identifiers it lacks. The settings are
        /// saved once, inside the lock.
        /// </summary>
        public override void ImportGroups(ExportBundle exportBundle)
        {
            lock (_settings)
            {
                foreach (var group in exportBundle.AppPageGroups)
                {
                    var existing = _settings.Cached.AppPageGroups.FirstOrDefault(y => y.GroupName == group.GroupName);
                    if (existing == null)
                    {
                        _settings.Cached.AppPageGroups.Add(group);
                    }
                    else
                    {
                        var pagesToAdd = group.Pages.Where(y => !existing.Pages.Any(p => p.Identifier == y.Identifier))
                            .ToList();
                        existing.Pages.AddRange(pagesToAdd);
                    }
                }
                _settings.Save(true).ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }
    }
}
