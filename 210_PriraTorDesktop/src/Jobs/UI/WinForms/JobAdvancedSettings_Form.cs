/*
 * Edits a job's KFI-related options in a modal dialog. ShowDialog stores the job and its current
 * KFI name, then LoadSettings copies job values into the controls. The KFI controls are enabled
 * only while Allow Change of KFI is checked. The working list of available KFI names can be
 * replaced through a chooser, and on OK SaveSettings writes every control back to the job and
 * saves the application settings. Both loading and saving call IncludeJobKfiInAvailableKfis, which
 * appends the job's own KFI to any non-empty name list that lacks it.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Settings;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.UI.WinForms;
internal partial class JobAdvancedSettings_Form : Form
{
    private readonly PriraTor.Core.Common.AppContext _appContext;
    private readonly ILogger _logger;
    /// <summary>
    /// Set only by the four-argument ShowDialog, which must be used because LoadSettings and
    /// SaveSettings both read it.
    /// </summary>
    private JobConfiguration _job;

    /// <summary>
    /// Working copy of the available KFI names, written to the job only on a successful save; an
    /// empty list stays empty.
    /// </summary>
    private List<string> _availableKfiNames = [];
    /// <summary>
    /// The job's current KFI, used in the default label, the default reference and the
    /// available-list check.
    /// </summary>
    private string _KfiName = string.Empty;

    public JobAdvancedSettings_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger)
    {
        _appContext = app_context;
        _logger = logger;
        InitializeComponent();
    }


    private void JobAdvancedSettings_Form_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Runs on every close, Cancel included, because OK_Button_Click also closes through
        // Close().
        FormUtil.SaveFormSettings(this, _appContext.ConfigFile, _logger, null);
    }

    private void JobAdvancedSettings_Form_Load(object sender, EventArgs e)
    {
        FormUtil.SetupPriraTorForm(this, null);
    }

    public DialogResult ShowDialog(JobConfiguration job, IWin32Window owner, string kfi_name, IEnumerable<string> job_barcode_types)
    {
        _job = job;
        _KfiName = kfi_name;

        // Loading happens before positioning and showing so the controls already hold the job's
        // values when the form appears.
        LoadSettings(_job, job_barcode_types);
        FormUtil.PositionFormFromSettings(_appContext.ConfigFile, this, owner, _logger);
        Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Advanced Settings";

        return FormUtil.ShowDialog(this, owner, _logger);
    }

    private void LoadSettings(JobConfiguration job, IEnumerable<string> job_barcode_types)
    {
        FormUtil.FillComboBox(SelectKFIFromJobBarcode_ComboBox, job_barcode_types, true, false);
        AllowChangeOfKFI_CheckBox.Enabled = true;
        AllowChangeOfKFI_CheckBox.Checked = job.AllowChangeOfKfi;
        // Needed even after setting Checked, because CheckedChanged does not fire when the value
        // is unchanged, such as false on a freshly built form.
        EnableKfiControls(job.AllowChangeOfKfi);

        SelectKFIFromJobBarcode_ComboBox.Text = job.SelectKfiFromJobBarcode;
        _availableKfiNames = [.. job.AvailableKfis.Select(r => r.Name)];
        IncludeJobKfiInAvailableKfis();

        FormUtil.FillComboBox(DefaultKfiWhen_ComboBox, ApplicationConstants.RESET_DEFAULT_KFI_EVENTS, true, false);
        if (AllowChangeOfKFI_CheckBox.Checked)
        {
            // The enum's integer value indexes the event names, so their order must match
            // ResetDefaultKfiEvents; a value of 2 selects the third name.
            FormUtil.SafeComboBoxTextSelect(DefaultKfiWhen_ComboBox, ApplicationConstants.RESET_DEFAULT_KFI_EVENTS[(int)job.ResetDefaultKfiWhen]);
        }
        else
        {
            // Index 0 is the entry that SaveSettings treats as no default KFI.
            DefaultKfiWhen_ComboBox.SelectedIndex = 0;
        }

        DefaultKfi_Label.Text = "Default KFI to '" + _KfiName + "'";

        OverrideKFIFieldProcessing_CheckBox.Enabled = true;
        OverrideKFIFieldProcessing_CheckBox.Checked = job.OverrideKfiFieldProcessing;
        IgnoreUploadConnector_CheckBox.Enabled = true;
        IgnoreUploadConnector_CheckBox.Checked = job.IgnoreUploadConnector;
    }

    private bool SaveSettings(JobConfiguration job)
    {
        try
        {
            job.AllowChangeOfKfi = AllowChangeOfKFI_CheckBox.Checked;
            job.SelectKfiFromJobBarcode = SelectKFIFromJobBarcode_ComboBox.Text;

            // For example, the list [A, B] with job KFI C is saved as [A, B, C].
            IncludeJobKfiInAvailableKfis();
            // A name with no matching KFI in the app configuration is saved with an empty Uid
            // instead of failing.
            job.AvailableKfis = [.. _availableKfiNames.Select(name => new NamedObjectReference<KfiConfiguration>
            {
                Name = name ?? string.Empty,
                Uid = _appContext.AppConfig.Kfis.ItemOrNullByName(name ?? string.Empty)?.Meta.Uid ?? string.Empty
            })];

            // Any entry after index 0 is cast straight to ResetDefaultKfiEvents, so the combo
            // order and the enum values must line up.
            if (AllowChangeOfKFI_CheckBox.Checked && DefaultKfiWhen_ComboBox.SelectedIndex > 0)
            {
                job.DefaultKfi = new NamedObjectReference<KfiConfiguration>
                {
                    Name = _KfiName,
                    Uid = _appContext.AppConfig.Kfis.ItemOrNullByName(_KfiName)?.Meta.Uid ?? string.Empty
                };
                job.ResetDefaultKfiWhen = (ResetDefaultKfiEvents)DefaultKfiWhen_ComboBox.SelectedIndex;
            }
            else
            {
                job.DefaultKfi = NamedObjectReference<KfiConfiguration>.EmptyReference;
                job.ResetDefaultKfiWhen = ResetDefaultKfiEvents.None;
            }

            job.OverrideKfiFieldProcessing = OverrideKFIFieldProcessing_CheckBox.Checked;
            job.IgnoreUploadConnector = IgnoreUploadConnector_CheckBox.Checked;

            // Any exception here or above is logged and returns false, which keeps the dialog
            // open.
            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    private void OK_Button_Click(object sender, EventArgs e)
    {
        // On failure DialogResult is left unset and the form stays open for another try.
        if (SaveSettings(_job))
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }

    private void AllowChangeOfKFI_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        EnableKfiControls(AllowChangeOfKFI_CheckBox.Checked);
    }

    private void EnableKfiControls(bool enable)
    {
        SelectKFIFromJobBarcode_Label.Enabled = enable;
        SelectKFIFromJobBarcode_ComboBox.Enabled = enable;
        SelectAvailableKfiNames_Button.Enabled = enable;
        DefaultKfi_Label.Enabled = enable;
        DefaultKfiWhen_ComboBox.Enabled = enable;
    }


    private void SelectAvailableKfiNames_Button_Click(object sender, EventArgs e)
    {
        try
        {
            using var chooser = new ChooseFromList_Form(_appContext, _logger);
            var selected = _availableKfiNames.ToArray();
            // Choices come from every KFI in the app configuration, in natural order and ignoring
            // case.
            var choices = _appContext.AppConfig.Kfis.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToArray();

            var result = chooser.ShowChooseFromListForm("Select Available KFIs", string.Empty, choices, selected, true, string.Empty, out var chosen, this, ApplicationInstance.ApplicationInfo.ApplicationName);
            if (result == DialogResult.OK)
            {
                _logger.LogDebug("Updating available KFI names");
                // Replaces the list only on OK; cancelling the chooser leaves the previous names.
                _availableKfiNames = [.. chosen];
                IncludeJobKfiInAvailableKfis();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

    }


    private void IncludeJobKfiInAvailableKfis()
    {
        // The check ignores case, so "kfi1" counts as present when the job KFI is "KFI1".
        if (_availableKfiNames.Any() && !_availableKfiNames.Contains(_KfiName, StringComparer.CurrentCultureIgnoreCase))
        {
            _logger.LogWarning("Adding the Job's KFI '" + _KfiName + "' to the list of a available KFIs as it was missing");
            _availableKfiNames.Add(_KfiName);
        }
    }
}
