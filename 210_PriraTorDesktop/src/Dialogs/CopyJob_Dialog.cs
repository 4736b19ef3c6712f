/*
 * Copies a job configuration under a new name, optionally also copying the KFI it references and
 * that KFI's or the job's Upload. ShowCopyJobDialog stores the source job and passes SetupForm to
 * ShowOIDialog. SetupForm suggests a name and looks up the related KFI and Upload into fields that
 * OK_Button_Click later reads. On OK, ValidateName cleans and checks the name, then CopyJob clones
 * the items, copies their files, adds them to AppConfig and saves. The two checkbox handlers only
 * allow an Upload copy when the KFI is copied too.
 */
using PriraTor.Desktop.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Kfis;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.UI.WinForms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class CopyJob_Dialog : FenveTia
    {
        public CopyJob_Dialog(AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by ShowCopyJobDialog before the form is shown. The KFI and Upload fields below are
        /// filled by SetupForm and stay null when nothing is found, which disables the matching
        /// checkbox.
        /// </summary>
        private JobConfiguration _sourceJob;
        private KfiConfiguration _sourceKfi;
        private UploadConfiguration _sourceUpload;

        /// <summary>
        /// new_job_name stays null unless the result is OK. The dialog only closes with OK after
        /// CopyJob has already saved the copy, and the text box then holds the name that
        /// ValidateName cleaned.
        /// </summary>
        public DialogResult ShowCopyJobDialog(JobConfiguration job, IWin32Window owner, out string new_job_name)
        {
            new_job_name = null;
            _sourceJob = job;
            var result = ShowOIDialog(owner, SetupForm);
            if (result == DialogResult.OK)
            {
                new_job_name = NewJobName_TextBox.Text;
            }
            return result;
        }

        private bool SetupForm()
        {
            Text = "Copy Job '" + _sourceJob.Name + "'";

            // Suggests a name that does not clash with existing job names; a null source name is
            // treated as empty.
            NewJobName_TextBox.Text = SettingsItemNameUtil.SuggestNewName(_sourceJob.Name ?? String.Empty, _appContext.AppConfig.Jobs.Names);
            NewJobName_TextBox.Select();

            // look up any KFIs or Uploads referenced
            if (string.Equals(_sourceJob.IntegrationType, "KFI", StringComparison.CurrentCultureIgnoreCase))
            {
                // Reached only when IntegrationType equals "KFI", ignoring case. If the referenced
                // KFI is not found, _sourceKfi stays null and no Upload is looked up.
                _sourceKfi = _appContext.AppConfig.Kfis.ItemOrNullByName(_sourceJob.Kfi.Name);
                if (_sourceKfi != null)
                {
                    CopyKFI_CheckBox.Text = "Also copy KFI '" + _sourceKfi.Name + "'";

                    // both the Job and the KFI can reference an Upload - use the KFI's if the Job has NONE
                    if (!string.IsNullOrWhiteSpace(_sourceJob.Upload.Name))
                    {
                        // The job's own Upload wins. For example, with a blank job Upload name and
                        // a KFI Upload named "U1", the branch below picks "U1".
                        _sourceUpload = _appContext.AppConfig.Uploads.ItemOrNullByName(_sourceJob.Upload.Name);
                    }
                    else if (!string.IsNullOrWhiteSpace(_sourceKfi.Upload.Name))
                    {
                        _sourceUpload = _appContext.AppConfig.Uploads.ItemOrNullByName(_sourceKfi.Upload.Name);
                    }
                    if (_sourceUpload != null)
                    {
                        CopyUpload_CheckBox.Text = "Also copy Upload '" + _sourceUpload.Name + "'";
                    }
                }
            }

            // Each checkbox is enabled and pre-checked exactly when its source item was found, so
            // copying defaults to on.
            CopyKFI_CheckBox.Enabled = _sourceKfi != null;
            CopyKFI_CheckBox.Checked = _sourceKfi != null;
            CopyUpload_CheckBox.Enabled = _sourceUpload != null;
            CopyUpload_CheckBox.Checked = _sourceUpload != null;
            return true;
        }


        /// <summary>
        /// The dialog closes with OK only when validation and the copy both succeed. A failed copy
        /// keeps the dialog open and shows a notification; an invalid name returns focus to the
        /// text box.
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
                    FadingNotification.ShowDialog("Failed to copy job '" + _sourceJob.Name + "' to '" + NewJobName_TextBox.Text + "'", this, _logger);
                }
            }
            else
            {
                NewJobName_TextBox.Focus();
            }
        }


        /// <summary>
        /// Returns false when a derived name is empty or any exception is thrown, and logs the
        /// exception. New items are added to AppConfig and saved only after every clone and file
        /// copy has completed.
        /// </summary>
        private bool CopyJob()
        {
            try
            {
                var new_job_name = NewJobName_TextBox.Text;
                var new_job = _sourceJob.CloneAsNew(new_job_name);

                KfiConfiguration new_kfi = null;
                UploadConfiguration new_upload = null;

                // The KFI copy first takes the job's name; if a KFI with that name exists,
                // SuggestNewName picks one that avoids all existing KFI names.
                var new_kfi_name = new_job_name;
                if (CopyKFI_CheckBox.Checked && _sourceKfi != null)
                {
                    // rename new KFI if the same name already exists
                    if (_appContext.AppConfig.Kfis.ContainsName(new_kfi_name))
                    {
                        new_kfi_name = SettingsItemNameUtil.SuggestNewName(new_kfi_name, _appContext.AppConfig.Kfis.Names);
                    }

                    _logger.LogInformation($"Copying KFI '{_sourceKfi.Name}' to '{new_kfi_name}'");

                    if (string.IsNullOrEmpty(new_kfi_name))
                    {
                        return false;
                    }
                    new_kfi = _sourceKfi.CloneAsNew(new_kfi_name);

                    // This reference is kept so the copied Upload can be repointed at the new KFI
                    // further down.
                    var new_kfi_reference = new_kfi.ToNamedReference();
                    new_job.Kfi = new_kfi_reference;

                    // copy any template image
                    var template_path = new_kfi.GetTemplatePath(_appContext);
                    if (!string.IsNullOrWhiteSpace(template_path))
                    {
                        // TemplatePath changes only if the image copy reports success. It becomes
                        // the new KFI name plus the old extension, e.g. "Job2" with a ".png"
                        // template gives "Job2.png".
                        if (TemplateImage.Copy(_appContext, new_kfi, new_kfi_name, _logger))
                        {
                            new_kfi.TemplatePath = new PathSetting(new_kfi_name + Path.GetExtension(template_path));
                        }
                    }


                    // Nested inside the KFI branch, so an Upload is copied only together with its
                    // KFI, which matches the checkbox handlers.
                    if (CopyUpload_CheckBox.Checked && _sourceUpload != null)
                    {
                        var new_upload_name = new_job_name;
                        if (_appContext.AppConfig.Uploads.ContainsName(new_upload_name))
                        {
                            new_upload_name = SettingsItemNameUtil.SuggestNewName(new_upload_name, _appContext.AppConfig.Uploads.Names);
                        }
                        // The log takes a blank job Upload name to mean the Upload came from the
                        // KFI, the same preference SetupForm used.
                        _logger.LogInformation($"Creating copy of Upload: '{_sourceUpload.Name}' (from the {(string.IsNullOrWhiteSpace(new_job.Upload.Name) ? "KFI" : "Job")}) to '{new_upload_name}'");

                        if (string.IsNullOrEmpty(new_upload_name))
                        {
                            return false;
                        }
                        new_upload = _sourceUpload.CloneAsNew(new_upload_name);
                        // The new job references the new Upload even when the source Upload was
                        // found through the KFI.
                        new_job.Upload = new_upload.ToNamedReference();                        

                        // Only an Upload whose SourceKfi names the source KFI is repointed, so it
                        // feeds the new KFI; any other SourceKfi is left unchanged.
                        if (String.Equals(new_upload.SourceKfi.Name, _sourceKfi.Name))
                        {
                            new_upload.SourceKfi = new_kfi_reference;
                        }
                    }
                }

                // copy any custom separator pages
                var source_pages_folder = Path.Combine(_appContext.CommonDataFolder, "Separator_Pages", _sourceJob.Name);
                // Separator pages live in a folder named after the job and are copied whatever the
                // checkboxes say. Only top-level files are copied, overwriting any with the same
                // name in the target.
                var target_pages_folder = Path.Combine(_appContext.CommonDataFolder, "Separator_Pages", new_job_name);
                if (Directory.Exists(source_pages_folder))
                {
                    _logger.LogDebug($"Copying custom separator pages from {source_pages_folder}.");
                    Directory.CreateDirectory(target_pages_folder);
                    foreach (var file in Directory.GetFiles(source_pages_folder).Select(f => new FileInfo(f)))
                    {
                        _logger.LogDebug($"Copying separator '{file.Name}'");
                        file.CopyTo(Path.Combine(target_pages_folder, file.Name), true);
                    }
                }

                // commit the new settings
                _appContext.AppConfig.Jobs.Add(new_job);
                // The job is added first, then any new KFI and Upload, and the whole configuration
                // is saved once afterwards.
                if (new_kfi != null)
                {
                    _appContext.AppConfig.Kfis.Add(new_kfi);
                }
                if (new_upload != null)
                {
                    _appContext.AppConfig.Uploads.Add(new_upload);
                }
                Core.Settings.SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            return false;
        }



        /// <summary>
        /// checks the new job name is valid and returns a bool
        /// </summary>
        private bool ValidateName()
        {
            try
            {
                // Writes the cleaned name back into the text box, so a name made only of invalid
                // characters becomes blank and fails the next check.
                NewJobName_TextBox.Text = SettingsItemNameUtil.RemoveInvalidNameCharacters(NewJobName_TextBox.Text);

                if (string.IsNullOrWhiteSpace(NewJobName_TextBox.Text))
                {
                    LoggingNotification.LogWarningAndShowUser("Please enter a valid Job Name.", string.Empty);
                    return false;
                }

                if (_appContext.AppConfig.Jobs.ContainsName(NewJobName_TextBox.Text))
                {
                    LoggingNotification.LogWarningAndShowUser("The Job Name '" + NewJobName_TextBox.Text + "' already exists. Please enter a different name.", string.Empty);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Unchecking the KFI box also clears the Upload box. The Upload handler then runs, but its
        /// condition is false, so the two handlers do not loop.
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
            // Checking Upload while KFI is unchecked forces KFI on, because CopyJob copies an
            // Upload only inside its KFI branch.
            if (!CopyKFI_CheckBox.Checked && CopyUpload_CheckBox.Checked)
            {
                CopyKFI_CheckBox.Checked = true;
            }
        }

    }


}
