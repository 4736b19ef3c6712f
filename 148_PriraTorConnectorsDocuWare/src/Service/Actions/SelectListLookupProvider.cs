/*
 * Supplies a lookup that lists the entries of one file cabinet dialog field's select list.
 * SettingDefinitions declares text settings for the cabinet, the dialog and the field, plus a
 * recent-items checkbox. LookupValuesAsync opens a client, reads those settings back, checks that
 * the three names are present, fetches the list and returns it sorted as LookupValue items.
 * Failures, including ones raised while creating the client, come back as a LookupValuesResult
 * with a status code instead of an exception.
 */
using PriraTor.Connectors.DocuWare.Library.Exceptions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.DocuWare.Service.Actions
{
  internal class SelectListLookupProvider : ILookup
  {
    private readonly Connector _connector;

    /// <summary>
    /// Setting keys shared by SettingDefinitions and LookupValuesAsync; both read them from these
    /// constants, so a key only has to change here.
    /// </summary>
    private const string FILE_CABINET = "FileCabinet";
    private const string FILE_CABINET_DIALOG = "FileCabinetDialog";
    private const string FILE_CABINET_FIELD = "FileCabinetField";
    private const string RECENT_ITEMS_ONLY = "RecentItemsOnly";

    public SelectListLookupProvider(Connector connector)
    {
      _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings lookup_settings)
    {
      lookup_settings.AddTextSetting(
        FILE_CABINET, "File Cabinet",
        "Select the File Cabinet containing the Field for the required Select List.",
        TextBoxValidations.NotEmpty);

      lookup_settings.AddTextSetting(
        FILE_CABINET_DIALOG,
        "File Cabinet Dialog",
        "Select the File Cabinet Dialog to be used for retrieving the required Select List.",
        TextBoxValidations.NotEmpty);

      lookup_settings.AddTextSetting(
        FILE_CABINET_FIELD,
        "File Cabinet Field",
        "Select the File Cabinet Field to be used for retrieving the required Select List.",
        TextBoxValidations.NotEmpty);

      lookup_settings.AddCheckBoxSetting(
        RECENT_ITEMS_ONLY,
        "Recent Items Only",
        "Restrict select list to recent items only",
        "true",
        "false",
        false);

      return true;
    }

    public Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
    {
      try
      {
        // The client is created before the settings are checked, so a connection failure is
        // reported even when names are missing. The using block disposes it on every return path,
        // including the early error returns.
        using (var docuwareapi = _connector.CreateClient(context, connection_settings))
        {
          var recent_items_only = lookup_settings[RECENT_ITEMS_ONLY].Checked;
          var file_cabinet = lookup_settings[FILE_CABINET].Value;
          var file_cabinet_dialog = lookup_settings[FILE_CABINET_DIALOG].Value;
          var file_cabinet_field = lookup_settings[FILE_CABINET_FIELD].Value;

          // Checked again here, despite the NotEmpty validation, so that a missing value produces
          // a logged warning and an ERROR result before any server call.
          if (string.IsNullOrEmpty(file_cabinet))
          {
            context.Logger.LogWarning("File Cabinet is required to lookup File Cabinet Dialog Fields");
            return Task.FromResult(new LookupValuesResult(StatusCodes.ERROR, "File Cabinet is required to lookup File Cabinet Dialog Fields") as LookupValuesResult);
          }

          if (string.IsNullOrEmpty(file_cabinet_dialog))
          {
            context.Logger.LogWarning("File Cabinet Dialog is required to lookup File Cabinet Dialog Fields");
            return Task.FromResult(new LookupValuesResult(StatusCodes.ERROR, "File Cabinet Dialog is required to lookup File Cabinet Dialog Fields") as LookupValuesResult);
          }


          if (string.IsNullOrEmpty(file_cabinet_field))
          {
            context.Logger.LogWarning("File Cabinet Field is required to lookup File Cabinet Dialog Fields");
            return Task.FromResult(new LookupValuesResult(StatusCodes.ERROR, "File Cabinet Field is required to lookup File Cabinet Dialog Fields") as LookupValuesResult);
          }

          var select_list = docuwareapi.GetFileCabinetDialogFieldSelectList(file_cabinet, file_cabinet_dialog, file_cabinet_field, recent_items_only);

          // A null list gives an empty SUCCESS result. Items sort with the default string
          // comparer, so "beta" and "Alpha" come back as "Alpha", "beta". Sorting and projection
          // are deferred until the caller enumerates the values.
          var values = select_list?
              .OrderBy(field_item => field_item)
              .Select(field_item => new LookupValue() { Name = field_item })
              ?? Enumerable.Empty<LookupValue>();

          return Task.FromResult(new LookupValuesResult(StatusCodes.SUCCESS, values));
        }
      }
      catch (UnauthorisedException unauthorised_ex)
      {
        // The specific catches come before System.Exception, so authorisation and permission
        // failures keep their UNAUTHORISED and FORBIDDEN codes.
        context.Logger.LogWarning(unauthorised_ex, unauthorised_ex.ToString());
        return Task.FromResult(new LookupValuesResult(StatusCodes.UNAUTHORISED, unauthorised_ex.Message));
      }
      catch (ForbiddenException forbidden_ex)
      {
        context.Logger.LogWarning(forbidden_ex, forbidden_ex.ToString());
        return Task.FromResult(new LookupValuesResult(StatusCodes.FORBIDDEN, forbidden_ex.Message));
      }
      catch (System.Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        // Any other failure maps to ERROR carrying only the exception message, while the full
        // exception text goes to the log.
        return Task.FromResult(new LookupValuesResult(StatusCodes.ERROR, ex.Message));
      }
    }
  }
}
