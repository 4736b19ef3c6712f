/*
 * Lists the spelling dictionary files (.ezdic) in the application's dictionaries folder, and lets
 * the user export the selected one as a text word list or replace it with an imported one.
 * ShowDictionaryManager stores the spell checker and passes SetupForm to ShowOIDialog. SetupForm
 * fills the list box and selects its first entry. Each change of selection enables Export only
 * when the selected file exists. Import writes to the path built from the selected name, and first
 * asks the spell checker to unload that path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Core.Common;
using PriraTor.Core.Kfis.Text;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Text.Spelling;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Dialogs
{
	internal partial class DictionaryManagement_Form : FenveTia
	{
		#region Data Members

		/// <summary>
		/// Set by ShowDictionaryManager and may be null; Import only touches it through a
		/// null-conditional call.
		/// </summary>
		private SpellChecker _spellChecker;

		#endregion Data Members

		public DictionaryManagement_Form(AppContext app_context, ILogger logger) : base(app_context, logger) { InitializeComponent(); }

		#region Methods

		internal DialogResult ShowDictionaryManager(SpellChecker spell_checker, IWin32Window owner)
		{
			_spellChecker = spell_checker;
			return ShowOIDialog(owner, SetupForm, null);
		}

		private bool SetupForm()
		{
			Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Spelling Dictionaries";

			var dictionaries_path = AppFolderPaths.Dictionaries(_appContext);
			var custom_dictionary_file = IO.PathUtil.Combine(dictionaries_path, "Custom.ezdic");
			// When Custom.ezdic is missing, a "Custom" entry is still listed so a word list can be
			// imported into it. When it exists, the enumeration below adds it, so it appears
			// exactly once either way.
			if (!File.Exists(custom_dictionary_file))
			{
				Dictionary_ListBox.Items.Add(Path.GetFileNameWithoutExtension(custom_dictionary_file));
			}
			Directory.EnumerateFiles(dictionaries_path, "*.ezdic").
				ToList().
				ForEach(file => Dictionary_ListBox.Items.Add(Path.GetFileNameWithoutExtension(file)));

			// The list always holds at least the Custom entry, so index 0 is valid. Setting it
			// raises SelectedValueChanged, which sets the initial Export state.
			Dictionary_ListBox.SelectedIndex = 0;

			return true;
		}

		private void Close_Button_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void Export_Button_Click(object sender, EventArgs e)
		{
			try
			{
				var selected_dict_path = SelectedDictionaryPath;
				using (var save_file_dialog = new SaveFileDialog())
				{
					save_file_dialog.AutoUpgradeEnabled = true;
					save_file_dialog.DefaultExt = "txt";
					save_file_dialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
					save_file_dialog.FileName = Path.GetFileNameWithoutExtension(selected_dict_path) + ".txt";

					// If the user cancels, the method returns without reading or writing anything.
					if (save_file_dialog.ShowDialog(this) != DialogResult.OK) return;

					var dict = new SpellingDictionary(_logger);
					dict.Load(selected_dict_path);
					dict.SaveWords(save_file_dialog.FileName, false);
					dict.Clear();

					FadingNotification.Show("Exported " + Path.GetFileNameWithoutExtension(selected_dict_path) + " dictionary", this, _logger, 2000, 50, false);
				}
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, ex.ToString());
				FadingNotification.Show("Exporting dictionary failed", this, _logger, 2000, 50, true);
			}
		}

		private void Import_Button_Click(object sender, EventArgs e)
		{
			try
			{
				using (var open_file_dialog = new OpenFileDialog())
				{
					open_file_dialog.AutoUpgradeEnabled = true;
					open_file_dialog.DefaultExt = "txt";
					open_file_dialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";

					if (open_file_dialog.ShowDialog(this) != DialogResult.OK) return;

					// The path is built from the selected name even if no file exists there yet,
					// as with the listed "Custom" placeholder.
					var dict_path = IO.PathUtil.Combine(
						AppFolderPaths.Dictionaries(_appContext),
						Dictionary_ListBox.SelectedItem.ToString() + ".ezdic");
						
					var dict = new SpellingDictionary(_logger);
					dict.LoadWords(open_file_dialog.FileName, out var count);

					var title = ApplicationInstance.ApplicationInfo.ApplicationName + " - Overwrite Dictionary";
					var msg = $"Replace the '{Dictionary_ListBox.SelectedItem}' spelling dictionary with the imported list of {count} words?";
					// The user is asked to confirm only when an existing file would be
					// overwritten; a new dictionary file is written without a prompt.
					if (!File.Exists(dict_path) || MessageBox.Show(this, msg, title,
						    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
					{
						// Skipped when no spell checker was supplied.
						_spellChecker?.UnloadDictionary(dict_path);
						dict.Save(dict_path);
						FadingNotification.Show("Imported " + Path.GetFileNameWithoutExtension(dict_path) + " dictionary", this, _logger, 2000, 50, false);
					}

					dict.Clear();
				}
			}
			catch (Exception ex)
			{
				// Any failure, from the dialogs, loading or saving, is logged and shown as an
				// error notification instead of being thrown.
				_logger.LogError(ex, ex.ToString());
				FadingNotification.Show("Importing dictionary failed", this, _logger, 2000, 50, true);
			}
		}

		#endregion Methods

		private void Dictionary_ListBox_SelectedValueChanged(object sender, EventArgs e)
		{
			var path = SelectedDictionaryPath;
			// Stays disabled for the "Custom" placeholder until a dictionary has been imported
			// into it.
			Export_Button.Enabled = path != null && File.Exists(path);
		}

		/// <summary>
		/// Null when nothing is selected; otherwise the folder path joined with the selected name
		/// plus ".ezdic".
		/// </summary>
		private string SelectedDictionaryPath
		{
			get
			{
				return Dictionary_ListBox.SelectedItem != null
					? IO.PathUtil.Combine(
						AppFolderPaths.Dictionaries(_appContext),
						Dictionary_ListBox.SelectedItem.ToString() + ".ezdic")
					: null;
			}
		}
	}
}
