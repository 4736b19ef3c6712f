/*
 * Asks for a name for a copy of a job and optionally copies the job's KFI and Upload along with
 * it. ShowCopyJobDialog stores the source job and hands SetupForm to ShowOIDialog. SetupForm
 * resolves the KFI and Upload and suggests a free name. OK_Button_Click validates the name and
 * then runs CopyJob, which clones the items, copies the job's separator page files, adds the
 * clones to AppConfig and saves the settings. The three source fields are filled by SetupForm and
 * read later by CopyJob.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Kfis;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.Jobs.UI.WinForms;

/// <summary>
/// Dialog for user to copy an existing Job
/// </summary>
internal partial class CopyJob_Dialog : FenveTia
{
    /// <summary>
    /// Set before the dialog is shown. SetupForm and CopyJob both dereference it with '!'.
    /// </summary>
    private JobConfiguration? _sourceJob;
    private KfiConfiguration? _sourceKfi;
    private UploadConfiguration? _sourceUpload;

    public CopyJob_Dialog(PriraTor.Core.Common.AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Show a dialog to get the new job name
    /// </summary>
    /// <param name="job">The job to copy</param>
    /// <param name="owner">Owner window of the dialog</param>
    /// <returns>DialogResult OK if the dialog was closed with the OK button, Cancel otherwise. <paramref name="new_job_name"/> is set only when the user click OK</returns>
    public DialogResult ShowCopyJobDialog(JobConfiguration job, IWin32Window owner, out string new_job_name)
    {
        // Gives the out parameter a value on every path, so a cancelled dialog returns an empty
        // name.
        new_job_name = string.Empty;
        _sourceJob = job;

        // The OK result only comes from OK_Button_Click, which sets it after a successful copy.
        // Cancel comes from Cancel_Button's DialogResult.
        var result = ShowOIDialog(owner, SetupForm);
        if (result == DialogResult.OK)
        {
            new_job_name = NewJobName_TextBox.Text;
        }
        return result;
    }

    private bool SetupForm()
    {
        Text = $"Copy Job '{_sourceJob!.Name}'";
        NewJobName_TextBox.Text = SettingsItemNameUtil.SuggestNewName(_sourceJob!.Name ?? string.Empty, _appContext.AppConfig.Jobs.Names);
        NewJobName_TextBox.Select();

        // A KFI is only looked up for jobs whose integration type is "KFI", compared without
        // regard to case. For any other job, both checkboxes stay disabled.
        if (string.Equals(_sourceJob.IntegrationType, "KFI", StringComparison.CurrentCultureIgnoreCase))
        {
            _sourceKfi = _appContext.AppConfig.Kfis.ItemOrNullByName(_sourceJob.Kfi.Name);
            if (_sourceKfi != null)
            {
                CopyKFI_CheckBox.Text = $"Also copy KFI '{_sourceKfi.Name}'";

                // The job's own Upload takes priority over the KFI's. For example, if the job's
                // Upload name is blank and the KFI names "U1", then Upload "U1" is offered.
                if (!string.IsNullOrWhiteSpace(_sourceJob.Upload.Name))
                {
                    _sourceUpload = _appContext.AppConfig.Uploads.ItemOrNullByName(_sourceJob.Upload.Name);
                }
                else if (!string.IsNullOrWhiteSpace(_sourceKfi.Upload.Name))
                {
                    _sourceUpload = _appContext.AppConfig.Uploads.ItemOrNullByName(_sourceKfi.Upload.Name);
                }
                if (_sourceUpload != null)
                {
                    CopyUpload_CheckBox.Text = $"Also copy Upload '{_sourceUpload.Name}'";
                }
            }
        }

        // Each checkbox is enabled and pre-checked exactly when its source item was found, so
        // copying is opt-out.
        CopyKFI_CheckBox.Enabled = _sourceKfi != null;
        CopyKFI_CheckBox.Checked = _sourceKfi != null;
        CopyUpload_CheckBox.Enabled = _sourceUpload != null;
        CopyUpload_CheckBox.Checked = _sourceUpload != null;

        return true;
    }

    /// <summary>
    /// On an invalid name the dialog stays open with focus back in the name box. On a failed copy
    /// it also stays open and shows a notification.
    /// </summary>
    private void OK_Button_Click(object sender, EventArgs e)
    {
        if (ValidateName())
        {
            if (CopyJob())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                FadingNotification.ShowDialog($"Failed to copy job '{_sourceJob!.Name}' to '{NewJobName_TextBox.Text}'", this, _logger, 2000, 50, true);
            }
        }
        else
        {
            NewJobName_TextBox.Focus();
        }
    }

    /// <summary>
    /// Returns false on an empty generated name or on any exception. Collections are only changed
    /// after all cloning and file copying succeed, although template images or separator files may
    /// already have been copied.
    /// </summary>
    private bool CopyJob()
    {
        try
        {
            var new_name = NewJobName_TextBox.Text;
            JobConfiguration newJob = _sourceJob!.CloneAsNew(new_name);
            KfiConfiguration? newKfi = null;
            UploadConfiguration? newUpload = null;

            // The KFI is given the job's name unless a KFI with that name exists, in which case a
            // suggested variant is used.
            string new_object_name = new_name;

            if (CopyKFI_CheckBox.Checked
                && _sourceKfi != null)
            {
                // Find a unique KFI name based on the chosen name
                if (_appContext.AppConfig.Kfis.ContainsName(new_object_name))
                {
                    new_object_name = SettingsItemNameUtil.SuggestNewName(new_object_name, _appContext.AppConfig.Kfis.Names);
                }

                _logger.LogInformation($"Copying KFI '{_sourceKfi!.Name}' to '{new_object_name}'");
                if (string.IsNullOrEmpty(new_object_name))
                {
                    return false;
                }

                newKfi = _sourceKfi.CloneAsNew(new_object_name);

                // The same reference is used for the job's Kfi and for the Upload's SourceKfi.
                var kfiRef = newKfi.ToNamedReference();

                newJob.Kfi = kfiRef;

                // Check if this KFI has its own template image that needs to be copied as well
                var templatePath = newKfi.GetTemplatePath(_appContext);

                // The template path is only rewritten if the image copy succeeds. The new name
                // keeps the original extension: "scan.png" copied for "Job2" gives "Job2.png".
                if (!string.IsNullOrWhiteSpace(templatePath))
                {
                    if (TemplateImage.Copy(_appContext, newKfi, new_object_name, _logger))
                    {
                        newKfi.TemplatePath = new PathSetting(new_object_name + System.IO.Path.GetExtension(templatePath));
                    }
                }

                if (CopyUpload_CheckBox.Checked && _sourceUpload != null)
                {
                    // Resets to the job name, so the Upload is named after the job and not after
                    // the KFI's adjusted name.
                    new_object_name = new_name;

                    if (_appContext.AppConfig.Uploads.ContainsName(new_object_name))
                    {
                        new_object_name = SettingsItemNameUtil.SuggestNewName(new_object_name, _appContext.AppConfig.Uploads.Names);
                    }

                    // newJob.Upload still holds the reference cloned from the source job at this
                    // point, so a blank name means the Upload was taken from the KFI.
                    _logger.LogInformation($"Creating copy of Upload: '{_sourceUpload.Name}' (from the {(string.IsNullOrWhiteSpace(newJob.Upload.Name) ? "KFI" : "Job")}) to '{new_object_name}'");

                    if (string.IsNullOrEmpty(new_object_name))
                    {
                        return false;
                    }

                    newUpload = _sourceUpload.CloneAsNew(new_object_name);

                    newJob.Upload = newUpload.ToNamedReference();

                    // If the copied Upload pointed at the source KFI, it is repointed at the new
                    // KFI so the new pair stays linked.
                    if (string.Equals(newUpload.SourceKfi.Name, _sourceKfi.Name))
                    {
                        newUpload.SourceKfi = kfiRef; 
                    }
                }
            }

            // Copy any custom separator pages to the new job folder
            var src_sep_folder = Path.Combine(_appContext.CommonDataFolder, "Separator_Pages", _sourceJob.Name);
            // Separator pages are stored in a folder named after the job, so the copy gets a
            // folder named after the new job.
            var dest_sep_folder = Path.Combine(_appContext.CommonDataFolder, "Separator_Pages", new_name);

            if (Directory.Exists(src_sep_folder))
            {
                _logger.LogDebug($"Copying custom separator pages from {src_sep_folder}.");

                Directory.CreateDirectory(dest_sep_folder);

                // Only files directly in the folder are copied, not subfolders. Existing files at
                // the destination are overwritten.
                var files = Directory.GetFiles(src_sep_folder).Select(f => new FileInfo(f));

                foreach (var f in files)
                {
                    _logger.LogDebug($"Copying separator '{f.Name}'");
                    f.CopyTo(Path.Combine(dest_sep_folder, f.Name), true);
                }
            }

            _appContext.AppConfig.Jobs.Add(newJob);

            if (newKfi != null)
            {
                _appContext.AppConfig.Kfis.Add(newKfi);
            }

            if (newUpload != null)
            {
                _appContext.AppConfig.Uploads.Add(newUpload);
            }

            // Persists the changes to AppConfig. A failure here is caught below and reported as a
            // failed copy.
            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        return false;
    }

    private bool ValidateName()
    {
        try
        {
            // Writes the cleaned name back into the box, so the user sees exactly the name that
            // will be used.
            NewJobName_TextBox.Text = SettingsItemNameUtil.RemoveInvalidNameCharacters(NewJobName_TextBox.Text);

            if (string.IsNullOrWhiteSpace(NewJobName_TextBox.Text))
            {
                LoggingNotification.LogWarningAndShowUser("Please enter a Job Name.", string.Empty);
                return false;
            }

            // Handle a clash of names with an existing Job
            if (_appContext.AppConfig.Jobs.ContainsName(NewJobName_TextBox.Text))
            {
                LoggingNotification.LogWarningAndShowUser("The Job Name '" + NewJobName_TextBox.Text + "' already exists. Please enter a different name.", string.Empty);
                
                return false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Keeps the rule that copying the Upload requires copying the KFI, since CopyJob only copies
    /// the Upload inside its KFI branch.
    /// </summary>
    private void CopyKFI_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (!CopyKFI_CheckBox.Checked && CopyUpload_CheckBox.Checked)
        {
            CopyUpload_CheckBox.Checked = false;
        }
    }

    private void CopyUpload_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        // Checking Upload while KFI is unchecked checks KFI as well. That fires the KFI handler,
        // which then makes no further change.
        if (!CopyKFI_CheckBox.Checked && CopyUpload_CheckBox.Checked)
        {
            CopyKFI_CheckBox.Checked = true;
        }
    }
}
