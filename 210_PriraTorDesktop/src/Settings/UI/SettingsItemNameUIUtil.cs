using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PriraTor.Core.Settings;
using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.Settings.UI
{
  internal class SettingsItemNameUIUtil
  {
    /// <summary>As the full form; a name that differs from an existing one only in case counts as taken.</summary>
    internal static bool PromptForNewName(string prompt, string title, string already_exists_message,
      string old_name, ref string new_name, IEnumerable<string> existing_names)
      => PromptForNewName(prompt, title, already_exists_message, old_name, ref new_name, existing_names, false);

    /// <summary>
    /// The named form other callers use: a rename (rename, mustDiffer) lets a case-only change through, as
    /// allow_case_only_change does; useInputBox names the prompt, which is always the input box.
    /// </summary>
    internal static bool PromptForNewName(string prompt, string title, string already_exists_message,
      string old_name, ref string new_name, IEnumerable<string> existing_names, bool rename = false, bool mustDiffer = false, bool useInputBox = true)
      => PromptForNewName(prompt, title, already_exists_message, old_name, ref new_name, existing_names, rename || mustDiffer);

    /// <summary>
    /// Loops until the user cancels or enters a non-empty name that is not in existing_names after
    /// invalid characters are stripped. Returns false only on cancel; new_name then holds whatever
    /// was last typed.
    /// </summary>
    internal static bool PromptForNewName(string prompt, string title, string already_exists_message, 
      string old_name, ref string new_name, IEnumerable<string> existing_names, bool allow_case_only_change)
    {
        // With no old name there is nothing to base a suggestion on, so the caller's new_name is
        // shown as given.
        if (!string.IsNullOrEmpty(old_name))
            new_name = SettingsItemNameUtil.SuggestNewName(old_name, existing_names);

        DialogResult result;
        bool exists;

        do
        {
          // Ordinal lets a rename that differs only in case through; otherwise "Scan" and "scan"
          // count as the same name.
          var comparison_type = allow_case_only_change? StringComparison.Ordinal: StringComparison.OrdinalIgnoreCase;

          result = InputBox_Dialog.InputBox(prompt, title, ref new_name, null);

          if (result != DialogResult.Cancel)
          {
            new_name = SettingsItemNameUtil.RemoveInvalidNameCharacters(new_name);

            // Copied to a local because a ref parameter cannot be captured by the lambda below.
            var test_name = new_name;
            // A null list of existing names means nothing can clash.
            exists = existing_names != null && existing_names.Any(n => string.Equals(n, test_name, comparison_type));

            if (exists)
              MessageBox.Show(string.Format(already_exists_message, new_name), "Name already in use", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
          else
            exists = false;
        }
        while (result != DialogResult.Cancel && (string.IsNullOrEmpty(new_name) | exists));

        return result != DialogResult.Cancel;
    }
  }
}
