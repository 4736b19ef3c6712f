/*
 * Edits a note for a named object in a modal dialog and writes the text back through the ref
 * argument only when OK closed it.
 */
using System;
using System.Windows.Forms;

using PriraTor.Core.Common;

using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms;

internal partial class NotesEditor_Dialog : FenveTia
{
    public NotesEditor_Dialog(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        InitializeComponent();
    }

    public DialogResult ShowNotesEditor(IWin32Window? owner, string object_name, ref string notes)
    {
        Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Notes Editor";

        Notes_GroupBox.Text = "Edit Notes for " + object_name;
        Notes_TextBox.Text = notes;

        ShowOIDialog(owner);

        // The OK and Cancel handlers set this property, and any other close leaves the notes
        // unchanged.
        if (DialogResult == DialogResult.OK)
        {
            notes = Notes_TextBox.Text;
        }

        return DialogResult;
    }

    private void OK_Button_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.OK;
        Close();
    }

    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }
    
    private void NotesEditor_Dialog_Shown(object sender, EventArgs e)
    {
        // Puts the caret at the start with no text selected.
        Notes_TextBox.Select(0, 0);
        Notes_TextBox.Focus();
    }
}
