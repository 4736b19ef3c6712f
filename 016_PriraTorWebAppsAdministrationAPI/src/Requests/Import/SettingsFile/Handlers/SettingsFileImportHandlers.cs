// Written for the build: the handlers of the settings-file check and app page import (not shipped). The uploaded
// file is read as a site's settings file, as the settings manager (017) reads this site's own. The check lists
// its app pages; the import adds the pages chosen by name to this site's settings, leaving out a page whose id
// this site already has. A file that is missing or not a settings file is a bad request.
using System.IO.Abstractions;
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Import.SettingsFile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Administration.API.Requests.Import.SettingsFile.Handlers;

internal class SettingsFileImportHandlers :
    IRequestHandler<CheckSettingsFileRequest, SettingsFileImportResponse>,
    IRequestHandler<ImportAppPagesRequest, SettingsFileImportResponse>
{
    private readonly SettingsManager _settingsManager;
    private readonly IFileSystem _fileSystem;

    public SettingsFileImportHandlers(SettingsManager settingsManager, IFileSystem fileSystem)
    {
        _settingsManager = settingsManager;
        _fileSystem = fileSystem;
    }

    public async Task<SettingsFileImportResponse> Handle(CheckSettingsFileRequest request, CancellationToken cancellationToken)
    {
        var uploaded = await read(request.File, cancellationToken);
        return new SettingsFileImportResponse { AppPages = uploaded.AppPages.Select(page => describe(page, false)).ToArray() };
    }

    public async Task<SettingsFileImportResponse> Handle(ImportAppPagesRequest request, CancellationToken cancellationToken)
    {
        var uploaded = await read(request.File, cancellationToken);
        var chosen = uploaded.AppPages.Where(page => (request.AppPagesToImport ?? []).Contains(page.Name)).ToList();
        var imported = chosen.Where(page => !exists(page)).ToList();
        _settingsManager.Cached.AppPages.AddRange(imported);
        if (imported.Count > 0)
            await _settingsManager.Save(true);

        return new SettingsFileImportResponse
        {
            AppPages = chosen.Select(page => describe(page, imported.Contains(page))).ToArray(),
            Message = $"{imported.Count} of {chosen.Count} app pages imported"
        };
    }

    private bool exists(AppPage page) => _settingsManager.Cached.AppPages.Any(site => site.Id == page.Id);

    private SettingsFileAppPage describe(AppPage page, bool imported) => new()
    {
        Id = page.Id, Name = page.Name, Type = page.GetType().Name, Exists = !imported && exists(page), Imported = imported
    };

    private async Task<SettingsModel> read(IFormFile file, CancellationToken cancellationToken)
    {
        if (file == null || file.Length == 0)
            throw new HttpResponseException(HttpStatusCode.BadRequest, "A settings file is required");

        var path = _fileSystem.Path.GetTempFileName();
        try
        {
            await using (var target = _fileSystem.File.Create(path))
                await file.CopyToAsync(target, cancellationToken);
            return new SettingsManager(path, _fileSystem.Path.GetTempPath(), _fileSystem, null).Cached;
        }
        catch (InvalidOperationException e)
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest, $"Not a settings file: {e.Message}");
        }
        finally
        {
            _fileSystem.File.Delete(path);
        }
    }
}
