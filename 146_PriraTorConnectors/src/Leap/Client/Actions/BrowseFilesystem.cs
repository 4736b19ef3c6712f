/*
 * Browses the Leap filesystem for a field and hands the browse window itself to an
 * IFilesystemHandler. The settings are display and hidden value formats, which default to the
 * handler's formats, a start folder and the browse window settings. While these settings are
 * edited, OnBrowseSetting opens a folder or matter picker for the start folder, and a placeholder
 * chooser for either format. At run time ShowBrowseDialog resolves placeholders, creates a client
 * and lets the handler's ShowWindow fill display_values and hidden_values. Exceptions are logged,
 * shown to the user and returned as Failure.
 */
using PriraTor.Connectors.Leap.UI;
using PriraTor.Connectors.Leap.UI.Forms;
using PriraTor.Connectors.Leap.UI.WPF;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.UI;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System.Windows.Forms;

namespace PriraTor.Connectors.Leap.Client.Actions
{
	internal class BrowseFilesystem : IKfiBrowse
	{
		/// <summary>
		/// Setting ids are the property names of BrowseFilesystemSettings, so keys and properties
		/// stay in step.
		/// </summary>
		private const string DISPLAY_VALUE_FORMAT = nameof(BrowseFilesystemSettings.DisplayValueFormat);
		private const string HIDDEN_VALUE_FORMAT = nameof(BrowseFilesystemSettings.HiddenValueFormat);
		private const string ROOT_FOLDER = nameof(BrowseFilesystemSettings.RootFolder);
		private readonly Connector _connector;
		/// <summary>
		/// Supplies the default formats, the property types listed by the placeholder chooser, and
		/// the browse window itself.
		/// </summary>
		private readonly IFilesystemHandler _filesystemHandler;

		public BrowseFilesystem(Connector connector, IFilesystemHandler filesystem_handler)
		{
			_connector = connector ?? throw new ArgumentNullException(nameof(connector));
			_filesystemHandler = filesystem_handler ?? throw new ArgumentNullException(nameof(filesystem_handler));
		}

		public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
		{
			kfi_field_settings.SettingBrowsing += OnBrowseSetting;

			kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT,
												"Display Value Format",
												"Specify the fields and formatting to use to return values for the selected item.",
												ConnectorBrowseButtons.None,
												ConnectorEditModes.None,
												_filesystemHandler.DefaultDisplayFormat);
			kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT,
												"Hidden Value Format",
												"Specify the fields and formatting to use to return values for the selected item into the Hidden KFI Partner field.",
												ConnectorBrowseButtons.None,
												ConnectorEditModes.None,
												_filesystemHandler.DefaultHiddenFormat);

			kfi_field_settings.AddBrowseSetting(ROOT_FOLDER,
												"Start at folder",
												"Select the workspace/folder to start at when browsing for a folder, or to search within when using a lookup query",
												ConnectorBrowseButtons.None,
												ConnectorEditModes.None,
												"");

			// Browse window settings use an empty prefix; LoadSettings reads them back with the
			// same "" prefix, so both calls must agree.
			kfi_field_settings.AddBrowseWindowSettings("");

			return true;
		}
		
		private static BrowseFilesystemSettings LoadSettings(IContext context, ISettings action_settings)
		{
			return new BrowseFilesystemSettings
			{
				DisplayValueFormat = context.ReplacePlaceholders(action_settings[DISPLAY_VALUE_FORMAT].Value),
				HiddenValueFormat = context.ReplacePlaceholders(action_settings[HIDDEN_VALUE_FORMAT].Value),
				RootFolder = context.ReplacePlaceholders(action_settings[ROOT_FOLDER].Value),
				BrowseWindowSettings = action_settings.LoadBrowseWindowSettings("")
			};
		}

		public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
		{
			// Checks the raw stored format without resolving placeholders; an empty or null hidden
			// format means no hidden data.
			returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
			return ActionResult.Success;
		}

		public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
		{
			return default;
		}

		public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
		{
			field_type = KfiFieldTypes.Text;
			return ActionResult.Success;
		}

		public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
		{
			try
			{
				var options = LoadSettings(context, kfi_field_settings);

				if (!_connector.CreateClient(context, connection_settings, out var client))
				{
					return ActionResult.Failure;
				}

				// The handler receives the resolved formats and root folder and fills both lists
				// itself.
				return _filesystemHandler.ShowWindow(context, options, client, display_values, hidden_values);
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");

				return ActionResult.Failure;
			}
		}

		internal virtual void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
		{
			// The format settings get "}" to pair with the "{" prefix, so a chosen property is
			// written as {Name}; any other id gets no suffix.
			string ResolveSuffix(string setting)
			{
				return (setting == DISPLAY_VALUE_FORMAT || setting == HIDDEN_VALUE_FORMAT) ? "}" : "";
			}

			try
			{
				// Settings are reloaded from ActionSettings; the pickers start from the stored values,
				// placeholders unresolved.
				var options = LoadSettings(e.Context, e.ActionSettings);

				switch (e.CurrentSetting.Id)
				{
					case ROOT_FOLDER:
						// If no client can be created, the switch exits and NewValue is left
						// unset.
						if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
						{
							break;
						}

						// The window may browse folders and matters, starts from the setting's
						// current value and uses the stored browse window settings.
						var (result, value) = DialogUtil.ShowBrowseWindowForId(e.Context, new LeapBrowseWindowMediator(e.Context.Logger, client, BrowseTypes.FOLDER, BrowseTypes.MATTER), e.CurrentSetting.Value, e.Context.OwnerWindowHandle, options.BrowseWindowSettings);
						if (result == ActionResult.Success)
						{
							e.NewValue = value;
						}
						break;

					case DISPLAY_VALUE_FORMAT:
					case HIDDEN_VALUE_FORMAT:
						// The current text is read from ActionSettings so the chooser can start
						// from what is already stored.
						var currentValue = e.ActionSettings[e.CurrentSetting.Id].Value;
						var prefix = "{";
						var suffix = ResolveSuffix(e.CurrentSetting.Id);
						// Chooses the type whose properties the chooser lists; any other id gives
						// default, a null type.
						var settingType = e.CurrentSetting.Id switch
						{
							DISPLAY_VALUE_FORMAT => _filesystemHandler.DefaultDisplayFormatType,
							HIDDEN_VALUE_FORMAT => _filesystemHandler.DefaultHiddenFormatType,
							_ => default
						};

						// If the handler gives no type for this format, no chooser is shown and
						// the value stays as it is.
						if (settingType != default)
						{
							using var placeholderList1 = new ChoosePropertyItemsForm(settingType, prefix, suffix, currentValue)
							{
								FormName = $"{settingType.Name} Placeholders"
							};
							
							// Only an OK result replaces the setting's value; closing the chooser
							// any other way keeps the old one.
							if(placeholderList1.ShowDialog() == DialogResult.OK)
							{
								e.NewValue = placeholderList1.ReturnString;
							}
						}
						break;
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and shown but not rethrown, so the settings editor stays open
				// with the value unchanged.
				e.Context.Logger.LogWarning(ex, ex.ToString());
				e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
			}
		}
	}
}
