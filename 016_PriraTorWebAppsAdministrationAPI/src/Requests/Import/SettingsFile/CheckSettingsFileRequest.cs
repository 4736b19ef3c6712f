/*
 * Carries an uploaded settings file through MediatR to a handler that answers with a
 * SettingsFileImportResponse.
 */
using PriraTor.WebApps.Administration.API.Models.Import.SettingsFile;
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Administration.API.Requests.Import.SettingsFile;

public class CheckSettingsFileRequest : IRequest<SettingsFileImportResponse>
{
  public IFormFile File { get; }

  public CheckSettingsFileRequest(IFormFile file)
  {
    File = file;
  }
}
