/*
 * Shows a modal prompt for one misspelt word and reports back what the user chose. The constructor
 * stores the dictionary and the word, and ShowSpellingDialog passes SetupForm to ShowOIDialog;
 * SetupForm fills the label, the replacement box and the suggestion list. Each button handler
 * records a SpellingWordStates value, may update the dictionary, and closes the form.
 * ShowSpellingDialog then returns that state and the text box contents through its out parameters.
 * While the text box or the suggestion list has focus, Enter presses Change; leaving either makes
 * Enter press Cancel.
 */
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Text.Spelling;
using PriraTor.Utility;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

/// <summary>
/// Form provides user with a spelling dialog that is used to specify replacements for spelling mistakes
/// </summary>
internal partial class Spelling_Dialog : FenveTia
{
    private readonly SpellingDictionary _spellingDictionary;
    private readonly string _misspeltWord;
    /// <summary>
    /// Cancel and a suggestion double-click never set this, so both report Change. Callers must
    /// check the DialogResult as well.
    /// </summary>
    private SpellingWordStates _wordState = SpellingWordStates.Change;

    public Spelling_Dialog(AppContext app_context, SpellingDictionary spelling_dictionary, string misspelt_word, ILogger logger) : base(app_context, logger)
    {
        _spellingDictionary = spelling_dictionary;
        _misspeltWord = misspelt_word;
        InitializeComponent();
    }

    private void Add_Button_Click(object sender, EventArgs e)
    {
        // Reads the label rather than _misspeltWord, which hold the same text once SetupForm has
        // run. Save writes the dictionary here, while Ignore All and Change All only call into it.
        _spellingDictionary.AddWord(NotFoundWord_Label.Text);
        _spellingDictionary.Save();
        _wordState = SpellingWordStates.Added;
        CloseDialog(false);
    }

    private void Cancel_Button_Click(object sender, EventArgs e) => CloseDialog(true);

    private void Change_Button_Click(object sender, EventArgs e)
    {
        _wordState = SpellingWordStates.Change;
        CloseDialog(false);
    }

    private void Ignore_Button_Click(object sender, EventArgs e)
    {
        _wordState = SpellingWordStates.Ignored;
        CloseDialog(false);
    }

    private void IgnoreAll_Button_Click(object sender, EventArgs e)
    {
        _spellingDictionary.AddIgnoredWord(NotFoundWord_Label.Text);
        _wordState = SpellingWordStates.Ignored;
        CloseDialog(false);
    }

    private void Suggest_Button_Click(object sender, EventArgs e) => Suggest(ChangeTo_TextBox.Text);

    private void Suggestions_ListView_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (Suggestions_ListView.SelectedItems.Count > 0)
            ChangeTo_TextBox.Text = Suggestions_ListView.SelectedItems[0].Text;
    }

    private void Suggestions_ListView_DoubleClick(object sender, EventArgs e)
    {
        if (Suggestions_ListView.SelectedItems.Count > 0)
        {
            ChangeTo_TextBox.Text = Suggestions_ListView.SelectedItems[0].Text;
            CloseDialog(false);
        }
    }

    private void Suggestions_ListView_Enter(object sender, EventArgs e) => AcceptButton = Change_Button;
    private void Suggestions_ListView_Leave(object sender, EventArgs e) => AcceptButton = Cancel_Button;
    private void ChangeTo_TextBox_Enter(object sender, EventArgs e) => AcceptButton = Change_Button;
    private void ChangeTo_TextBox_Leave(object sender, EventArgs e) => AcceptButton = Cancel_Button;

    private void ChangeAll_Button_Click(object sender, EventArgs e)
    {
        // When the replacement equals the original word, nothing happens and the dialog stays
        // open. For example, with the label "teh" and the box "teh", the click does nothing.
        if (ChangeTo_TextBox.Text != NotFoundWord_Label.Text)
        {
            _spellingDictionary.AddReplaceWord(NotFoundWord_Label.Text, ChangeTo_TextBox.Text);
            // Reports Added rather than Change, the same state the Add button records.
            _wordState = SpellingWordStates.Added;
            CloseDialog(false);
        }
    }

    private void ChangeTo_TextBox_TextChanged(object sender, EventArgs e)
    {
        Change_Button.Enabled = true;
        // Blank or whitespace-only text disables Suggest. Because Suggest trims its input, " tha "
        // looks up "tha".
        Suggest_Button.Enabled = !string.IsNullOrWhiteSpace(ChangeTo_TextBox.Text);
        SpellingDialog_ToolTip.SetToolTip(Change_Button, $"Change '{NotFoundWord_Label.Text}' to '{ChangeTo_TextBox.Text}'");
        SpellingDialog_ToolTip.SetToolTip(Suggest_Button, "Suggest words similar to '" + ChangeTo_TextBox.Text + "'");
        SpellingDialog_ToolTip.SetToolTip(ChangeAll_Button, $"Change all occurrences of '{NotFoundWord_Label.Text}' to '{ChangeTo_TextBox.Text}' (current dictionary and session only)");
    }

    internal DialogResult ShowSpellingDialog(IWin32Window owner, out string change_to, out SpellingWordStates word_state)
    {
        // The out values are read after the dialog has closed. On Cancel the box still holds the
        // original word or the user's edit.
        var result = ShowOIDialog(owner, SetupForm, null);
        word_state = _wordState;
        change_to = ChangeTo_TextBox.Text;
        return result;
    }

    private bool SetupForm()
    {
        Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Spelling";

        NotFoundWord_Label.Text = _misspeltWord;
        ChangeTo_TextBox.Text = _misspeltWord;
        // Fills the suggestion list for the original word before the user types anything.
        Suggest(_misspeltWord);

        return true;
    }

    private void Suggest(string starting_word)
    {
        var list = _spellingDictionary.SuggestWords(starting_word.Trim());
        Suggestions_ListView.Fill(list, true, false);
    }

    private void CloseDialog(bool user_cancelled)
    {
        // Only the Cancel handler passes true. Every other closing path reports OK.
        DialogResult = user_cancelled ? DialogResult.Cancel : DialogResult.OK;
        Close();
    }
}
