/*
 * Declares the page administration service: reading, creating, updating, deleting, enabling,
 * ordering and grouping pages, plus import and export through streams. Import has two routes:
 * ImportPages with a stream, or ParseExportBundle followed by ImportPages with the bundle, so a
 * caller can hold the parsed bundle between the two calls. The default page configuration is read
 * and replaced as a whole object.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Models.AppPageDefaults;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Services
{
    public interface IPageService
    {
        IEnumerable<IAppPage> GetPages();
        [System.Obsolete("Should no longer be implemented. IQueryable of GetPages should be used instead")]
        bool TryGetPage(string pageId, out IAppPage appPage);
        IAppPage UpdatePage(IAppPage page, string existingId = null);
        IAppPage CreatePage(IAppPage page);
        bool DeletePage(string pageId);
        Task<bool> DeletePages(string[] pageIds);
        Task<bool> EnableDisablePages(string[] pageIds, bool enable);
        bool MovePage(string pageId, string destinationId, bool moveAfter = false);
        bool ReorderPages(string[] orderedIds);
        /// <summary>
        /// resolveDependancies defaults to false, while ImportPages defaults importPageDependancies
        /// to true and ImportFields defaults it to false.
        /// </summary>
        void ExportPages(string[] pages, Stream writeTo, bool resolveDependancies = false);
        void ImportPages(Stream readFrom, bool importPageDependancies = true);
        ExportBundle ParseExportBundle(Stream readFrom);
        void ImportPages(ExportBundle bundle, bool importPageDependancies = true);
        void ImportFields(string pageId, Stream readFrom, bool importPageDependancies = false);
        AppPageDefaultConfiguration GetAppPageDefaultConfiguration();
        AppPageDefaultConfiguration UpdateAppPageDefaultConfiguration(AppPageDefaultConfiguration appPageDefaultConfiguration);
        IEnumerable<Group> GetGroups();
        IEnumerable<IAppPage> GetUngroupedPages();
        IEnumerable<Group> UpdateGroups(IEnumerable<Group> groups);

        /// <summary>
        /// The @ prefix escapes the group keyword so it can serve as the parameter name.
        /// </summary>
        Task AssignPagesToGroup(string[] pageIds, string @group);

        Group GetPageGroup(string pageId);
    }
}
