/*
 * Changes which named upload configuration is current and checks the new upload's name references
 * after each switch. Both methods catch and log any exception and then report false.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Integrations.Plugins;
using PriraTor.Core.Settings;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Utility;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Uploads;

public static class CurrentUpload
{
	public static bool SwitchTo(ApplicationConfiguration app_config, string upload_name, ILogger logger)
	{
		try
		{
			bool success = true;

			// An empty name, or one matching the current upload when compared case-insensitively,
			// changes nothing and still returns true.
			if (!string.IsNullOrEmpty(upload_name) && !string.Equals(app_config.CurrentUploadName, upload_name, StringComparison.CurrentCultureIgnoreCase))
			{
				if (app_config.Uploads.ContainsName(upload_name))
				{
					app_config.CurrentUploadName = upload_name;

					var upload_config = app_config.Uploads[upload_name];
					ConfigurationReferenceValidator.ValidateNameReferencesOnUpload(app_config, upload_config, logger);
				}
				else
				{
					logger.LogWarning("Upload '{upload_name:l}' does not exist", upload_name);
					success = false;
				}
			}

			return success;
		}
		catch (Exception e)
		{
			logger.LogError("{ex}", e);
		}

		return false;
	}

	/// <summary>
	/// Unlike SwitchTo, an unknown name returns false without a warning, and the switch and
	/// validation run even when the name is already current. Settings are saved only when
	/// requested.
	/// </summary>
	public static bool Set(AppContext app_context, Plugin current_plugin, string upload_name, bool save_settings, ILogger logger)
	{
		try
		{
			if (app_context.AppConfig.Uploads.ContainsName(upload_name))
			{
				app_context.AppConfig.CurrentUploadName = upload_name;
				var upload = SettingsUtil.CurrentUpload(app_context);
				ConfigurationReferenceValidator.ValidateNameReferencesOnUpload(app_context.AppConfig, upload, logger);

				if (save_settings)
				{
					SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
				}

				return true;
			}
		}
		catch (Exception e)
		{
			logger.LogError("{ex}", e);
		}

		return false;
	}
}
