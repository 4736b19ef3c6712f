/*
 * Shows a modal dialog where the user picks an object type, one of that type's published
 * workflows, a slip owner, a title prefix and a comment, and returns them as
 * CreateWorkflowSlipOptions. ShowObjectiveWorkflowBrowseForm stores the configured object types
 * and shows the form through the window manager. The Load handler fills the object-type list and
 * adds the current user as the only owner. Changing the object type reloads its workflows from the
 * ECM client, and picking a workflow enables the slip controls and Save. Save builds the options
 * and closes with OK, and options are returned only for that result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Options;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

internal partial class WorkflowBrowse_Form : Form
{
    private readonly ILogger _logger;
    private readonly IWindowManager _windowManager;
    private readonly EcmHttpClient _objectiveClient;

    /// <summary>
    /// Reset to null on each showing and set only by Save_Button_Click.
    /// </summary>
    private CreateWorkflowSlipOptions _slipCreationOptions;
    /// <summary>
    /// Parallel to _slipOwnerNames and indexed by SlipOwner_ComboBox.SelectedIndex; SetupForm gives
    /// both exactly one entry, the current user.
    /// </summary>
    private string[] _slipOwnerIds;
    private string[] _slipOwnerNames;
    /// <summary>
    /// Parallel to the Workflow_ComboBox items by position, and replaced on every object-type
    /// change.
    /// </summary>
    private string[] _workflowIds;
    private IList<string> _workflowObjectTypes;

    public WorkflowBrowse_Form(ILogger logger, IWindowManager window_manager, EcmHttpClient objective_client)
    {
        _logger = logger;
        _windowManager = window_manager;
        _objectiveClient = objective_client;
        InitializeComponent();
    }

    public (DialogResult, CreateWorkflowSlipOptions) ShowObjectiveWorkflowBrowseForm(WorkflowBrowseFormSettings form_settings, IntPtr owner_handle)
    {
        // Clears any result from an earlier showing of this instance, so a cancelled dialog cannot
        // hand back stale options.
        _slipCreationOptions = null;
        _workflowObjectTypes = form_settings.WorkflowObjectTypes;

        // SetupForm reads _workflowIds' source list at index 0, so an empty list is refused here
        // with Cancel before the form is shown.
        if (_workflowObjectTypes == null || !_workflowObjectTypes.Any())
        {
            MessageBox.Show(new SimpleNativeWindow(owner_handle), "Unable to setup workflow form. Please specify Workflow Object Types for this KFI Field.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return (DialogResult.Cancel, null);
        }

        _logger.LogInformation("Showing Objective Workflow Browse Form");
        var result = _windowManager.ShowDialog(this, form_settings.FormPosition, owner_handle);
        _logger.LogInformation("Objective Workflow Browse Form closed. Result={0}", result);

        // Cancel, or closing the window, yields null options.
        if (result == DialogResult.OK)
            return (result, _slipCreationOptions);

        return (result, null);
    }

    /// <summary>
    /// Async void is needed for the event signature; SetupForm catches its own exceptions, so none
    /// escape the handler.
    /// </summary>
    private async void WorkflowBrowseForm_Load(object sender, EventArgs e)
    {
        await SetupForm();
    }

    private async Task SetupForm()
    {
        try
        {
            this.SetWaitCursor();
            Text = "PriraTor - Insert Objective Workflow Item";
            _logger.LogInformation("Setting up workflow lists");
            ObjectType_ComboBox.FillComboBox(_workflowObjectTypes.ToArray());
            ObjectType_ComboBox.SafeComboBoxTextSelect(_workflowObjectTypes[0], "");

            _slipOwnerIds = new string[1];
            _slipOwnerNames = new string[1];

            // If the user lookup fails or returns null, the exception is logged below and the
            // owner combo stays empty, so Save later produces a null Owner.
            var user = await _objectiveClient.GetCurrentUserAsync();
            _slipOwnerIds[0] = user!.Id;
            _slipOwnerNames[0] = user.Name;

            SlipOwner_ComboBox.FillComboBox(_slipOwnerNames);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    private async void ObjectType_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Defaults the title prefix to the chosen object type's name each time the type changes,
        // overwriting any typed prefix.
        SlipTitlePrefix_TextBox.Text = ObjectType_ComboBox.Text;
        await UpdateWorkflowComboBox();
    }

    private async Task UpdateWorkflowComboBox()
    {
        try
        {
            this.SetWaitCursor();
            var name = ObjectType_ComboBox.Text;

            var repo = new TypeDefinitionRepository(_objectiveClient);
            var typeDef = await repo.GetDefinitionByName(name);

            // An unknown type name gives a null id, and the workflow query is then sent with a
            // null CaseObjectType.
            var key = typeDef?.Id;

            var options = new GetWorkflowsOptions
            {
                CaseObjectType = key,
                HasPublished = true
            };

            var workflowDefinitions = await _objectiveClient.GetWorkflowsAsync(options);

            // When no published workflows come back, the combo and _workflowIds are cleared so the
            // previous object type's entries cannot be selected.
            if (workflowDefinitions.Any())
            {
                _workflowIds = workflowDefinitions.Select(x => x.Id).ToArray();
                var workflowNames = workflowDefinitions.Select(x => x.Name).ToArray();

                if (workflowNames.Any())
                {
                    Workflow_ComboBox.FillComboBox(workflowNames);
                    Workflow_ComboBox.SafeComboBoxTextSelect(workflowNames[0], "");
                }
            }
            else
            {
                // Clearing both the ids and the combo stops workflows of the previous object type
                // from staying selectable.
                _workflowIds = Array.Empty<string>();
                Workflow_ComboBox.Items.Clear();
                Workflow_ComboBox.Text = string.Empty;
                // With the combo cleared SelectedIndex is -1, so this disables the slip controls
                // and Save.
                EnableSlipControls();
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    private void Workflow_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        EnableSlipControls();
    }

    private void EnableSlipControls()
    {
        // -1 means no workflow is selected; every slip control and Save follow this one flag
        // together.
        var enable = Workflow_ComboBox.SelectedIndex > -1;
        ChangeSlipOwner_GroupBox.Enabled = enable;
        AddSlipTitlePrefix_GroupBox.Enabled = enable;
        AddSlipComment_GroupBox.Enabled = enable;
        Save_Button.Enabled = enable;
    }

    private void Save_Button_Click(object sender, EventArgs e)
    {
        try
        {
            this.SetWaitCursor();

            if (Workflow_ComboBox.SelectedIndex > -1)
            {
                // The combo index maps straight into _workflowIds because both were filled in the
                // same order from the same workflow list.
                var selectedWorkflow = new WorkflowRef(_workflowIds[Workflow_ComboBox.SelectedIndex], Workflow_ComboBox.Text);

                SlipOwnerRef selectedSlipOwner = null;

                // The owner is optional; with no selection the options carry a null Owner.
                if (SlipOwner_ComboBox.SelectedIndex > -1)
                    selectedSlipOwner = new SlipOwnerRef(_slipOwnerIds[SlipOwner_ComboBox.SelectedIndex], SlipOwner_ComboBox.Text);

                _slipCreationOptions = new CreateWorkflowSlipOptions
                {
                    Workflow = selectedWorkflow,
                    Owner = selectedSlipOwner,
                    NamePrefix = SlipTitlePrefix_TextBox.Text,
                    Comment = SlipComment_TextBox.Text
                };

                // Setting DialogResult to OK before closing is what makes
                // ShowObjectiveWorkflowBrowseForm return the built options.
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                // Save is enabled only while a workflow is selected, so this branch only guards
                // that state.
                ShowUserWarning("Please select a Workflow");
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    private void ShowUserWarning(string message)
    {
        MessageBox.Show(this, message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
}
