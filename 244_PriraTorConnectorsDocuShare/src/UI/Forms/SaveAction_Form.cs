/*
 * A dialog that lets the user pick one of five save actions, each a radio button. The constructor
 * enables only the buttons whose action is in the supplied list and pre-checks the last-used
 * action from KfiFieldSettings, or the first listed action if that one is not offered. Every radio
 * change re-evaluates whether Next is enabled, and callers read SelectedItem after the dialog
 * closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Connectors.DocuShare.Common;

namespace PriraTor.Connectors.DocuShare.UI.Forms;

public partial class SaveAction_Form : Form
{
    /// <summary>
    /// Recomputed from the radio buttons on each read; yields Undefined when none is checked.
    /// </summary>
    public FieldBrowseActions SelectedItem => GetBrowseAction();

    public SaveAction_Form(List<FieldBrowseActions> available_actions)
    {
        InitializeComponent();

        var field_settings = new KfiFieldSettings();

        SetupForm(available_actions, field_settings.LastBrowseAction);
    }

    private void SetupForm(List<FieldBrowseActions> available_actions, FieldBrowseActions default_action)
    {
        // A null or empty list throws, so the dialog is never shown with nothing selectable.
        if (available_actions == null || available_actions.Count == 0)
        {
            throw new Exception("No browse actions are configured");
        }

        ExistingCollection_RadioButton.Enabled =
            available_actions.Contains(FieldBrowseActions.ExistingCollection);
        CreateCollection_RadioButton.Enabled =
            available_actions.Contains(FieldBrowseActions.CreateCollection);
        ReplaceFile_RadioButton.Enabled =
            available_actions.Contains(FieldBrowseActions.ReplaceFile);
        PrependFile_RadioButton.Enabled =
            available_actions.Contains(FieldBrowseActions.PrependFile);
        AppendFile_RadioButton.Enabled =
            available_actions.Contains(FieldBrowseActions.AppendFile);

        // Example: if the stored action is ReplaceFile but the list is [ExistingCollection,
        // AppendFile], ExistingCollection is pre-checked instead.
        if (!available_actions.Contains(default_action))
        {
            default_action = available_actions[0];
        }

        SetBrowseAction(default_action);

        // Runs explicitly because if no button gets checked, no CheckedChanged event fires to
        // disable Next.
        UpdateOKButton();
    }

    private void SetBrowseAction(FieldBrowseActions browse_action)
    {
        // Clearing every button first means a value that matches no case (such as Undefined)
        // leaves all of them unchecked.
        ExistingCollection_RadioButton.Checked = false;
        CreateCollection_RadioButton.Checked = false;
        ReplaceFile_RadioButton.Checked = false;
        PrependFile_RadioButton.Checked = false;
        AppendFile_RadioButton.Checked = false;
        switch (browse_action)
        {
            case FieldBrowseActions.ExistingCollection:
                ExistingCollection_RadioButton.Checked = true;
                break;
            case FieldBrowseActions.CreateCollection:
                CreateCollection_RadioButton.Checked = true;
                break;
            case FieldBrowseActions.ReplaceFile:
                ReplaceFile_RadioButton.Checked = true;
                break;
            case FieldBrowseActions.PrependFile:
                PrependFile_RadioButton.Checked = true;
                break;
            case FieldBrowseActions.AppendFile:
                AppendFile_RadioButton.Checked = true;
                break;
        }
    }

    /// <summary>
    /// Tested in a fixed order, and the first checked button wins.
    /// </summary>
    private FieldBrowseActions GetBrowseAction()
    {
        if (ExistingCollection_RadioButton.Checked)
        {
            return FieldBrowseActions.ExistingCollection;
        }

        if (CreateCollection_RadioButton.Checked)
        {
            return FieldBrowseActions.CreateCollection;
        }

        if (ReplaceFile_RadioButton.Checked)
        {
            return FieldBrowseActions.ReplaceFile;
        }

        if (PrependFile_RadioButton.Checked)
        {
            return FieldBrowseActions.PrependFile;
        }

        if (AppendFile_RadioButton.Checked)
        {
            return FieldBrowseActions.AppendFile;
        }

        return FieldBrowseActions.Undefined;
    }

    private void UpdateOKButton()
    {
        OK_Button.Enabled = (GetBrowseAction() != FieldBrowseActions.Undefined);
    }

    #region Event handlers

    /// <summary>
    /// Shared by all five radio buttons, so both checking and unchecking keep Next in step.
    /// </summary>
    private void BrowseActionChanged(object sender, EventArgs e)
    {
        UpdateOKButton();
    }

    /// <summary>
    /// The OK result is what tells the caller to read SelectedItem.
    /// </summary>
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
    #endregion
}
