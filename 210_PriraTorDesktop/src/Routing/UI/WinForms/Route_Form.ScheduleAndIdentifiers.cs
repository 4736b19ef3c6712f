/*
 * Loads, edits and saves a route's schedule and batch-identifier settings on the route editor
 * form, and handles several other form events. The Load methods copy values from CurrentRoute into
 * controls and into the fields _scheduleMode, _schedules and the two server counter combo
 * wrappers. The Save methods copy them back. Each Load or Save logs and returns false on an
 * exception instead of throwing. Each schedule grid row stores its position in _schedules in the
 * _scheduleColumnIndex cell, so row removal must keep those stored indices in step. While the
 * identifiers load runs, _isLoading makes the change handlers ignore the radio changes it makes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Integrations;
using PriraTor.Core.Routing;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Primitives.Extensions;
using PriraTor.Routing;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Routing.UI.WinForms
{
    internal partial class Route_Form : FenveTia, IRouteEditorPresenter, IRouteFolderValidator
    {
        private bool LoadScheduleSettings()
        {
            var success = true;

            _logger.LogDebug("Loading route schedule settings");

            try
            {
                // Checking Anytime first means a radio is still selected if the route's mode
                // matches no case below or a later line throws.
                ScheduleAnytime_Radio.Checked = true;
                _scheduleMode = CurrentRoute.RouteScheduleMode;
                // A null schedule list becomes an empty list, and the list goes through
                // ReplaceNullsWithEmpty before RouteSchedules parses it for the current mode.
                _schedules = new RouteSchedules(_scheduleMode, (CurrentRoute.RouteSchedules ?? new List<string>()).ReplaceNullsWithEmpty());

                switch (_scheduleMode)
                {
                    case RouteScheduleTimeModes.Anytime:
                        ScheduleAnytime_Radio.Checked = true;
                        break;
                    case RouteScheduleTimeModes.Include:
                        ScheduleInclude_Radio.Checked = true;
                        break;
                    case RouteScheduleTimeModes.Exclude:
                        ScheduleExclude_Radio.Checked = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                success = false;
            }

            // This runs after the try/catch, so the tab's controls get their enabled state even
            // when loading failed.
            EnableScheduleTabControls();

            _logger.LogDebug("Finished loading route schedule settings");
            return success;
        }

        private bool SaveScheduleSettings()
        {
            var success = true;

            _logger.LogDebug("Saving route schedule settings");

            try
            {
                CurrentRoute.RouteScheduleMode = _scheduleMode;
                // ToList stores a new List built from the schedules' setting strings, which a
                // later LoadScheduleSettings reads back.
                CurrentRoute.RouteSchedules = _schedules.GetRouteSchedulesSetting().ToList();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                success = false;
            }

            _logger.LogDebug("Finished saving route schedule settings");

            return success;
        }

        private void ScheduleRadio_CheckedChanged(object sender, EventArgs e)
        {
            var radio = sender as RadioButton;

            // WinForms raises CheckedChanged on the radio being unchecked as well as the one being
            // checked. Testing Checked makes only the newly selected radio set the mode, so the
            // grid is redrawn once per switch.
            if (radio != null && radio.Checked)
            {
                if (radio == ScheduleInclude_Radio)
                {
                    _scheduleMode = RouteScheduleTimeModes.Include;
                    Schedule_Grid.Enabled = true;
                }
                else if (radio == ScheduleExclude_Radio)
                {
                    _scheduleMode = RouteScheduleTimeModes.Exclude;
                    Schedule_Grid.Enabled = true;
                }
                else
                {
                    // Anytime, or any radio not matched above, turns off the grid because no time
                    // ranges apply.
                    _scheduleMode = RouteScheduleTimeModes.Anytime;
                    Schedule_Grid.Enabled = false;
                }

                DisplayScheduleGrid(_scheduleMode);
            }
        }

        private void AddSchedule_Button_Click(object sender, EventArgs e)
        {
            // The default times are minutes since midnight: 8*60+30 = 510 is 08:30 and 17*60+30 =
            // 1050 is 17:30. They match the "0830" and "1730" text in the row added next, and
            // ScheduleDays.None matches its seven unchecked day cells.
            _schedules.Add(new RouteSchedule(true, _scheduleMode, 7, ScheduleDays.None, 8 * 60 + 30, 17 * 60 + 30));

            // The last cell holds the new schedule's index in _schedules. For example, after a
            // third schedule is added, Count is 3, so the row stores 2.
            Schedule_Grid.Rows.Add(false, false, false, false, false, false, false, "0830", "1730", true, (_schedules.Count - 1));

            EnableScheduleTabControls();
        }

        private void RemoveSchedule_Button_Click(object sender, EventArgs e)
        {
            // This guard makes Remove do nothing on an empty grid.
            if (Schedule_Grid.Rows.Count > 0)
            {
                int gridIndex = Schedule_Grid.CurrentRow.Index;
                // The schedule index is read from the row's cell rather than taken from the row
                // position, because the grid row and the _schedules entry are tracked separately.
                int schedIndex = (int)Schedule_Grid[_scheduleColumnIndex, gridIndex].Value;

                _logger.LogDebug($"Removing grid row {gridIndex} and schedule {schedIndex}");

                Schedule_Grid.Rows.RemoveAt(gridIndex);
                _schedules.RemoveAt(schedIndex);

                // Removing entry schedIndex shifts every later schedule down by one, so each
                // following row's stored index is decremented to match. For example, rows storing
                // 0, 1 and 2: removing the middle row leaves 0 and 2, and this loop turns the 2
                // into 1. gridIndex now points at the row that followed the removed one.
                while (gridIndex < Schedule_Grid.Rows.Count)
                {
                    Schedule_Grid[_scheduleColumnIndex, gridIndex].Value = (int)Schedule_Grid[_scheduleColumnIndex, gridIndex].Value - 1;
                    gridIndex++;
                }

                EnableScheduleTabControls();
            }
        }

        private void Schedule_Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            bool cancel = false;

            // Clearing the row error first lets a corrected value drop a message left by an
            // earlier failed validation.
            Schedule_Grid.Rows[e.RowIndex].ErrorText = string.Empty;

            if (e.ColumnIndex == _startTimeColumnIndex || e.ColumnIndex == _finishTimeColumnIndex)
            {
                // Removing colons lets "08:30" validate as "0830", and a null formatted value
                // becomes empty so it fails the blank check. uint.TryParse rejects signs and
                // non-digits but not out-of-range times such as "2599". Such values reach the
                // StartTime or FinishTime setters in CellEndEdit.
                var content = ((string)e.FormattedValue)?.Replace(":", string.Empty) ?? string.Empty;

                if (string.IsNullOrEmpty(content))
                {
                    Schedule_Grid.Rows[e.RowIndex].ErrorText = "Time values cannot be blank";
                    cancel = true;
                }
                else
                {
                    uint parsedInt;
                    if (!uint.TryParse(content, out parsedInt))
                    {
                        Schedule_Grid.Rows[e.RowIndex].ErrorText = "Time values must be numeric";
                        cancel = true;
                    }
                }
            }

            // Cancelling keeps the user in the cell until the text is non-blank and numeric.
            e.Cancel = cancel;
        }

        private void Schedule_Grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            var scheduleIndex = (int)Schedule_Grid[_scheduleColumnIndex, e.RowIndex].Value;
            var errorStyle = new DataGridViewCellStyle();
            errorStyle.ForeColor = Color.Red;
            var correctStyle = new DataGridViewCellStyle();
            correctStyle.ForeColor = SystemColors.WindowText;

            // A change to any day checkbox rebuilds the whole day set from all seven cells of the
            // row. The bool casts rely on every day cell holding a bool, as rows added by
            // AddSchedule_Button_Click do.
            if (e.ColumnIndex.IsBetween(_mondayColumnIndex, _sundayColumnIndex))
            {
                var newDaysInRange = RouteSchedule.ScheduleDaysFromFlags((bool)Schedule_Grid[_mondayColumnIndex, e.RowIndex].Value,
                                                                     (bool)Schedule_Grid[_tuesdayColumnIndex, e.RowIndex].Value,
                                                                     (bool)Schedule_Grid[_wednesdayColumnIndex, e.RowIndex].Value,
                                                                     (bool)Schedule_Grid[_thursdayColumnIndex, e.RowIndex].Value,
                                                                     (bool)Schedule_Grid[_fridayColumnIndex, e.RowIndex].Value,
                                                                     (bool)Schedule_Grid[_saturdayColumnIndex, e.RowIndex].Value,
                                                                     (bool)Schedule_Grid[_sundayColumnIndex, e.RowIndex].Value);
                _schedules[scheduleIndex].DaysInRange = newDaysInRange;
            }
            else if (e.ColumnIndex == _startTimeColumnIndex)
            {
                var startTime = (string)Schedule_Grid[_startTimeColumnIndex, e.RowIndex].Value ?? string.Empty;
                startTime = startTime.Replace(":", string.Empty);

                // If the StartTime setter throws for a value it will not accept, the exception
                // stays here and the cell text turns red. A later accepted value restores the
                // window text colour.
                try
                {
                    _schedules[scheduleIndex].StartTime = startTime;
                    Schedule_Grid[_startTimeColumnIndex, e.RowIndex].Style = correctStyle;
                }
                catch (Exception)
                {
                    Schedule_Grid[_startTimeColumnIndex, e.RowIndex].Style = errorStyle;
                }
            }
            else if (e.ColumnIndex == _finishTimeColumnIndex)
            {
                var finishTime = (string)Schedule_Grid[_finishTimeColumnIndex, e.RowIndex].Value ?? string.Empty;
                finishTime = finishTime.Replace(":", string.Empty);

                // This has the same handling as the start time: a rejected finish time colours the
                // cell red instead of propagating.
                try
                {
                    _schedules[scheduleIndex].FinishTime = finishTime;
                    Schedule_Grid[_finishTimeColumnIndex, e.RowIndex].Style = correctStyle;
                }
                catch (Exception)
                {
                    Schedule_Grid[_finishTimeColumnIndex, e.RowIndex].Style = errorStyle;
                }
            }
            else if (e.ColumnIndex == _enabledColumnIndex)
            {
                _schedules[scheduleIndex].Enabled = (bool)Schedule_Grid[e.ColumnIndex, e.RowIndex].Value;
            }
        }

        private bool LoadIdentifiersSettings()
        {
            bool success = true;

            _logger.LogDebug("Loading route identifiers settings");

            try
            {
                // Setting radio buttons below raises their CheckedChanged events. The flag makes
                // BatchID_Radio_CheckedChanged skip them, and UpdateIdentifiersTab runs once after
                // the try/catch instead.
                _isLoading = true;

                switch (CurrentRoute.BatchIdentifierSource)
                {
                    case BatchIdentifierSources.LocalResource:
                        LocalBatchIDs_Radio.Checked = true;
                        break;
                    case BatchIdentifierSources.CounterService:
                        ServerBatchIDs_Radio.Checked = true;
                        break;
                    // None and any unrecognised source both select the no-IDs radio, which
                    // SaveIdentifiersSettings then writes back as None.
                    case BatchIdentifierSources.None:
                    default:
                        NoBatchIDs_Radio.Checked = true;
                        break;
                }

                BatchPrefix_TextBox.Text = CurrentRoute.BatchPrefix;
                IncrementingSuffix_TextBox.Text = CurrentRoute.IncrementingBatchSuffix;
                StartBatchDocIDAt_Box.Text = CurrentRoute.BatchHeaderStartBatchDocIDAt ?? string.Empty;
                LastBatchDocID_Box.Text = CurrentRoute.BatchHeaderLastBatchDocID ?? string.Empty;

                // An empty counter name is shown as "(none)". SaveIdentifiersSettings maps
                // "(none)" back to an empty string.
                _serverBatchIDCombo.Value = string.IsNullOrEmpty(CurrentRoute.ServerBatchIdCounterName)
                    ? "(none)"
                    : CurrentRoute.ServerBatchIdCounterName;

                _serverDocIDCombo.Value = string.IsNullOrEmpty(CurrentRoute.ServerDocIdCounterName)
                    ? "(none)"
                    : CurrentRoute.ServerDocIdCounterName;

                _isLoading = false;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                success = false;
                // The flag is cleared here as well, so a failed load does not leave the change
                // handlers suppressed.
                _isLoading = false;
            }

            UpdateIdentifiersTab();

            _logger.LogDebug("Finished loading route identifiers settings");
            return success;
        }

        private bool SaveIdentifiersSettings()
        {
            bool success = true;

            _logger.LogDebug("Saving route identifiers settings");

            try
            {
                if (LocalBatchIDs_Radio.Checked)
                {
                    CurrentRoute.BatchIdentifierSource = BatchIdentifierSources.LocalResource;
                }
                else if (ServerBatchIDs_Radio.Checked)
                {
                    CurrentRoute.BatchIdentifierSource = BatchIdentifierSources.CounterService;
                }
                else
                {
                    CurrentRoute.BatchIdentifierSource = BatchIdentifierSources.None;
                }

                CurrentRoute.BatchPrefix = BatchPrefix_TextBox.Text;
                CurrentRoute.IncrementingBatchSuffix = IncrementingSuffix_TextBox.Text;
                CurrentRoute.BatchHeaderStartBatchDocIDAt = StartBatchDocIDAt_Box.Text;
                CurrentRoute.BatchHeaderLastBatchDocID = LastBatchDocID_Box.Text;

                // Only a combo the user changed is written back. An untouched combo leaves the
                // route's stored counter name as it was. Resetting HasChanged stops the next save
                // from rewriting the same value.
                if (_serverBatchIDCombo.HasChanged)
                {
                    var serverBatchId = _serverBatchIDCombo.Value;
                    // "(none)" in any letter case, or an empty value, is stored as an empty name.
                    CurrentRoute.ServerBatchIdCounterName = string.Equals(serverBatchId, "(none)", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(serverBatchId) ? string.Empty : serverBatchId;

                    _serverBatchIDCombo.HasChanged = false;
                }

                if (_serverDocIDCombo.HasChanged)
                {
                    var serverDocId = _serverDocIDCombo.Value;
                    CurrentRoute.ServerDocIdCounterName = string.Equals(serverDocId, "(none)", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(serverDocId) ? string.Empty : serverDocId;

                    _serverDocIDCombo.HasChanged = false;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                success = false;
            }

            _logger.LogDebug("Finished saving route identifiers settings");
            return success;
        }

        private async Task<bool> RefreshServerIDComboBoxes()
        {
            _logger.LogTrace("Refreshing server ID combos");

            try
            {
                // The message is cleared before the await, so an earlier result is not shown while
                // the server update runs.
                ServerIDCounterMessage_Label.Text = string.Empty;
                await _appContext.IdCounterService.UpdateIDCountersFromServerAsync(false);
                ServerIDCounterMessage_Label.Text = _appContext.IdCounterService.IDCounterUpdateMessage;

                // Both combos get the same list of counter names from the counter service.
                _serverBatchIDCombo.SetItems(_appContext.IdCounterService.IDCounterNames);
                _serverDocIDCombo.SetItems(_appContext.IdCounterService.IDCounterNames);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            // This runs after the try/catch, so the controls' enabled state is refreshed even if
            // the server update threw.
            UpdateIdentifiersTab();

            return false;
        }

        private void BatchID_Radio_CheckedChanged(object sender, EventArgs e)
        {
            if (_isLoading)
                return;

            UpdateIdentifiersTab();
        }

        private void UpdateIdentifiersTab()
        {
            // Local IDs enable the prefix and suffix controls, and server IDs enable the counter
            // combos and message label. With no IDs, both groups are disabled. The start and last
            // doc ID boxes are not affected.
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

        private void DiscardQuestionablePages_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The percentage is editable only while discarding questionable pages is checked.
            QuestionablePagePercentage_UpDown.Enabled = DiscardQuestionablePages_CheckBox.Checked;
        }

        private void RoutingMode_ComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The guard keeps a change made during loading from rebuilding the mode and logging
            // controls and the visible tab pages.
            if (_isLoading)
                return;

            EnableModeTabControls();
            EnableLoggingTabControls();
            ShowTabPages();
        }

        private void PdfRoutingActions_DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            _logger.LogWarning($"{nameof(PdfRoutingActions_DataGridView)} has data error at column={e.ColumnIndex} row={e.RowIndex}: Error={e.Exception?.Message}");

            // When a target rule cell holds a value the column cannot display, the value is
            // cleared to null. Setting ThrowException to false keeps the grid from rethrowing the
            // error.
            if (e.ColumnIndex == PdfTargetRule_Column.Index)
            {
                PdfRoutingActions_DataGridView[e.ColumnIndex, e.RowIndex].Value = null;
            }

            e.ThrowException = false;
        }

        private async void Route_Form_Shown(object sender, EventArgs e)
        {
            // The initial tab is recorded. If the form opens on the Identifiers tab, its counter
            // lists are fetched from the server before anything else happens.
            _lastSelectedTab = GetSelectedTab();

            if (_lastSelectedTab == RouteFormTab.Identifiers)
            {
                await RefreshServerIDComboBoxes();
            }

            // Routing starts only after any counter refresh above has finished, because the
            // refresh is awaited first.
            if (_startRouting)
            {
                RunRouting_Button_Click(sender, e);
            }
        }

        /// <summary>
        /// Builds the context the route editor uses for integrations. This form is the owning
        /// window, the progress factory is a null one tied to the logger, and placeholder
        /// replacement uses CurrentRoute's settings.
        /// </summary>
        IntegrationContext IRouteEditorPresenter.CreateIntegrationContext()
        {
            return new IntegrationContext(
                _appContext,
                new WrappedWindowReference(this),
                new NullItemProgressFactory(_logger),
                new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(CurrentRoute),
                false);
        }

        private void MoveLargeFilesTarget_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshLargeDocumentHandlingEnabledState();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
