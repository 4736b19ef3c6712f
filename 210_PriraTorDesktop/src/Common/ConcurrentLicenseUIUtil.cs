/*
 * Shows a dialog when a concurrent license could not get a seat, and loops until one of four
 * things happens: the user continues, the user exits, the user switches to a local license, or a
 * re-acquire makes the application context's license valid. Each pass builds a message from the
 * last acquire status and its errors. It also offers a valid non-concurrent license from the
 * common data folder if one loads. When the user neither continues nor exits, it calls Acquire
 * again and applies the resulting load result to the context. The return value tells the caller
 * whether the application should keep running.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Core.AuthorityServer;
using PriraTor.Core.Common;
using PriraTor.Desktop.Licensing.UI.WinForms;
using PriraTor.IO;
using PriraTor.Licensing.Models;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Common
{
	/// <summary>
	/// Handles errors relating to the situation when we have a Concurrent license, but couldn't acquire a seat.
	/// </summary>
	internal static class ConcurrentLicenseUIUtil
	{
		/// <summary>
		/// Returns false only when the user picks the exit option. Every other way out returns
		/// true, including a Continue or Error choice while the license is still invalid.
		/// server_name is passed by ref to Acquire, so later passes reuse whatever server it set.
		/// </summary>
		public static bool PromptToReacquire(AppContext app_context, string license_path, string server_name, ConcurrentLicense license, ConcurrentLicense.AcquireConcurrentLicenseResult acquire_result, IWin32Window owner, ILogger logger)
		{
			var ret = false;
			var exitApp = false;

			do
			{
				var title = "Could not obtain a license";

				// A null endpoint or address shows <OFFLINE> in place of the host name.
				var message = $"The license server '{(license.ServerEndpoint?.BaseAddress?.Host ?? "<OFFLINE>")}' ";

				switch (acquire_result.Status)
				{
					case ConcurrentLicense.AcquireConcurrentLicenseErrors.serverOffline:
					case ConcurrentLicense.AcquireConcurrentLicenseErrors.serverUnreachable:
						message += "is offline or not responding\n\nPlease contact your local administrator for assistance";
						break;

					case ConcurrentLicense.AcquireConcurrentLicenseErrors.requestDenied:
						message += "refused the license request";
						break;

					case ConcurrentLicense.AcquireConcurrentLicenseErrors.serverError:
					default:
						message += "is unable to provide a valid license";
						break;
				}

				// Details are added only when at least one error string is non-empty; the join
				// then includes every entry, empty ones too.
				if (acquire_result.Errors?.Any(e => !string.IsNullOrEmpty(e)) == true)
				{
					message += $"\n\nDetails: {string.Join("\n", acquire_result.Errors)}";
				}

				// Looked up again on each pass, so the local-license choice reflects the file as
				// it is now.
				var local_license_result = LocalLicenseOrDefault(app_context, logger);

				var can_use_local_license = local_license_result != null;

				logger.LogInformation("Showing Unlicensed Dialog");
				try
				{
					using (var unlicensed_dialog = new Unlicensed_Dialog(app_context, logger))
					{
						unlicensed_dialog.ShowInTaskbar = true;

						var draw_result = unlicensed_dialog.ShowUnlicensedDialog(owner, title, message, can_use_local_license);
						// An Error result is treated like Continue, so it also ends the loop.
						ret = draw_result == UnlicensedDialogResult.Continue
							|| draw_result == UnlicensedDialogResult.Error;
						exitApp = draw_result == UnlicensedDialogResult.ExitPriraTor;

						if (draw_result == UnlicensedDialogResult.UseLocalLicense)
						{
							logger.LogInformation("Using local {license_type} license instead of Concurrent", local_license_result.License.LicenseType);
							app_context.License.ApplyLicenseLoadResult(local_license_result);
							// Returns at once, skipping the re-acquire and the loop condition.
							return true;
						}
					}
				}
				catch(Exception e)
				{
					// An exception leaves ret and exitApp false, so control falls through to
					// another acquire attempt.
					logger.LogError("{ex}", e);
				}
				logger.LogInformation("Unlicensed Dialog Closed");

				// re-acquire?
				if (!ret && !exitApp)
				{
					// If Acquire leaves server_name empty, the host of the license's endpoint is
					// used for the reload below.
					acquire_result = license.Acquire(ref server_name);

					var selectedItem = acquire_result.Value ?? string.Empty;

					if (string.IsNullOrEmpty(server_name))
					{
						server_name = license.ServerEndpoint?.BaseAddress?.Host ?? string.Empty;
					}

					// The executable name without extension is passed to the licensing service
					// along with the application path and instance details.
					var module_file_name = System.IO.Path.GetFileNameWithoutExtension(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);

					// user has selected a "Seat".. reload license
					var new_license_result = acquire_result.LoadLicenseResult ??  LicensingServiceProxy.Instance.LoadLicense(license_path, ApplicationInstance.ApplicationFolders.ApplicationPath, ApplicationInstance.ApplicationInfo.ApplicationInstanceName, module_file_name, ApplicationInstance.ApplicationInfo.InstanceNumber, server_name, selectedItem);

					// A load result returned by Acquire is used as is; otherwise the license file
					// is reloaded with the server and the selected seat. Applying it updates
					// app_context.License, whose IsValid decides whether the loop repeats.
					app_context.License.ApplyLicenseLoadResult(new_license_result);

					// Errors are merged only when the reload was done here, so the next dialog
					// pass lists them under Details.
					if (new_license_result != acquire_result.LoadLicenseResult && new_license_result != null && new_license_result.ErrorMessages.Any())
					{
						acquire_result.AddAdditionalErrors(new_license_result.ErrorMessages);
					}
				}
			} while (!ret && !exitApp && !app_context.License.IsValid);

			return !exitApp;
		}

    /// <summary>
    /// Returns a load result only for PriraTor.lic in the common data folder that is valid and not
    /// concurrent. A missing file, an invalid or concurrent license, or an exception gives null;
    /// exceptions are logged.
    /// </summary>
    private static LoadLicenseResult LocalLicenseOrDefault(AppContext app_context, ILogger logger)
    {
      try
      {
        // hard-code look on local machine for a /desktop license
        var local_license_path = PathUtil.Combine(app_context.CommonDataFolder, "PriraTor.lic");
        if (File.Exists(local_license_path))
        {
          var module_file_name = System.IO.Path.GetFileNameWithoutExtension(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
          // Unlike the concurrent reload, this passes ApplicationName instead of
          // ApplicationInstanceName, and no server or seat.
          var result = LicensingServiceProxy.Instance.LoadLicense(local_license_path, ApplicationInstance.ApplicationFolders.ApplicationPath, ApplicationInstance.ApplicationInfo.ApplicationName, module_file_name, ApplicationInstance.ApplicationInfo.InstanceNumber);
          if (result != null && result.IsValid && result.License?.LicenseType != LicenseTypes.Concurrent)
          {
            return result;
          }
        }
      }
      catch (Exception e)
      {
        logger.LogError("{ex}", e);
      }

      return null;
    }

  }
}
