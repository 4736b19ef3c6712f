/*
 * Finds the app pages that have indexing import logs by comparing the subfolder names of the
 * import log folder with page ids. A page is returned when it is an RIAPage with at least one
 * import and its Id matches a folder name, ignoring case. A missing folder gives an empty result.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Logs.Indexing.Handlers
{
    internal class GetIndexingLogPagesRequestHandler : IRequestHandler<GetIndexingLogPagesRequest, IEnumerable<AppPageModel>>
    {
        private const string logDirectory = "~/App_Data/_internal/indexing/imports/logs";
        private readonly IFileSystem _fileSystem;
        private readonly SettingsModel _settings;

        public GetIndexingLogPagesRequestHandler(SettingsModel settings, IFileSystem fileSystem)
        {
            _settings = settings;
            _fileSystem = fileSystem;
        }

        public async Task<IEnumerable<AppPageModel>> Handle(GetIndexingLogPagesRequest request,
            CancellationToken cancellationToken)
        {
            var logDir = _fileSystem.DirectoryInfo.FromDirectoryName(logDirectory);
            if (!logDir.Exists)
                return Enumerable.Empty<AppPageModel>();

            var pageIds = logDir.GetDirectories().Select(y => y.Name).ToList();

            // With folders "abc" and "DEF", a page whose Id is "def" and that has imports is
            // selected, but a page with that Id and no imports is not. ToList runs the filtering
            // before the conversion.
            return _settings.AppPages.Where(y => y is RIAPage ria &&
                                                 ria.Imports.Any())
                .Cast<RIAPage>()
                .Where(y => pageIds.Any(p => string.Equals(p, y.Id, StringComparison.InvariantCultureIgnoreCase)))
                .ToList()
                .Select(AppPageModel.ConvertToAppPageModel);
        }
    }
}
