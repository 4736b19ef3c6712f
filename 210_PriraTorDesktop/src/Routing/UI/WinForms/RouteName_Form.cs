/*
 * Modal dialog that asks for the name of a new route and can base that route on an existing job.
 * ShowRouteNameForm loads the caller's name and job into the text box and _sourceJobName, shows
 * the dialog, and writes both back through the ref parameters only when the result is OK. The job
 * button lets the user pick one job from a naturally sorted list, which replaces the label text
 * and the typed name. Pressing Enter in the text box confirms like OK.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace PriraTor.Desktop.Routing.UI.WinForms;

internal partial class RouteName_Form : FenveTia
{
    /// <summary>
    /// Empty means no source job, and the label then shows only the first line.
    /// </summary>
    private string _sourceJobName = string.Empty;

    public RouteName_Form(AppContext app_context, ILogger logger)
      : base(app_context, logger)
    {
        InitializeComponent();
    }

    public DialogResult ShowRouteNameForm(
      IWin32Window owner,
      ref string new_route_name,
      ref string source_job_name_out,
      bool allow_create_from_job)
    {
        CreateFromJob_Button.Visible = allow_create_from_job;
        RouteName_TextBox.Text = new_route_name;
        _sourceJobName = source_job_name_out;
        // Runs after _sourceJobName is set so that a job passed in by the caller appears in the
        // label from the start.
        UpdateDialogLabel();

        var result = ShowOIDialog(owner, null);

        // On Cancel the ref arguments keep the caller's values.
        if (result == DialogResult.OK)
        {
            new_route_name = RouteName_TextBox.Text;
            source_job_name_out = _sourceJobName;
        }

        return result;
    }

    private void UpdateDialogLabel()
    {
        var output = "Enter a name for the new route";
        if (!string.IsNullOrEmpty(_sourceJobName))
        {
            output += "\n(The route will be based on the settings from the job '" + _sourceJobName + "')";
        }

        DialogText_Label.Text = output;
    }

    private void CreateFromJob_Button_Click(object sender, System.EventArgs e)
    {
        try
        {
            var source_job_names = _appContext.AppConfig.Jobs.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToArray();

            // Preselects the current job if there is one; otherwise nothing is preselected.
            var current_selection_array = !string.IsNullOrEmpty(_sourceJobName) ? new string[1] { _sourceJobName } : [];

            using var form = new ChooseFromList_Form(_appContext, _logger);
            if (form.ShowChooseFromListForm(
                "Select a job on which to base the new route",
                "Select a job on which to base the new route",
                source_job_names,
                current_selection_array,
                false,
                "Available Jobs",
                out var selected,
                this,
                ApplicationInstance.ApplicationInfo.ApplicationName)
              == DialogResult.OK)
            {
                // If OK is chosen with nothing selected, the job, label and name stay unchanged.
                if (selected.Length > 0)
                {
                    _sourceJobName = selected.First();
                    UpdateDialogLabel();

                    // Overwrites any name already typed with the job's name.
                    RouteName_TextBox.Text = _sourceJobName;
                    OK_Button.Focus();
                }
            }
        }
        catch (System.Exception ex)
        {
            // Any error is logged and the dialog stays open with its previous values.
            _logger.LogError("{ex}", ex);
        }
    }

    private void RouteName_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (e.KeyChar == '\r')
        {
            // Setting DialogResult before Close makes ShowRouteNameForm see OK and copy the values
            // back; Handled stops the text box processing the Enter key itself.
            DialogResult = DialogResult.OK;
            Close();
            e.Handled = true;
        }
    }
}
