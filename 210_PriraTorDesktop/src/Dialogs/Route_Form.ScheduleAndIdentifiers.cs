/*
 * Runs the schedule and batch-identifier tabs of the route editor dialog, plus a few small
 * handlers for other tabs. Schedules live in _schedules, loaded from CurrentRoute, and the grid
 * shows only the entries whose mode matches the selected radio. Each grid row stores its entry's
 * position in _schedules in its own column, so edits and removals can find the right list entry.
 * The Load and Save methods copy settings between CurrentRoute and the controls; on an exception
 * they log it and return false rather than throw. Server ID counter names come from the app
 * context's counter service and fill both counter combos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Collections.Extensions;
using PriraTor.Core.Routing;
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Integrations;
using PriraTor.Core.Routing.Configuration;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Integrations.Abstractions.Placeholders;
using PriraTor.Integrations.Abstractions.Progress;
using PriraTor.Primitives.Extensions;
using PriraTor.Routing;
using PriraTor.Windows.WinForms.Controls.DataGridViews;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class Route_Form : FenveTia, IRouteEditorPresenter
    {
        /// <summary>
        /// Rebuilds the grid from nothing. Entries of other modes are skipped, so a row's position
        /// and its list index can differ. For example, with [Include, Exclude, Include] and mode
        /// Include, rows 0 and 1 carry indices 0 and 2.
        /// </summary>
        private void DisplayScheduleGrid(RouteScheduleTimeModes schedule_mode)
        {
            Schedule_Grid.Rows.Clear();

            // A null list, as before LoadScheduleSettings has run, leaves the grid empty, but the
            // tab's controls are still re-enabled or disabled below.
            if (_schedules != null)
            {
                for (int sNdx = 0; sNdx < _schedules.Count; sNdx++)
                {
                    RouteSchedule schedule = _schedules[sNdx];
                    if (schedule.Mode == schedule_mode)
                    {
                        // The seven day checkboxes are split out of the DaysInRange bit flags, one
                        // mask test per day; sNdx goes last, into the index column.
                        Schedule_Grid.Rows.Add(
                            (schedule.DaysInRange & ScheduleDays.Monday) == ScheduleDays.Monday,
                            (schedule.DaysInRange & ScheduleDays.Tuesday) == ScheduleDays.Tuesday,
                            (schedule.DaysInRange & ScheduleDays.Wednesday) == ScheduleDays.Wednesday,
                            (schedule.DaysInRange & ScheduleDays.Thursday) == ScheduleDays.Thursday,
                            (schedule.DaysInRange & ScheduleDays.Friday) == ScheduleDays.Friday,
                            (schedule.DaysInRange & ScheduleDays.Saturday) == ScheduleDays.Saturday,
                            (schedule.DaysInRange & ScheduleDays.Sunday) == ScheduleDays.Sunday,
                            schedule.StartTime,
                            schedule.FinishTime,
                            schedule.Enabled,
                            sNdx);
                    }
                }
            }

            EnableScheduleTabControls();
        }

        /// <summary>Load the routing profile's file schedule settings.</summary>
        private bool LoadScheduleSettings()
        {
            bool ok = true;

            _logger.LogDebug("Loading route schedule settings");

            try
            {
                // Anytime is checked first, so it stays selected if reading the route throws or
                // the mode matches none of the switch cases.
                ScheduleAnytime_Radio.Checked = true;

                _scheduleMode = CurrentRoute.RouteScheduleMode;
                // A null schedule list from the route becomes an empty one, and its entries pass
                // through ReplaceNullsWithEmpty before RouteSchedules parses them with the mode.
                _schedules = new RouteSchedules(
                    _scheduleMode,
                    (CurrentRoute.RouteSchedules ?? new List<string>()).ReplaceNullsWithEmpty());

                switch (_scheduleMode)
                {
                    case RouteScheduleTimeModes.Anytime: ScheduleAnytime_Radio.Checked = true; break;
                    case RouteScheduleTimeModes.Include: ScheduleInclude_Radio.Checked = true; break;
                    case RouteScheduleTimeModes.Exclude: ScheduleExclude_Radio.Checked = true; break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                ok = false;
            }

            EnableScheduleTabControls();

            _logger.LogDebug("Finished loading route schedule settings");

            return ok;
        }

        /// <summary>Save the schedule settings to the routing profile.</summary>
        private bool SaveScheduleSettings()
        {
            // The mode is assigned before the schedule strings, so if converting the schedules
            // throws, the mode is already stored on the route.
            bool ok = true;

            _logger.LogDebug("Saving route schedule settings");

            try
            {
                // Remember to save the routing mode for when routing starts
                CurrentRoute.RouteScheduleMode = _scheduleMode;

                // Save the schedule settings too
                CurrentRoute.RouteSchedules = _schedules.GetRouteSchedulesSetting().ToList();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                ok = false;
            }

            _logger.LogDebug("Finished saving route schedule settings");

            return ok;
        }

        /// <summary>
        /// Shared by the schedule radios. Switching raises the event for both the radio losing the
        /// check and the one gaining it, and only the one gaining it is acted on, so the grid is
        /// rebuilt once per switch.
        /// </summary>
        private void ScheduleRadio_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton check = (RadioButton)sender;
            if (check.Checked)
            {
                if (check == ScheduleInclude_Radio)
                {
                    _scheduleMode = RouteScheduleTimeModes.Include;
                    Schedule_Grid.Enabled = true;
                }
                else if (check == ScheduleExclude_Radio)
                {
                    _scheduleMode = RouteScheduleTimeModes.Exclude;
                    Schedule_Grid.Enabled = true;
                }
                else
                {
                    // Anytime disables the grid but still rebuilds it with any Anytime-mode
                    // entries.
                    _scheduleMode = RouteScheduleTimeModes.Anytime;
                    Schedule_Grid.Enabled = false;
                }

                DisplayScheduleGrid(_scheduleMode);
            }
        }

        private void AddSchedule_Button_Click(object sender, EventArgs e)
        {
            // The new entry is enabled and takes the current mode; 510 and 1050 are minutes after
            // midnight, 8×60+30 and 17×60+30.
            _schedules.Add(new RouteSchedule(
                true,
                _scheduleMode,
                7,
                0,
                510, // 8:30
                1050)); // 17:30

            // The row shows the same times as four-digit text. Its index is Count - 1 because Add
            // has just appended the entry at the end of the list.
            Schedule_Grid.Rows.Add(
                false, // Monday
                false, // Tuesday
                false, // Wednesday
                false, // Thursday
                false, // Friday
                false, // Saturday
                false, // Sunday
                "0830", // Start time
                "1730", // End time
                true, // Enabled?
                _schedules.Count - 1); // Schedule index

            EnableScheduleTabControls();
        }

        private void RemoveSchedule_Button_Click(object sender, EventArgs e)
        {
            if (Schedule_Grid.Rows.Count > 0)
            {
                // Get the schedule index from the grid's hidden column before we delete the grid
                int rNdx = Schedule_Grid.CurrentRow.Index;
                // The row's cell must be read before RemoveAt deletes the row.
                int sNdx = (int)Schedule_Grid[_scheduleColumnIndex, rNdx].Value;
                _logger.LogDebug($"Removing grid row {rNdx} and schedule {sNdx}");

                // Remove the schedule from the grid and our list
                Schedule_Grid.Rows.RemoveAt(rNdx);
                // Removing from the list moves every later entry down one place, including entries
                // of other modes that are not shown.
                _schedules.RemoveAt(sNdx);

                // Decrement the schedule index in the grid for every row further down that now uses that index position
                // in _schedules. The row we had just selected now takes its place.
                for (; rNdx < Schedule_Grid.Rows.Count; rNdx++)
                {
                    // Rows are added in list order, so every row below the removed one carries a
                    // larger index and needs one less. For example, rows holding 0, 2 and 5:
                    // removing the row holding 2 leaves 0 and 4.
                    Schedule_Grid[_scheduleColumnIndex, rNdx].Value = (int)Schedule_Grid[_scheduleColumnIndex, rNdx].Value - 1;
                }

                EnableScheduleTabControls();
            }
        }

        /// <summary>
        /// Old error text is cleared first, so a corrected value drops the earlier message. Only
        /// blank and non-numeric input is rejected here; whether the time is in range is left to
        /// the schedule setters in CellEndEdit.
        /// </summary>
        private void Schedule_Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            bool error = false;

            Schedule_Grid.Rows[e.RowIndex].ErrorText = string.Empty;

            if ((e.ColumnIndex == _startTimeColumnIndex) || (e.ColumnIndex == _finishTimeColumnIndex))
            {
                // Colons are stripped, so "08:30" becomes "0830" and passes the unsigned parse; a
                // minus sign or letters fail it.
                string value = ((string)e.FormattedValue)?.Replace(":", string.Empty) ?? string.Empty;
                if (string.IsNullOrEmpty(value))
                {
                    Schedule_Grid.Rows[e.RowIndex].ErrorText = "Time values cannot be blank";
                    error = true;
                }
                else
                {
                    if (!uint.TryParse(value, out _))
                    {
                        Schedule_Grid.Rows[e.RowIndex].ErrorText = "Time values must be numeric";
                        error = true;
                    }
                }
            }

            // Cancelling keeps the user in the cell until the value parses.
            e.Cancel = error;
        }

        private void Schedule_Grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // The list index comes from the row's index column, not the row number, for the reason
            // given at DisplayScheduleGrid.
            int sNdx = (int)Schedule_Grid[_scheduleColumnIndex, e.RowIndex].Value;
            DataGridViewCellStyle errorStyle = new DataGridViewCellStyle();
            errorStyle.ForeColor = System.Drawing.Color.Red;
            DataGridViewCellStyle normalStyle = new DataGridViewCellStyle();
            normalStyle.ForeColor = System.Drawing.SystemColors.WindowText;

            if (e.ColumnIndex.IsBetween(_mondayColumnIndex, _sundayColumnIndex))
            {
                // The whole day mask is rebuilt from all seven checkboxes, not just the one
                // edited, so the entry always matches the row.
                ScheduleDays days = RouteSchedule.ScheduleDaysFromFlags(
                    (bool)Schedule_Grid[_mondayColumnIndex, e.RowIndex].Value,
                    (bool)Schedule_Grid[_tuesdayColumnIndex, e.RowIndex].Value,
                    (bool)Schedule_Grid[_wednesdayColumnIndex, e.RowIndex].Value,
                    (bool)Schedule_Grid[_thursdayColumnIndex, e.RowIndex].Value,
                    (bool)Schedule_Grid[_fridayColumnIndex, e.RowIndex].Value,
                    (bool)Schedule_Grid[_saturdayColumnIndex, e.RowIndex].Value,
                    (bool)Schedule_Grid[_sundayColumnIndex, e.RowIndex].Value);

                _schedules[sNdx].DaysInRange = days;
            }
            else if (e.ColumnIndex == _startTimeColumnIndex)
            {
                string value = (string)Schedule_Grid[_startTimeColumnIndex, e.RowIndex].Value ?? string.Empty;
                value = value.Replace(":", string.Empty);
                try
                {
                    // A value the StartTime setter throws on turns the cell red and is not logged;
                    // a value it accepts restores the normal colour.
                    _schedules[sNdx].StartTime = value;
                    Schedule_Grid[_startTimeColumnIndex, e.RowIndex].Style = normalStyle;
                }
                catch (Exception)
                {
                    Schedule_Grid[_startTimeColumnIndex, e.RowIndex].Style = errorStyle;
                }
            }
            else if (e.ColumnIndex == _finishTimeColumnIndex)
            {
                string value = (string)Schedule_Grid[_finishTimeColumnIndex, e.RowIndex].Value ?? string.Empty;
                value = value.Replace(":", string.Empty);
                try
                {
                    // Same handling as the start time, for the finish column.
                    _schedules[sNdx].FinishTime = value;
                    Schedule_Grid[_finishTimeColumnIndex, e.RowIndex].Style = normalStyle;
                }
                catch (Exception)
                {
                    Schedule_Grid[_finishTimeColumnIndex, e.RowIndex].Style = errorStyle;
                }
            }
            else if (e.ColumnIndex == _enabledColumnIndex)
            {
                _schedules[sNdx].Enabled = (bool)Schedule_Grid[e.ColumnIndex, e.RowIndex].Value;
            }
        }

        /// <summary>Load the routing profile's identifier settings.</summary>
        private bool LoadIdentifiersSettings()
        {
            bool ok = true;

            _logger.LogDebug("Loading route identifiers settings");

            try
            {
                // While _isLoading is set, the radio and routing-mode handlers skip their
                // refreshes as values are assigned below.
                _isLoading = true;

                switch (CurrentRoute.BatchIdentifierSource)
                {
                    case BatchIdentifierSources.UsePrefixAndIncrement: LocalBatchIDs_Radio.Checked = true; break;
                    case BatchIdentifierSources.UseServerGeneratedIDs: ServerBatchIDs_Radio.Checked = true; break;
                    // Any source other than the two named ones, including DoNotUse, selects the
                    // no-IDs radio.
                    default: NoBatchIDs_Radio.Checked = true; break;
                }
                
                BatchPrefix_TextBox.Text = CurrentRoute.BatchPrefix;
                IncrementingSuffix_TextBox.Text = CurrentRoute.IncrementingBatchSuffix;
                StartBatchDocIDAt_Box.Text = CurrentRoute.BatchHeaderStartBatchDocIDAt ?? string.Empty;
                LastBatchDocID_Box.Text = CurrentRoute.BatchHeaderLastBatchDocID ?? string.Empty;

                // An empty or null counter name is shown as "(none)", which
                // SaveIdentifiersSettings turns back into null.
                _serverBatchIDCombo.Value = string.IsNullOrEmpty(CurrentRoute.ServerBatchIdCounterName) ? "(none)" : CurrentRoute.ServerBatchIdCounterName;
                _serverDocIDCombo.Value = string.IsNullOrEmpty(CurrentRoute.ServerDocIdCounterName) ? "(none)" : CurrentRoute.ServerDocIdCounterName;
                _isLoading = false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                ok = false;
                // The flag is cleared here too, so a failed load does not leave the handlers
                // switched off.
                _isLoading = false;
            }

            // Runs once after loading, since the radio handler skipped it while _isLoading was
            // set.
            UpdateIdentifiersTab();

            _logger.LogDebug("Finished loading route identifiers settings");

            return ok;
        }

        /// <summary>Save all of the route's identifier settings to the routing profile.</summary>
        private bool SaveIdentifiersSettings()
        {
            bool ok = true;

            _logger.LogDebug("Saving route identifiers settings");

            try
            {
                if (LocalBatchIDs_Radio.Checked) CurrentRoute.BatchIdentifierSource = BatchIdentifierSources.UsePrefixAndIncrement;
                else if (ServerBatchIDs_Radio.Checked) CurrentRoute.BatchIdentifierSource = BatchIdentifierSources.UseServerGeneratedIDs;
                else CurrentRoute.BatchIdentifierSource = BatchIdentifierSources.DoNotUse;

                CurrentRoute.BatchPrefix = BatchPrefix_TextBox.Text;
                CurrentRoute.IncrementingBatchSuffix = IncrementingSuffix_TextBox.Text;
                // Empty text boxes are saved as empty strings; load turns nulls into empty text,
                // so a null does not come back as null.
                CurrentRoute.BatchHeaderStartBatchDocIDAt = StartBatchDocIDAt_Box.Text;
                CurrentRoute.BatchHeaderLastBatchDocID = LastBatchDocID_Box.Text;

                // A counter name is written only if the combo reports a change, so untouched names
                // on the route stay as they are. "(none)" in any case, or empty, becomes null.
                // HasChanged is reset so a second save does not write again.
                if (_serverBatchIDCombo.HasChanged)
                {
                    string idCounterName = _serverBatchIDCombo.Value;
                    CurrentRoute.ServerBatchIdCounterName = (string.Equals(idCounterName, "(none)", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(idCounterName)) ? null : idCounterName;
                    _serverBatchIDCombo.HasChanged = false;
                }

                if (_serverDocIDCombo.HasChanged)
                {
                    string idCounterName = _serverDocIDCombo.Value;
                    CurrentRoute.ServerDocIdCounterName = (string.Equals(idCounterName, "(none)", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(idCounterName)) ? null : idCounterName;
                    _serverDocIDCombo.HasChanged = false;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                ok = false;
            }

            _logger.LogDebug("Finished saving route identifiers settings");

            return ok;
        }

        /// <summary>
        /// Awaits the service's server fetch, then shows its message and gives both combos the same
        /// name list. Exceptions are only logged, the tab state is refreshed either way, and every
        /// path returns false.
        /// </summary>
        private async Task<bool> RefreshServerIDComboBoxes()
        {
            _logger.LogTrace("Refreshing server ID combos");

            try
            {
                ServerIDCounterMessage_Label.Text = string.Empty;

                await _appContext.IdCounterService.UpdateIDCountersFromServerAsync(false);

                ServerIDCounterMessage_Label.Text = _appContext.IdCounterService.IDCounterUpdateMessage;

                _serverBatchIDCombo.SetItems(_appContext.IdCounterService.IDCounterNames);
                _serverDocIDCombo.SetItems(_appContext.IdCounterService.IDCounterNames);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            UpdateIdentifiersTab();

            return false;
        }

        private void BatchID_Radio_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                UpdateIdentifiersTab();
            }
        }

        /// <summary>
        /// The prefix and suffix controls are enabled only for local IDs, and the counter controls
        /// only for server IDs; the no-IDs radio disables both groups. The batch doc ID boxes are
        /// not touched here.
        /// </summary>
        private void UpdateIdentifiersTab()
        {
            Prefix_Label.Enabled = LocalBatchIDs_Radio.Checked;
            BatchPrefix_TextBox.Enabled = LocalBatchIDs_Radio.Checked;
            IncrementingSuffix_Label.Enabled = LocalBatchIDs_Radio.Checked;
            IncrementingSuffix_TextBox.Enabled = LocalBatchIDs_Radio.Checked;

            ServerBatchIDCounter_Label.Enabled = ServerBatchIDs_Radio.Checked;
            ServerBatchIDCounter_Combo.Enabled = ServerBatchIDs_Radio.Checked;
            ServerDocIDCounter_Label.Enabled = ServerBatchIDs_Radio.Checked;
            ServerDocIDCounter_Combo.Enabled = ServerBatchIDs_Radio.Checked;
            ServerIDCounterMessage_Label.Enabled = ServerBatchIDs_Radio.Checked;
        }

        /// <summary>
        /// The percentage can be edited only while discarding questionable pages is ticked.
        /// </summary>
        private void DiscardQuestionablePages_CheckBox_CheckedChanged(object sender, EventArgs e) =>
            QuestionablePagePercentage_UpDown.Enabled = DiscardQuestionablePages_CheckBox.Checked;

        /// <summary>
        /// Ignored during loading so the tabs are not rebuilt halfway through.
        /// </summary>
        private void RoutingMode_ComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                EnableModeTabControls();
                EnableLoggingTabControls();
                ShowTabPages();
            }
        }

        /// <summary>
        /// The error is logged and not rethrown. Only a bad target-rule cell is cleared; other
        /// columns keep their value.
        /// </summary>
        private void PdfRoutingActions_DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            _logger.LogWarning($@"{nameof(PdfRoutingActions_DataGridView)} has data error at column={e.ColumnIndex} row={e.RowIndex}: Error={e.Exception.Message}");
            if (e.ColumnIndex == PdfTargetRule_Column.Index)
            {
                PdfRoutingActions_DataGridView[e.ColumnIndex, e.RowIndex].Value = null;
            }
            e.ThrowException = false;
        }

        /// <summary>
        /// Server counters are fetched only if the Identifiers tab is the one showing first.
        /// Routing starts only after that await finishes, and the refresh catches its own
        /// exceptions.
        /// </summary>
        private async void Route_Form_Shown(object sender, EventArgs e)
        {
            _lastSelectedTab = GetSelectedTab();

            if (_lastSelectedTab == RouteFormTab.Identifiers)
            {
                await RefreshServerIDComboBoxes();
            }

            if (_startRouting)
            {
                RunRouting_Button_Click(sender, e);
            }
        }

        /// <summary>
        /// Builds an integration context from the app context, a placeholder replacer made for
        /// CurrentRoute, this window wrapped as the owner, and a progress factory of
        /// NullItemProgressFactory; the final argument is false.
        /// </summary>
        IntegrationContext IRouteEditorPresenter.CreateIntegrationContext()
        {
            var router = new RoutePlaceholderReplacerFactory(_appContext, CurrentRoute, _logger).Create();
            var wrappedWindow = new WrappedWindowReference(this);
            var itemProgressFactory = new NullItemProgressFactory(_logger);
            return new IntegrationContext(
                _appContext, 
                wrappedWindow, 
                itemProgressFactory,
                router,
                false);
        }

        private void MoveLargeFilesTarget_ComboBox_SelectedIndexChanged(object sender, EventArgs e) =>
            RefreshLargeDocumentHandlingEnabledState();

        /// <summary>
        /// The designer components are disposed only on an explicit dispose, then the base class
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
