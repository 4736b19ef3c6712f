/*
 * Decides whether the settings form holds unsaved edits by first copying pending page and grid
 * edits into _kfiCopy and then comparing it, value by value, with the form's controls.
 * KFIHasChanges drives the check: SaveTemplatePage and CopyFieldData write edits into _kfiCopy and
 * set the shared _kfiSettingsChanged flag, and TemplatePageSettingsModified and
 * TemplateAlignmentTypeChanged tell SaveTemplatePage whether there is anything to write.
 * Connection settings for the current integration are compared last, against settings loaded for
 * _kfiCopy. Errors are logged, and each method falls back to a fixed answer.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using Drarivan.PrintProSdk;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Context;
using PriraTor.Controls.Wpf.Toolkits;
using PriraTor.Core.Data.Models;
using PriraTor.Core.Integrations;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.UI.Controls;
using PriraTor.Core.UI.ViewModels.DataManagement;
using PriraTor.Core.UI.ViewModels.Settings;
using PriraTor.Desktop.Collections;
using PriraTor.Desktop.Context;
using PriraTor.Desktop.GearsHandlings.Documents;
using PriraTor.Desktop.GearsHandlings.MarkupLoaders;
using PriraTor.Desktop.GearsHandlings.Models;
using PriraTor.Desktop.Helpers;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Kfis.Drawing.Zones.Rectangles;
using PriraTor.Desktop.Kfis.FlowControllers;
using PriraTor.Desktop.Kfis.Helpers;
using PriraTor.Desktop.Kfis.Integrations;
using PriraTor.Desktop.Kfis.IO;
using PriraTor.Desktop.Kfis.JobControllers;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Desktop.UI.WinForms.Extensions;
using PriraTor.Drawing.Text.Extensions;
using PriraTor.IO.Extensions;
using PriraTor.Kfis;
using PriraTor.Settings.Models.Extensions;
using PriraTor.Windows.WinForms;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Xml.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Channels;
using System.Windows.Forms;
using System.Windows.Media;
using Font = System.Drawing.Font;
using Path = System.IO.Path;
using RadioButton = System.Windows.Forms.RadioButton;
using Size = System.Drawing.Size;
using TextBox = System.Windows.Forms.TextBox;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class Kfi_Form : FenveTia
{
    #region Validations

    /// <summary>
    /// Despite its name, the local hasChanges is true while everything still matches; the method
    /// returns its negation, so true means something differs.
    /// </summary>
    private bool KFIHasChanges()
    {
        // Pending template page edits are written into _kfiCopy first, because that call can set
        // _kfiSettingsChanged, which is read below.
        SaveTemplatePage();
        // Grid edits are written into _kfiCopy before _kfiSettingsChanged is read, so this call
        // reports them.
        CopyFieldData();

        // A flag already raised by the two calls above, or a field count that differs from the
        // grid rows less the last one, ends the check at once with true.
        var hasChanges = !_kfiSettingsChanged;
        hasChanges &= _kfiCopy.Fields.Count == Fields_DataGridView.RowCount - 1;
        
        if (hasChanges == false)
        {
            return true;
        }
        
        // With no stored template path, only an empty text box counts as unchanged; otherwise the
        // text must equal the path resolved through _appContext.
        if (string.IsNullOrEmpty(_kfiCopy.TemplatePath))
        {
            hasChanges = hasChanges && string.IsNullOrEmpty(TemplateName_TextBox.Text);
        }
        else
        {
            hasChanges = hasChanges && TemplateName_TextBox.Text == _kfiCopy.GetTemplatePath(_appContext);
        }

        string? edrms_integration_type = (string?)EDRMS_ComboBox.SelectedValue;
        // The combo box value is compared case-insensitively, with a null stored type treated as
        // empty.
        hasChanges &= string.Equals(_kfiCopy.EdrmsIntegrationType ?? string.Empty, edrms_integration_type, StringComparison.InvariantCultureIgnoreCase);
        hasChanges = hasChanges && _kfiCopy.SuppressKfiMessages == (bool?)Output_PropertyGrid[SUPPRESS_MESSAGES_ID].Checked;
        hasChanges = hasChanges && _kfiCopy.ReplaceSystemDateTimeWithFileDateTimeValues == (bool?)Output_PropertyGrid[REPLACE_DATETIME_ID].Checked;
        hasChanges = hasChanges && _kfiCopy.RunFieldValidationFirst == (bool?)Output_PropertyGrid[RUN_VALIDATION_FIRST_ID].Checked;
        hasChanges = hasChanges && GetDefaultCombinedIndexNameSource() == Output_PropertyGrid[DEFAULT_COMBINED_INDEX_ID].Value;
        hasChanges = hasChanges && _kfiCopy.Upload.Name == Output_PropertyGrid[UPLOAD_ID].Value;
        hasChanges = hasChanges && _kfiCopy.Kfi2.Name == Output_PropertyGrid[SECONDARY_KFI_ID].Value;
        hasChanges = hasChanges && _kfiCopy.RetainDeletedImages == (bool?)Output_PropertyGrid[BACKUP_DELETED_DOCUMENT_ID].Checked;
        hasChanges = hasChanges && _kfiCopy.DiscardKfiOutputFile == (bool?)Output_PropertyGrid[DISCARD_INDEX_FILE_ID].Checked;
        hasChanges = hasChanges && _kfiCopy.DiscardKfiOutputImage == (bool?)Output_PropertyGrid[DISCARD_DOCUMENT_ID].Checked;
        hasChanges = hasChanges && _kfiCopy.DisableKfiDelete == DisableDelete_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.DisableKfiPrint == DisablePrint_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.DisableKfiRoute == DisableRoute_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.DisableAdhocOcrButton == HideAddZonesButton_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.DisableRecognitionButton == HidePerformRecognitionButton_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.DisableShowButton == DisableShowButton_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.SkipMarkupWhenRouting == SkipMarkupWhenRouting_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.DisableKfiEmail == DisableEmail_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.IgnoreKfiSubmitUntilLastField == IgnoreSubmitUntilLastField_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.OutputBothTifFormats == (bool?)Output_PropertyGrid[DUAL_FORMAT_DOCUMENT_ID].Checked;
        // Both delimiters are coalesced to empty, so null on one side and empty on the other count
        // as equal.
        hasChanges = hasChanges && (_kfiCopy.OutputFileNameFieldDelimiter ?? string.Empty) == ((string?)Output_PropertyGrid[FILENAME_FIELD_DELIMITER_ID].Value ?? string.Empty);
        // Exception job lists are compared by job name against the list view entries.
        hasChanges = hasChanges && _kfiCopy.DataExceptionJobs.Select(r => r.Name).ContainsSameValues(DataExceptions_ListView.Values());
        hasChanges = hasChanges && _kfiCopy.AutoRouteOnPointFailure == AutoRerouteRegoExceptionsOnFirstError_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.ValidationBeep == AudibleAlert_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.AutoRerouteExceptions == AutoRerouteDataExceptionsOnFirstError_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.HideKfiZonesDuringProcessing == HideZones_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.RegoExceptionJobs.Select(r => r.Name).ContainsSameValues(RegoExceptions_ListView.Values());
        hasChanges = hasChanges && _kfiCopy.AutoRerouteExceptionsOnSubmit == AutoRerouteDataExceptionsOnSubmit_CheckBox.Checked;
        // 12 is passed to ToInt32 as the default for both font size boxes.
        hasChanges = hasChanges && _kfiCopy.LabelFontSize == ToInt32(LabelFontSize_ComboBox.Text, 12);
        hasChanges = hasChanges && _kfiCopy.FontSize == ToInt32(FontSize_ComboBox.Text, 12);
        hasChanges = hasChanges && _kfiCopy.DisplayGroupNames == DisplayGroupNames_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.MaintainViewedPage == MaintainViewedPage_CheckBox.Checked;
        hasChanges = hasChanges && _kfiCopy.ShowHiddenFieldsFirstDocumentOnly == ShowHiddenFields_CheckBox.Checked;
        // This relies on the combo box items being in the same order as the enum's numeric values.
        hasChanges = hasChanges && (int)_kfiCopy.DefaultViewerImagePosition == DefaultViewerImagePosition_ComboBox.SelectedIndex;
        // Because of the short-circuit, the integration settings are loaded only when every
        // earlier value matches.
        hasChanges = hasChanges && !IntegrationConnectionSettingsHaveChanged();

        return !hasChanges;
    }

    /// <summary>
    /// Returns false when no integration is selected and true when loading or comparing fails, so a
    /// failure is reported to KFIHasChanges as a change.
    /// </summary>
    private bool IntegrationConnectionSettingsHaveChanged()
    {
        try
        {
            if (_currentIntegration is not null)
            {
                var new_connection_settings_container = new ConnectionSettingsContainerBuilder().ForKfi(_kfiCopy);

                // Loads the saved settings for _kfiCopy, with securables resolved, as the baseline
                // for the comparison.
                var current_connection_settings = _currentIntegration.LoadConnectionSettings(CreateIntegrationContext(), new_connection_settings_container, resolveSecurables: true);

                // The property grid values are written into _currentConnectionSettings, which the
                // comparison below then reads.
                IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugins_PropertyGrid, _currentConnectionSettings, _logger);

                return IntegrationManager.SettingsHaveChanged(current_connection_settings, _currentConnectionSettings, _logger);
            }

            return false;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return true;
        }
    }

    /// <summary>
    /// The last grid row is skipped, matching the RowCount - 1 count check in KFIHasChanges.
    /// </summary>
    private void CopyFieldData()
    {
        for (var field_index = 0; field_index < Fields_DataGridView.RowCount - 1; field_index++)
        {
            ApplyRowData(field_index);
        }
    }

    /// <summary>
    /// Updates the field at this index only when its name, default value or mandatory flag differs
    /// from the row, and then raises _kfiSettingsChanged.
    /// </summary>
    private void ApplyRowData(int field_index)
    {
        try
        {
            // Rows beyond the stored field list are not copied; KFIHasChanges catches that case
            // through the count check.
            if (field_index < _kfiCopy.Fields.Count)
            {
                var field = _kfiCopy.Fields[field_index];

                // Name and default value are compared untrimmed but written back trimmed. For
                // example, a cell holding " A " against a stored "A" counts as a difference, so
                // "A" is written and the flag is set.
                if (field.Name != Fields_DataGridView.Rows[field_index].Cells[FIELD_NAME_COLUMN_INDEX].FormattedValue?.ToString() ||
                    field.DefaultValue != (Fields_DataGridView.Rows[field_index].Cells[DEFAULT_VALUE_COLUMN_INDEX].FormattedValue?.ToString() ?? string.Empty) ||
                    field.IsMandatory != (Fields_DataGridView.Rows[field_index].Cells[MANDATORY_COLUMN_INDEX].FormattedValue?.ToString().Trim() == "Yes")
                )
                {
                    field.Name = Fields_DataGridView.Rows[field_index].Cells[FIELD_NAME_COLUMN_INDEX].FormattedValue?.ToString()?.Trim() ?? string.Empty;
                    field.DefaultValue = Fields_DataGridView.Rows[field_index].Cells[DEFAULT_VALUE_COLUMN_INDEX].FormattedValue?.ToString()?.Trim() ?? string.Empty;
                    field.IsMandatory = Fields_DataGridView.Rows[field_index].Cells[MANDATORY_COLUMN_INDEX].FormattedValue?.ToString().Trim() == "Yes";
                    _kfiSettingsChanged = true;
                }
            }
        }
        catch (Exception ex)
        {
            // The error is logged and swallowed, so CopyFieldData goes on to the next row.
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Writes the current template page's alignment and point settings into _kfiCopy when they
    /// differ from the controls; with no page selected (-1) it does nothing.
    /// </summary>
    private void SaveTemplatePage()
    {
        if (CurrentPageIndex == -1)
        {
            return;
        }

        int page_index = CurrentPageIndex;

        var template_page = _kfiCopy.TemplatePages[page_index];

        try
        {
            this.Cursor = Cursors.WaitCursor;

            if (TemplatePageSettingsModified(template_page))
            {
                // Any state other than the rego-points radio button being checked is saved as
                // None.
                template_page.TemplateAlignmentType = AlignmentUseRegoPoints_RadioButton.Checked
                    ? TemplateAlignmentTypes.UseRegoPoints
                    : TemplateAlignmentTypes.None;
                // These ToInt32 calls use the same defaults as TemplatePageSettingsModified, so a
                // page that was just saved compares as unmodified on the next check.
                template_page.MinimumPoints = ToInt32(MinimumPointsRequired_TextBox.Text, defaultValue: 1);
                template_page.MinimumFormRecognitionPoints = ToInt32(MinimumFormRecognitionPoints_TextBox.Text);

                _kfiSettingsChanged = true;

                _logger.LogInformation("Page settings saved successfully");
            }
            else
            {
                _logger.LogInformation("No page settings changes detected - skipping save");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            // Runs in finally, so the wait cursor is reset even when an exception is logged.
            this.Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Checks alignment first, then minimum points, then minimum form points, and returns on the
    /// first difference.
    /// </summary>
    private bool TemplatePageSettingsModified(KfiTemplatePageConfiguration template_page)
    {
        try
        {
            // With no page or no template image loaded there is nothing to compare, so the page is
            // reported as unmodified and SaveTemplatePage writes nothing.
            if (template_page is null || Template_ImageXView.Image is null)
            {
                return false;
            }

            // Check if template alignment type changed
            if (TemplateAlignmentTypeChanged(template_page))
            {
                _logger.LogInformation("Template page alignment type changed");
                return true;
            }

            // Check if minimum points changed
            int current_min_points = ToInt32(MinimumPointsRequired_TextBox.Text, defaultValue: 1);
            if (template_page.MinimumPoints != current_min_points)
            {
                _logger.LogInformation("Template page minimum points changed");
                return true;
            }

            // Check if minimum form points changed
            int current_min_form_points = ToInt32(MinimumFormRecognitionPoints_TextBox.Text);

            if (template_page.MinimumFormRecognitionPoints != current_min_form_points)
            {
                _logger.LogInformation("Template page minimum form points changed");
                return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            // A failure counts as no change, so SaveTemplatePage skips the write.
            return false;
        }
    }

    /// <summary>
    /// Only the None and UseRegoPoints values are checked; a stored page with any other alignment
    /// value is never reported as changed.
    /// </summary>
    private bool TemplateAlignmentTypeChanged(KfiTemplatePageConfiguration template_page)
    {
        return (template_page.TemplateAlignmentType == TemplateAlignmentTypes.None && !AlignmentNone_RadioButton.Checked) ||
               (template_page.TemplateAlignmentType == TemplateAlignmentTypes.UseRegoPoints && !AlignmentUseRegoPoints_RadioButton.Checked);
    }

    #endregion
}
