/*
 * Shows the caller's find/replace settings, lets the user edit them, and writes the edited values
 * back through the ref parameters. ShowDialog stores the inputs in fields. SetupDialog loads them
 * into the controls and picks a default result, and the Shown handler selects the matching tab.
 * Each action button, or Enter in a value box, records a FindReplaceResults value and closes with
 * OK. Escape closes with Cancel, which is reported as Close. Both tabs share one search string,
 * copied across on every tab switch.
 */
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.LineItems.UI.WinForms;

partial class FindAndReplace_Dialog : FenveTia
{
    /// <summary>
    /// These fields hold the incoming values until SetupDialog and the Shown handler can apply them
    /// to the controls.
    /// </summary>
    string _findString = string.Empty;
    string _replaceString = string.Empty;

    /// <summary>
    /// Starts as the default chosen in SetupDialog. An action handler overwrites it, and a Cancel
    /// close forces Close.
    /// </summary>
    FindReplaceResults _findReplaceResult;

    bool _matchCase = false;
    bool _matchWholeWord = false;
    bool _searchUp = false;
    bool _forReplace = false;

    public FindAndReplace_Dialog(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        InitializeComponent();
    }

    /// <summary>
    /// The outputs are read from the controls even after a cancel, so text edited before Escape
    /// still goes back to the caller.
    /// </summary>
    internal FindReplaceResults ShowDialog(IWin32Window owner, ref bool for_replace, ref string find_string, ref string replace_string, ref bool match_case, ref bool match_whole_word, ref bool search_up)
    {
        _findString = find_string;
        _replaceString = replace_string;
        _matchCase = match_case;
        _matchWholeWord = match_whole_word;
        _searchUp = search_up;
        _forReplace = for_replace;

        if (ShowOIDialog(owner, SetupDialog, null) == DialogResult.Cancel)
        {
            _findReplaceResult = FindReplaceResults.Close;
        }

        // The tab open at close decides for_replace, not the value passed in.
        for_replace = Main_TabControl.SelectedTab == Replace_TabPage;
        if (for_replace)
        {
            find_string = ReplaceFindValue_TextBox.Text;
        }
        else
        {
            find_string = FindValue_TextBox.Text;
        };
        // This is read even when the Find tab is open, so the incoming replace string goes back
        // unchanged unless edited.
        replace_string = ReplaceWithValue_TextBox.Text;
        match_case = MatchCase_CheckBox.Checked;
        match_whole_word = MatchWholeWord_CheckBox.Checked;
        search_up = SearchUp_CheckBox.Checked;

        return _findReplaceResult;
    }

    bool SetupDialog()
    {
        FindValue_TextBox.Text = _findString;
        ReplaceFindValue_TextBox.Text = _findString;
        ReplaceWithValue_TextBox.Text = _replaceString;
        MatchCase_CheckBox.Checked = _matchCase;
        MatchWholeWord_CheckBox.Checked = _matchWholeWord;
        SearchUp_CheckBox.Checked = _searchUp;

        // The result chosen here stands if the dialog closes with OK without any action handler
        // running.
        if (_forReplace)
        {
            _logger.LogTrace("For Replace");
            _findReplaceResult = FindReplaceResults.Replace;

            Replace_Button.Visible = true;
            ReplaceAll_Button.Visible = true;
        }
        else
        {
            _findReplaceResult = FindReplaceResults.Find;

            Replace_Button.Visible = false;
            ReplaceAll_Button.Visible = false;
        }

        return true;
    }

    void Replace_Button_Click(object sender, EventArgs e)
    {
        _findReplaceResult = FindReplaceResults.Replace;

        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    void FindNext_Button_Click(object sender, EventArgs e)
    {
        _findReplaceResult = FindReplaceResults.Find;

        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    void FindAll_Button_Click(object sender, EventArgs e)
    {
        _findReplaceResult = FindReplaceResults.FindAll;

        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    void ReplaceAll_Button_Click(object sender, EventArgs e)
    {
        _findReplaceResult = FindReplaceResults.ReplaceAll;

        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    /// <summary>
    /// Replace Next and Replace All are shown only while the Replace tab is selected.
    /// </summary>
    void Main_TabControl_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Swap the Value from the Find to the Replace and vice versa.
        if (Main_TabControl.SelectedTab == Replace_TabPage)
        {
            ReplaceFindValue_TextBox.Text = FindValue_TextBox.Text;

            Replace_Button.Visible = true;
            ReplaceAll_Button.Visible = true;

            ReplaceFindValue_TextBox.Focus();
        }
        else
        {
            FindValue_TextBox.Text = ReplaceFindValue_TextBox.Text;

            Replace_Button.Visible = false;
            ReplaceAll_Button.Visible = false;

            FindValue_TextBox.Focus();
        }
    }

    /// <summary>
    /// Enter acts like Find Next.
    /// </summary>
    void FindValue_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        // CR 
        if (e.KeyChar == 13)
        {
            FindNext_Button.Focus();

            _findReplaceResult = FindReplaceResults.Find;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        // Tab
        else if (e.KeyChar == 9)
        {
            FindNext_Button.Focus();
        }
    }

    /// <summary>
    /// Only the replace-with box has this handler, so Enter in ReplaceFindValue_TextBox does not
    /// close the dialog.
    /// </summary>
    void ReplaceWithValue_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        // CR 
        if (e.KeyChar == 13)
        {
            Replace_Button.Focus();

            _findReplaceResult = FindReplaceResults.Replace;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        // Tab
        else if (e.KeyChar == 9)
        {
            Replace_Button.Focus();
        }
    }

    /// <summary>
    /// Selecting Replace_TabPage here raises SelectedIndexChanged, which copies the find text. Both
    /// boxes already hold _findString, so the text does not change.
    /// </summary>
    void FindAndReplace_Dialog_Shown(object sender, EventArgs e)
    {
        if (_forReplace)
        {
            Main_TabControl.SelectedTab = Replace_TabPage;
            ReplaceFindValue_TextBox.Focus();
        }
        else
        {
            Main_TabControl.SelectedTab = Find_TabPage;
            FindValue_TextBox.Focus();
        }
    }

    /// <summary>
    /// KeyPreview is set in InitializeComponent, so the form sees Escape while any control has
    /// focus.
    /// </summary>
    void FindAndReplace_Dialog_KeyDown(object sender, KeyEventArgs e)
    {
        // Esc
        if (e.KeyCode == Keys.Escape)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
