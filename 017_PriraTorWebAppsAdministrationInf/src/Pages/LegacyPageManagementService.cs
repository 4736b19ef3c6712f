/*
 * Reads the administration app's pages and page groups from a SettingsModel and hands them out as
 * legacy page wrappers. Every lookup filters the model's AppPages and then passes each stored page
 * through project, which picks a wrapper class by the page's runtime type. Groups come from
 * AppPageGroups, and any page whose Id appears in no group is collected into one extra unnamed
 * group. The service keeps only the model reference, so each call reads the model as it is at that
 * moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.BarcodeCoversheet;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Classification;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.CustomBarcode;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Dashboard;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.QuickLinks;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Administration.Pages;
using Group = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Group;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages
{
    public class LegacyPageManagementService : IPageManagementService
    {
        private readonly SettingsModel _model;

        public LegacyPageManagementService(SettingsModel model)
        {
            _model = model;
        }

        public IEnumerable<IPage> GetPages()
        {
            // Results are produced lazily, so pages are projected again each time the sequence is
            // enumerated.
            return _model.AppPages.Select(project).Where(page => page != null);
        }

        /// <summary>
        /// Returns default(TPage) both when no page has this id and when the matching page's
        /// wrapper is not a TPage.
        /// </summary>
        public TPage GetPage<TPage>(string id)
        {
            return _model.AppPages
                .Where(page => page.Id == id)
                .Select(project)
                .OfType<TPage>()
                .FirstOrDefault();
        }

        public IPage GetPage(string id)
        {
            return _model.AppPages
                .Where(page => page.Id == id)
                .Select(project)
                .FirstOrDefault();
        }

        public IPage GetFormsPageByShareLink(string id)
        {
            // A forms page matches when any of its links has an Alias or Id text equal to id,
            // ignoring case, so either form of a share link finds the same page.
            var formsPage = _model.AppPages.OfType<DFAPage>().FirstOrDefault(f => f.Links.FirstOrDefault(link => string.Equals(link.Alias, id, StringComparison.InvariantCultureIgnoreCase) || string.Equals(link.Id.ToString(), id, StringComparison.InvariantCultureIgnoreCase)) != null);

            if (formsPage != null)
            {
                return new Forms.LegacyFormsPage(formsPage);
            }

            return null;

        }

        /// <summary>
        /// Iterator: groups are read only when the caller enumerates, in AppPageGroups order, with
        /// the ungrouped bucket (null name and icon) yielded last. When loadPages is false each
        /// entry holds only the identifier and a null page.
        /// </summary>
        public IEnumerable<IGroup> GetGroups(bool loadPages = false, bool includeUngrouped = true)
        {
            // ToList copies the group list when enumeration starts, so later changes to
            // AppPageGroups do not affect this loop.
            foreach (var group in _model.AppPageGroups.ToList())
            {
                yield return new LegacyGroup
                (
                    group.GroupName,
                    (group.Pages.Select(p => new LegacyGroupPage(p.Identifier, (loadPages ? GetPage(p.Identifier) : null)))),
                    group.Icon,
                    group.SingleMenuItem
                );
            }

            if (!includeUngrouped)
                yield break;

            yield return new LegacyGroup
            (
                null,
                getUngroupedPages(loadPages),
                null,
                false
            );
        }

        private IEnumerable<LegacyGroupPage> getUngroupedPages(bool loadPages = false)
        {
            // This query is deferred, so Contains below walks every group's pages again for each
            // AppPage. For example, with groups holding "a" and "b" and pages a, b, c, only c is
            // returned.
            var groupedPages = _model.AppPageGroups.SelectMany(g => g.Pages)
                .Select(page => page.Identifier);

            var ungroupedPages = _model.AppPages
                .Where(p => !groupedPages.Contains(p.Id))
                .Select(page => new LegacyGroupPage(page.Id, (loadPages ? GetPage(page.Id) : null)));

            return ungroupedPages;
        }

        public IEnumerable<IPage> GetGroupPages(string id = null)
        {
            if (id == null)
            {
                // Ungrouped pages are always loaded here so Page is filled in.
                return getUngroupedPages(true).Select(page => page.Page);
            }
            else
            {
                // Group names are compared exactly, including case, and the first group with that
                // name wins.
                var group = _model.AppPageGroups.FirstOrDefault(g => g.GroupName == id);

                // An identifier with no matching AppPage yields a null entry rather than being
                // skipped.
                if (group != null)
                    return group.Pages.Select(p => GetPage(p.Identifier));
            }

            return Enumerable.Empty<IPage>();
        }

        /// <summary>
        /// Takes in an app page and constructs a legacy type from it
        /// </summary>
        private IPage project(AppPage page)
        {
            // Cases are checked top to bottom and the first type that matches wins. Any type not
            // listed becomes an UnknownPage, so this method never returns null.
            switch (page)
            {
                case QLAPage quicklinkPage:
                    return new Models.Pages.QuickLinks.LegacyQuickLinkPage(quicklinkPage);
                case RIAPage role:
                    // Only the indexing wrapper also receives the whole settings model.
                    return new Indexing.LegacyIndexingPage(role, _model);
                case MTFPage monitoring:
                    return new Monitoring.LegacyMonitoringPage(monitoring);
                case DFAPage forms:
                    return new Forms.LegacyFormsPage(forms);
                case BCGPage barcode:
                    return new Barcode.LegacyBarcodeCoversheetPage(barcode);
                case CBGPage custombarcode:
                    return new CustomBarcode.LegacyCustomBarcodePage(custombarcode);
                case FUAPage upload:
                    return new Upload.LegacyUploadPage(upload);
                case DPDPage dashboard:
                    return new Dashboard.LegacyDashboardPage(dashboard);
                case DCAPage dca:
                    return new Classification.LegacyClassificationPage(dca);
                default:
                    return new UnknownPage(page);
            }
        }

    }
}
