/*
 * Lets the user pick a spelling dictionary (.ezdic) from the application's dictionaries folder,
 * then export its words to a text file or replace it with words imported from one.
 * ShowDictionaryManager stores the spell checker and opens the dialog, with SetupForm filling the
 * list. The list's selection drives SelectedDictionaryPath, which the export handler and the
 * Export button's enabled state read; import builds its target path from the selected name.
 * Failures in either transfer are logged and reported through an error notification instead of
 * being thrown.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Kfis.Text;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class DictionaryManagement_Form : FenveTia
{
    /// <summary>
    /// Set by ShowDictionaryManager. Import uses it to unload a dictionary before replacing its
    /// file, and skips that step while it is null.
    /// </summary>
    private SpellChecker? _spellChecker;

    public DictionaryManagement_Form(AppContext app_context, ILogger logger)
        : base(app_context, logger) =>
        InitializeComponent();

    internal DialogResult ShowDictionaryManager(SpellChecker spell_checker, IWin32Window owner)
    {
        _spellChecker = spell_checker;
        return ShowOIDialog(owner, SetupForm);
    }

    private bool SetupForm()
    {
        Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Spelling Dictionaries";
        var dic_folder = AppFolderPaths.Dictionaries(_appContext);
        var path = PathUtil.Combine(dic_folder, "Custom.ezdic");

        // Offers "Custom" even before its file exists, so words can be imported into it. When the
        // file does exist, the enumeration below lists it instead, so it never appears twice.
        if (!File.Exists(path))
            Dictionary_ListBox.Items.Add(Path.GetFileNameWithoutExtension(path));

        Directory.EnumerateFiles(dic_folder, "*.ezdic").ToList()
            .ForEach(file => Dictionary_ListBox.Items.Add(Path.GetFileNameWithoutExtension(file)));
        // The list always holds at least one entry here, because Custom is either added above or
        // found by the enumeration. Selecting it also runs the selection handler that sets
        // Export's enabled state.
        Dictionary_ListBox.SelectedIndex = 0;

        return true;
    }

    private void Close_Button_Click(object sender, EventArgs e) => Close();

    private void Export_Button_Click(object sender, EventArgs e)
    {
        try
        {
            var source_dic = SelectedDictionaryPath;
            using var save_file_dlg = new SaveFileDialog();
            save_file_dlg.AutoUpgradeEnabled = true;
            save_file_dlg.DefaultExt = "txt";
            save_file_dlg.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
            save_file_dlg.FileName = Path.GetFileNameWithoutExtension(source_dic) + ".txt";

            if (save_file_dlg.ShowDialog(this) == DialogResult.OK)
            {
                var dic = new PriraTor.Text.Spelling.SpellingDictionary(_logger);
                dic.Load(source_dic);

                dic.SaveWords(save_file_dlg.FileName);
                dic.Clear();

                FadingNotification.Show("Exported " + Path.GetFileNameWithoutExtension(source_dic) + " dictionary", this, _logger);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            FadingNotification.Show("Exporting dictionary failed", this, _logger, error: true);
        }
    }

    private void Import_Button_Click(object sender, EventArgs e)
    {
        try
        {
            using var open_file_dlg = new OpenFileDialog();
            open_file_dlg.AutoUpgradeEnabled = true;
            open_file_dlg.DefaultExt = "txt";
            open_file_dlg.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";

            if (open_file_dlg.ShowDialog(this) == DialogResult.OK)
            {
                var target_dic_path = PathUtil.Combine(AppFolderPaths.Dictionaries(_appContext),
                    $"{Dictionary_ListBox.SelectedItem}.ezdic");

                var source_dic = new PriraTor.Text.Spelling.SpellingDictionary(_logger);
                source_dic.LoadWords(open_file_dlg.FileName, out var word_count);

                var title = ApplicationInstance.ApplicationInfo.ApplicationName + " - Overwrite Dictionary";
                var question = $"Replace the '{Dictionary_ListBox.SelectedItem}' spelling dictionary with the imported list of {word_count} words?";
                // Asks for confirmation only when an existing dictionary file would be
                // overwritten. A missing target, such as Custom before its first import, is
                // written without asking.
                if (!File.Exists(target_dic_path) ||
                    MessageBox.Show(this, question, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // Unloads the target path from the spell checker before the file is
                    // overwritten.
                    _spellChecker?.UnloadDictionary(target_dic_path);
                    source_dic.Save(target_dic_path);

                    FadingNotification.Show("Imported " + Path.GetFileNameWithoutExtension(target_dic_path) + " dictionary", this, _logger);
                }
                source_dic.Clear();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            FadingNotification.Show("Importing dictionary failed", this, _logger, error: true);
        }
    }

    private void Dictionary_ListBox_SelectedValueChanged(object sender, EventArgs e)
    {
        var path = SelectedDictionaryPath;
        // Export stays disabled for a listed name that has no file yet, such as Custom before its
        // first import.
        Export_Button.Enabled = !string.IsNullOrEmpty(path) && File.Exists(path);
    }

    /// <summary>
    /// A selected item "Custom" yields Custom.ezdic in the dictionaries folder. With nothing
    /// selected, the path is an empty string.
    /// </summary>
    private string SelectedDictionaryPath => Dictionary_ListBox.SelectedItem != null
        ? PathUtil.Combine(AppFolderPaths.Dictionaries(_appContext), $"{Dictionary_ListBox.SelectedItem}.ezdic")
        : string.Empty;
}
