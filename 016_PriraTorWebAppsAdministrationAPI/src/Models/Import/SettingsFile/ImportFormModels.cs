// Written for the build: the multipart form bodies of the settings-file import (not shipped): the
// uploaded settings file, and for the import step the app pages chosen from it.
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Administration.API.Models.Import.SettingsFile;

public class ParseFileModel
{
    public IFormFile SettingsFile { get; set; }
}

public class ImportAppPagesFromSettingsModel
{
    public string[] AppPagesToImport { get; set; } = [];
    public IFormFile SettingsFile { get; set; }
}
