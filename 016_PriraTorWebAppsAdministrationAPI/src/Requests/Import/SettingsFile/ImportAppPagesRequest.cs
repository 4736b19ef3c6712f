/*
 * Bundles an uploaded settings file with the names of the app pages to import from it, sent
 * through MediatR for a SettingsFileImportResponse.
 */
using PriraTor.WebApps.Administration.API.Models.Import.SettingsFile;
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Administration.API.Requests.Import.SettingsFile;

public class ImportAppPagesRequest : IRequest<SettingsFileImportResponse>
{
    public string[] AppPagesToImport { get; }
    public IFormFile File { get; }

    public ImportAppPagesRequest(string[] appPagesToImport, IFormFile file)
    {
        AppPagesToImport = appPagesToImport;
        File = file;
    }
}
