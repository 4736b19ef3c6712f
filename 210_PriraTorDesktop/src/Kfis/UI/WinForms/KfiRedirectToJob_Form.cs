/*
 * Shows a dialog where the user picks a job to route a document to and enters an exception reason,
 * and hands both back through ref parameters when confirmed. ShowDialog stores its inputs in
 * fields and passes SetupForm to ShowOIDialog. SetupForm fills the job list from the KFI's
 * exception job lists, chosen by trigger, falling back to all route-to job names when filtering
 * leaves none, and loads the reason combo box. Both the Route button and a one-shot timer go
 * through CloseForm, which requires a selected job and, when reasons are forced, a non-empty
 * reason.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.IO;
using PriraTor.Kfis.UI;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class KfiRedirectToJob_Form : FenveTia
{
    /// <summary>
    /// Set by ShowDialog and then read by SetupForm and CloseForm, so the form must be opened
    /// through ShowDialog.
    /// </summary>
    private KfiConfiguration? _kfi;
    private DocumentRedirectTriggers _redirectTrigger;
    /// <summary>
    /// Written only by CloseForm on a successful route, so it stays empty when the dialog is
    /// cancelled.
    /// </summary>
    private string _redirectToJob = String.Empty;
    private string _redirectReason = String.Empty;

    public KfiRedirectToJob_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        InitializeComponent();
    }

    /// <summary>
    /// The ref parameters are written only when the result is OK, so on cancel or an exception the
    /// caller keeps its original values; redirect_to_job is never read, only written.
    /// </summary>
    public DialogResult ShowDialog(IWin32Window owner, KfiConfiguration kfi, DocumentRedirectTriggers redirect_trigger,
        ref string redirect_to_job, ref string redirect_reason)
    {
        // Starts as Cancel so an exception thrown before or during the dialog is reported to the
        // caller as a cancel.
        var dr = DialogResult.Cancel;

        try
        {
            _kfi = kfi;
            _redirectTrigger = redirect_trigger;
            _redirectReason = redirect_reason;

            dr = ShowOIDialog(owner, SetupForm);

            if (dr == DialogResult.OK)
            {
                // Returns the raw combo box text; invalid-character removal in CloseForm is used
                // only for its emptiness check and does not change this value.
                redirect_reason = RedirectReason_ComboBox.Text;
                redirect_to_job = _redirectToJob;
            }

            return dr;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return dr;
        }
    }

    private bool SetupForm()
    {
        try
        {
            Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - KFI Route To";

            IEnumerable<string> jobs;
            // RegoException reads DataExceptionJobs just like DataException and differs only in
            // the title suffix, while RegoPointException reads RegoExceptionJobs.
            switch (_redirectTrigger)
            {
                case DocumentRedirectTriggers.DataException:
                    jobs = (_kfi.DataExceptionJobs ?? new List<NamedObjectReference<JobConfiguration>>())
                        .Select(r => r.Name).NaturalSort(StringComparison.CurrentCultureIgnoreCase);
                    break;
                case DocumentRedirectTriggers.RegoException:
                    jobs = (_kfi.DataExceptionJobs ?? new List<NamedObjectReference<JobConfiguration>>())
                        .Select(r => r.Name).NaturalSort(StringComparison.CurrentCultureIgnoreCase);
                    Text = Text + " (Field Exception)";
                    break;
                case DocumentRedirectTriggers.RegoPointException:
                    jobs = (_kfi.RegoExceptionJobs ?? new List<NamedObjectReference<JobConfiguration>>())
                        .Select(r => r.Name).NaturalSort(StringComparison.CurrentCultureIgnoreCase);
                    Text = Text + " (Rego Point Exception)";
                    break;
                default:
                    jobs = (_kfi.DataExceptionJobs ?? new List<NamedObjectReference<JobConfiguration>>())
                        .Select(r => r.Name).NaturalSort(StringComparison.CurrentCultureIgnoreCase);
                    break;
            }

            // Names that do not pass FilterValidNames against the app configuration are dropped;
            // if none remain, every route-to job name is offered instead.
            var filteredJobs = RedirectJobs.FilterValidNames(_appContext.AppConfig, jobs);
            if (filteredJobs.Any())
            {
                Job_ListView.Fill(filteredJobs, true, false);
            }
            else
            {
                // Fallback to all jobs
                filteredJobs = _appContext.AppConfig.Jobs.RouteToNames()
                    .NaturalSort(StringComparison.CurrentCultureIgnoreCase);
                Job_ListView.Fill(filteredJobs, true, false);
            }

            // Automatically select only job if only one
            if (filteredJobs.Count() == 1)
            {
                // Preselecting the single item lets the auto-route timer and a plain Route click
                // succeed without user input.
                Job_ListView.Items[0].Selected = true;
            }

            // Setup exception reasons.
            var reasons = _kfi.ExceptionReasons ?? [];
            var recentReasons = _kfi.RecentExceptionReasons ?? [];

            // Automatically limit recently used reasons.
            if (recentReasons.Count > _kfi.MaxRecentExceptionReasons)
            {
                // Take keeps the first entries, e.g. eight recent reasons with a maximum of five
                // keeps the first five; recent ones are added ahead of the picklist so they show
                // first.
                recentReasons = recentReasons.Take(_kfi.MaxRecentExceptionReasons).ToList();
            }

            // Combine both sets.
            RedirectReason_ComboBox.Items.Clear();
            // Last manually entered exception reasons.
            RedirectReason_ComboBox.Items.AddRange(recentReasons.ToArray());
            // Picklist based exception reasons.
            RedirectReason_ComboBox.Items.AddRange(reasons.ToArray());

            // When the state is None the incoming reason is not copied into the box, so the Text
            // returned on OK is whatever the disabled box holds.
            if (_kfi.ExceptionReasonState != ExceptionReasonStates.None)
            {
                RedirectReason_ComboBox.Text = _redirectReason ?? string.Empty;
                RedirectReason_ComboBox.Enabled = true;
            }
            else
            {
                RedirectReason_ComboBox.Enabled = false;
            }

            // Autoroute after 50 mils if no exception reason is required.
            if (_kfi.AutoRerouteExceptions || _kfi.AutoRouteOnPointFailure)
            {
                // Only autoroute if no exception reason will be required.
                if (_kfi.ExceptionReasonState != ExceptionReasonStates.Forced && filteredJobs.Count() == 1)
                {
                    Redirect_Timer.Interval = 50;
                    Redirect_Timer.Enabled = true;
                    Redirect_Timer.Start();
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    private void Redirect_Button_Click(object sender, EventArgs e)
    {
        CloseForm();
    }

    private void CloseForm()
    {
        if (Job_ListView.SelectedItems.Count > 0)
        {
            // The reason is stripped of invalid filename characters and trimmed before the check,
            // so text made only of spaces or invalid characters counts as empty.
            if (_kfi.ExceptionReasonState == ExceptionReasonStates.Forced &&
                string.IsNullOrEmpty(new InvalidCharacters(_logger).RemoveFromFilename(RedirectReason_ComboBox.Text)
                    .Trim()))
            {
                // Exception reason required and no reason has been entered.
                LoggingNotification.LogWarningAndShowUser("Please provide a exception reason.",
                    "No exception reason provided");
                // Returning leaves the dialog open so the user can enter a reason and retry.
                return;
            }

            _redirectToJob = Job_ListView.SelectedItems[0].Text;
            DialogResult = DialogResult.OK;
            Close();
        }
        else
        {
            LoggingNotification.LogWarningAndShowUser("Please select a job type first.", "No job type selected");
        }
    }

    /// <summary>
    /// Disabling first keeps a warning shown by CloseForm from letting further ticks call it again.
    /// </summary>
    private void Redirect_Timer_Tick(object sender, EventArgs e)
    {
        // Only allow a single timer event
        Redirect_Timer.Enabled = false;
        // Close form as default option
        CloseForm();
    }
}
