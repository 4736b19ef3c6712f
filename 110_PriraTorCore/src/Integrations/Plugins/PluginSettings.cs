/*
 * Exposes plugin settings as typed get and save calls addressed by backslash-separated key paths,
 * each routed through one string reader or one string writer. The first path part picks the
 * branch. System values are read from the plugin context, Plugin values live in the context's
 * global or local ad hoc settings through ConfigHelper, and Tools values trigger actions; later
 * parts pick the item. Tool paths form a call sequence: saving Tools\SourceFile and
 * Tools\TargetFile stores two paths on the instance, and a later read of Tools\AppendPages or
 * Tools\PrependPages merges them and clears both.
 */
using System;
using System.Linq;
using PriraTor.Collections.Extensions;
using PriraTor.Connectors.Sdk;
using PriraTor.Core.Text.Placeholders;
using PriraTor.Interfaces;
using PriraTor.Primitives.Extensions;
using PriraTor.Primitives.Formatting;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Placeholders;

namespace PriraTor.Core.Integrations.Plugins
{
	//
	//	Settings
	//	========
	//
	//	System\Global\ReplaceSystemPlaceholders
	//	System\Global\ReplaceSecurePlaceholders
	//	System\Global\MainFormHwnd				(also UploadFormHwnd)
	//	System\Global\SuppressDialogs			(also RoutingMode)
	//	System\Global\IsValidationMode
	//	System\Global\ValidationErrorMessage		read/write
	//
	//	System\Job\ImportFileTypes
	//	System\Job\DeleteFileTypes
	//
	//	System\Kfi\ReplaceFieldPlaceholders
	//	System\Upload\ReplaceFieldPlaceholders
	//
	//	Plugin\Global\<Name>
	//	Plugin\Job\<Name>
	//	Plugin\Kfi\<Name>
	//	Plugin\KfiField\<Name>
	//	Plugin\Upload\<Name>
	//
	//	Tools\SourceFile						write
	//	Tools\TargetFile						write
	//	Tools\AppendPages
	//	Tools\PrependPages
	//
	public class PluginSettings : ISystemSettings
	{
		/// <summary>
		/// The combiner, user query and context are required and throw ArgumentNullException when
		/// null; the logger is stored as given.
		/// </summary>
		internal PluginSettings(IDocumentCombiner document_combiner, Core.ICurrentUserQuery current_user_query, PluginContext plugin_context, ILogger logger)
		{
			_documentCombiner = document_combiner ?? throw new ArgumentNullException(nameof(document_combiner));
			_pluginContext = plugin_context ?? throw new ArgumentNullException(nameof(plugin_context));
			_logger = logger;
			_currentUserQuery = current_user_query ?? throw new ArgumentNullException(nameof(current_user_query));
		}

		/// <summary>
		/// Central reader behind every typed getter. Path parts are matched case-insensitively,
		/// e.g. plugin\KFI\Name reaches the local ad hoc settings, with Name passed on as written.
		/// </summary>
		private string StringSetting(string key_path, string default_value, bool is_encrypted, bool is_path)
		{
			var path_components = key_path.Split('\\');
			// Only fewer than two parts are rejected here. System and Plugin branches read a third
			// part, so a two-part path such as System\Global throws IndexOutOfRangeException
			// further down.
			if (path_components.Length < 2)
				throw new Exception("Invalid path supplied (too few components): " + key_path);

			switch (path_components[0].ToLowerInvariant())
			{
				case "system": return SystemStringSetting(path_components, default_value);
				case "plugin": return PluginStringSetting(path_components, default_value, is_encrypted, is_path);
				case "tools": return ToolStringSetting(path_components);

				default:
					throw new Exception("Invalid base path supplied: " + path_components[0]);
			}
		}

		private string SystemStringSetting(string[] path_components, string default_value)
		{
			switch (path_components[1].ToLowerInvariant())
			{
				case "global": return SystemGlobalStringSetting(path_components, default_value);
				case "job": return SystemJobStringSetting(path_components, default_value);
				case "kfi": return SystemKFIStringSetting(path_components, default_value);
				case "kfifield": return SystemKFIFieldStringSetting(path_components, default_value);
				case "upload": return SystemUploadStringSetting(path_components, default_value);

				default:
					throw new Exception("Settings sub path does not exist: " + path_components[1]);
			}
		}

		/// <summary>
		/// Reading AppendPages or PrependPages merges the saved source and target paths and reports
		/// the outcome as True or False. Both paths must be non-empty; otherwise an error is logged
		/// and False is returned.
		/// </summary>
		private string ToolStringSetting(string[] path_components)
		{
			var success = false;
			switch (path_components[1].ToLowerInvariant())
			{
				case "appendpages":
				case "prependpages":
					if (!string.IsNullOrEmpty(_toolSourceFile) && !string.IsNullOrEmpty(_toolTargetFile))
					{
						// PrependPages is picked by a case-insensitive match on the enum member
						// name, so the only other accepted spelling, appendpages in any case,
						// gives AppendPages.
						var merge_action = string.Equals(path_components[1], nameof(MergeActions.PrependPages)
							, StringComparison.InvariantCultureIgnoreCase) ? MergeActions.PrependPages : MergeActions.AppendPages;
						success = _documentCombiner.MergeDocuments(_toolSourceFile, _toolTargetFile, merge_action);
					}
					else
					{
						_logger.LogError("ToolStringSetting: Target file setting is required");
						success = false;
					}

					break;
				default:
					throw new Exception("Settings sub path does not exist: " + path_components[1]);
			}

			// The paths are cleared after every append or prepend read, whether the merge ran or
			// was skipped, so each merge needs both paths saved again. An unknown tool name throws
			// before reaching here and leaves them set.
			_toolSourceFile = string.Empty;
			_toolTargetFile = string.Empty;

			return success.ToString();
		}

		/// <summary>
		/// For the two replace entries default_value is the text to transform, not a fallback; e.g.
		/// reading ReplaceSystemPlaceholders with a template returns that template with its
		/// placeholders replaced.
		/// </summary>
		private string SystemGlobalStringSetting(string[] path_components, string default_value)
		{
			switch (path_components[2].ToLowerInvariant())
			{
				case "replacesystemplaceholders":
					return _pluginContext.PlaceholderReplacer.Replace(default_value);
				case "replacesecureplaceholders":
					// The secure handler is registered on the clone rather than on the context's
					// replacer, and a null input is treated as an empty string.
					return _pluginContext.PlaceholderReplacer.Clone().RegisterHandler(new SecureSessionPlaceholderHandler(_currentUserQuery.CurrentUser))
						.Replace(default_value ?? string.Empty);
				case "uploadformhwnd":
				case "mainformhwnd":
					// Both window-handle names return the same owner handle, and SuppressDialogs
					// and RoutingMode likewise return one shared flag.
					return _pluginContext.OwnerHwnd.ToString();
				case "suppressdialogs":
				case "routingmode":
					return _pluginContext.SuppressDialogs.ToString();
				case "isvalidationmode":
					return _pluginContext.IsValidationMode.ToString();
				case "validationerrormessage":
					return _pluginContext.ValidationErrorMessage;

				default:
					throw new Exception("Settings sub path does not exist: " + path_components[2]);
			}
		}

		/// <summary>
		/// These values come straight from the context, whatever default is passed.
		/// </summary>
		private string SystemJobStringSetting(string[] path_components, string default_value)
		{
			switch (path_components[2].ToLowerInvariant())
			{
				case "importfiletypes":
					return _pluginContext.FilesToImport;
				case "deletefiletypes":
					return _pluginContext.FilesToDelete;

				default:
					throw new Exception("Settings sub path does not exist: " + path_components[2]);
			}
		}

		private string SystemKFIStringSetting(string[] path_components, string default_value)
		{
			switch (path_components[2].ToLowerInvariant())
			{
				case "replacefieldplaceholders":
					return _pluginContext.PlaceholderReplacer.Replace(default_value);

				default:
					throw new Exception("Settings sub path does not exist: " + path_components[2]);
			}
		}

		/// <summary>
		/// Every KfiField system path is rejected once the third part has been read for the
		/// message.
		/// </summary>
		private string SystemKFIFieldStringSetting(string[] path_components, string default_value)
		{
			throw new Exception("Settings sub path does not exist: " + path_components[2]);
		}

		private string SystemUploadStringSetting(string[] path_components, string default_value)
		{
			switch (path_components[2].ToLowerInvariant())
			{
				case "replacefieldplaceholders":
					// Unlike the Global and Kfi branches, this one checks for a missing replacer
					// and then returns the input unchanged.
					if (_pluginContext.PlaceholderReplacer != null)
					{
						return _pluginContext.PlaceholderReplacer.Replace(default_value);
					}

					return default_value;

				default:
					throw new Exception("Settings sub path does not exist: " + path_components[2]);
			}
		}

		/// <summary>
		/// Global reads the context's global ad hoc settings. Job, Kfi, KfiField and Upload all
		/// share the local set, so one name under any of them reads the same entry.
		/// </summary>
		private string PluginStringSetting(string[] path_components, string default_value, bool is_encrypted, bool is_path)
		{
			switch (path_components[1].ToLowerInvariant())
			{
				case "global":
					return ConfigHelper.GetSettingValue(_pluginContext.GlobalAdhocSettings, path_components[2], default_value, is_encrypted, is_path, _logger);
				case "job":
				case "kfi":
				case "kfifield":
				case "upload":
					return ConfigHelper.GetSettingValue(_pluginContext.LocalAdhocSettings, path_components[2], default_value, is_encrypted, is_path, _logger);

				default:
					throw new Exception("Settings sub path does not exist: " + path_components[1]);
			}
		}


		/// <summary>
		/// Central writer behind every typed save, with the same part-count check and
		/// case-insensitive routing as the reader.
		/// </summary>
		private void SaveStringSetting(string key_path, string new_value, bool is_encrypted, bool is_path)
		{
			var path_components = key_path.Split('\\');
			if (path_components.Length < 2)
				throw new Exception("Invalid path supplied (too few components): " + key_path);

			switch (path_components[0].ToLowerInvariant())
			{
				case "system": SaveSystemStringSetting(path_components, new_value); break;
				case "plugin": SavePluginStringSetting(path_components, new_value, is_encrypted, is_path); break;
				case "tools": SaveToolStringSetting(path_components, new_value); break;
				default:
					throw new Exception("Invalid base path supplied: " + path_components[0]);
			}
		}

		/// <summary>
		/// Writes into the same global or shared local store that PluginStringSetting reads for
		/// each second part.
		/// </summary>
		private void SavePluginStringSetting(string[] path_components, string new_value, bool is_encrypted, bool is_path)
		{
			switch (path_components[1].ToLowerInvariant())
			{
				case "global":
					ConfigHelper.SetSettingValue(_pluginContext.GlobalAdhocSettings, path_components[2], string.Empty, is_encrypted, is_path, new_value, _logger); break;

				case "job":
				case "kfi":
				case "kfifield":
				case "upload":
					ConfigHelper.SetSettingValue(_pluginContext.LocalAdhocSettings, path_components[2], string.Empty, is_encrypted, is_path, new_value, _logger); break;

				default:
					throw new Exception("Settings sub path does not exist: " + path_components[1]);
			}
		}

		/// <summary>
		/// Stores a tool path for the next AppendPages or PrependPages read; only SourceFile and
		/// TargetFile can be written.
		/// </summary>
		private void SaveToolStringSetting(string[] path_components, string new_value)
		{
			switch (path_components[1].ToLowerInvariant())
			{
				case "sourcefile":
					_toolSourceFile = new_value;
					break;
				case "targetfile":
					_toolTargetFile = new_value;
					break;
				default:
					throw new Exception("Tool setting does not exist: " + path_components[1]);
			}
		}

		/// <summary>
		/// System writes are limited to Global; Job, Kfi, KfiField and Upload throw here.
		/// </summary>
		private void SaveSystemStringSetting(string[] path_components, string new_value)
		{
			if (path_components[1].ToLowerInvariant() == "global")
			{
				SaveSystemGlobalStringSetting(path_components, new_value); return;
			}
			throw new Exception("Settings sub path does not exist: " + path_components[1]);
		}

		/// <summary>
		/// ValidationErrorMessage is the only writable system value; every other name throws, even
		/// names that can be read.
		/// </summary>
		private void SaveSystemGlobalStringSetting(string[] path_components, string new_value)
		{
			switch (path_components[2].ToLowerInvariant())
			{
				case "validationerrormessage":
					_pluginContext.ValidationErrorMessage = new_value;
					break;
				default:
					throw new Exception($"Writing to {path_components[2]} is forbidden");
			}
		}


		#region Get Setting
		public string[] ArraySetting(string key_path, ref string[] default_value)
		{
			// Each default element is quoted and the elements are joined with commas, the same
			// form SaveArraySetting writes. The returned string is split on commas, with double
			// quotes passed as the quote character.
			var dv = default_value.SurroundWithQuotes("\"");

			return StringSetting(key_path
				, string.Join(",", dv), false, false).SplitExtended(",", true, -1, StringComparison.CurrentCulture, '\"').ToArray();
		}

		/// <summary>
		/// This is the only getter that catches exceptions: an invalid path or a failed read
		/// returns default_value instead of throwing.
		/// </summary>
		public bool BooleanSetting(string key_path, bool default_value)
		{
			try
			{
				var return_string = StringSetting(key_path, default_value.ToString(), false, false);

				if (string.IsNullOrEmpty(return_string))
					return default_value;

				// Only the first character decides, case-insensitively: Y, T or 1 mean true, e.g.
				// Yes, True or 1, while anything else, such as No or 0, is false.
				var c = return_string.Substring(0, 1).ToUpper();
				if (c == "Y" || c == "T" || c == "1") return true;
				return false;
			}
			catch (Exception)
			{
				return default_value;
			}
		}

		public DateTime DateSetting(string key_path, DateTime default_value)
		{
			// Quoting / and : keeps them literal whatever the culture's separators are; the stored
			// text is parsed with DateTime.TryParse, and a failure returns the default.
			if (!DateTime.TryParse(StringSetting(key_path, default_value.ToString("yyyy'/'MM'/'dd HH':'mm':'ss"), false, false), out var result))
				return default_value;
			return result;
		}

		public string EncryptedSetting(string key_path, string default_value)
		{
			return StringSetting(key_path, default_value, true, false);
		}

		/// <summary>
		/// A non-numeric or out-of-range value, e.g. abc or 99999999999, returns the default rather
		/// than throwing.
		/// </summary>
		public int IntegerSetting(string key_path, int default_value)
		{
			if (!int.TryParse(StringSetting(key_path, default_value.ToString(), false, false), out var result))
				return default_value;
			return result;
		}

		public double DoubleSetting(string key_path, double default_value)
		{
			// Both the default's text and the parse use the current culture's number format;
			// unparsable text returns the default.
			if (!double.TryParse(StringSetting(key_path, default_value.ToString(), false, false), out var result))
				return default_value;

			return result;
		}

		public string PathSetting(string key_path, string default_value)
		{
			return StringSetting(key_path, default_value, false, true);
		}
		#endregion

		#region Save Setting
		public void SaveArraySetting(string key_path, ref string[] new_value)
		{
			// Mirrors ArraySetting: each element is quoted and the elements are joined with commas
			// before being stored.
			var nv = new_value.SurroundWithQuotes("\"").ToArray();
			SaveStringSetting(key_path, string.Join(",", nv), false, false);
		}

		public void SaveBooleanSetting(string key_path, bool new_value)
		{
			SaveStringSetting(key_path, new_value.ToString(), false, false);
		}

		public void SaveDateSetting(string key_path, DateTime new_value)
		{
			// Uses the same format string as the default in DateSetting.
			SaveStringSetting(key_path, new_value.ToString("yyyy'/'MM'/'dd HH':'mm':'ss"), false, false);
		}

		public void SaveDoubleSetting(string key_path, double new_value)
		{
			SaveStringSetting(key_path, new_value.ToString(), false, false);
		}

		public void SaveEncryptedSetting(string key_path, string new_value)
		{
			SaveStringSetting(key_path, new_value, true, false);
		}

		public void SaveIntegerSetting(string key_path, int new_value)
		{
			SaveStringSetting(key_path, new_value.ToString(), false, false);
		}

		public void SavePathSetting(string key_path, string new_value)
		{
			SaveStringSetting(key_path, new_value, false, true);
		}

		public void SaveStringSetting(string key_path, string new_value)
		{
			SaveStringSetting(key_path, new_value, false, false);
		}
		#endregion

		public string StringSetting(string key_path, string default_value)
		{
			return StringSetting(key_path, default_value, false, false);
		}

		/// <summary>
		/// Builds a settings object over another context that shares the combiner, user query and
		/// logger but starts with no tool paths saved.
		/// </summary>
		public PluginSettings CloneWithNewContext(PluginContext plugin_context)
		{
			return new PluginSettings(_documentCombiner, _currentUserQuery, plugin_context, _logger);
		}

		#region Member Variables
		private readonly IDocumentCombiner _documentCombiner;
		private readonly Core.ICurrentUserQuery _currentUserQuery;
		private readonly PluginContext _pluginContext;
		/// <summary>
		/// Tool paths are set by SaveToolStringSetting and reset to empty after each append or
		/// prepend read; they stay null until first saved.
		/// </summary>
		private string _toolSourceFile;
		private string _toolTargetFile;
		private readonly ILogger _logger;
		#endregion
	}
}
