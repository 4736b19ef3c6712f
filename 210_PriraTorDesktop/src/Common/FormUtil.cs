// Written for the build (not shipped): the Windows Forms helpers the client's forms call as FormUtil.X (and, for the
// control helpers, as extension methods); only the members they use, worked out from their callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Settings;

namespace PriraTor.Desktop.Common
{
    internal static class FormUtil
    {
        /// <summary>The config file section the forms' positions are saved in (as the WPF windows' are).</summary>
        private const string POSITION_SECTION = "Settings";

        #region Key press filters

        /// <summary>
        /// Lets through only digits and editing keys; a minus sign too unless <paramref name="positive_only"/>.
        /// </summary>
        public static void AllowDigitsOnly(this object sender, KeyPressEventArgs e, bool positive_only = true)
        {
            if (char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar))
            {
                return;
            }
            if (!positive_only && e.KeyChar == '-' && !TextOf(sender).Contains('-'))
            {
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Lets through digits, editing keys and one decimal separator (of the current culture); a minus sign too
        /// unless <paramref name="positive_only"/>.
        /// </summary>
        public static void AllowDecimalsOnly(object sender, KeyPressEventArgs e, string current_text, bool positive_only)
        {
            var separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            current_text ??= string.Empty;
            if (char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar))
            {
                return;
            }
            if (separator.Contains(e.KeyChar) && !current_text.Contains(separator))
            {
                return;
            }
            if (!positive_only && e.KeyChar == '-' && !current_text.Contains('-'))
            {
                return;
            }
            e.Handled = true;
        }

        /// <summary>Lets through digits, editing keys and the '-' of a range such as "1-5".</summary>
        public static void AllowIntegerRangeOnly(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar) || e.KeyChar == '-')
            {
                return;
            }
            e.Handled = true;
        }

        /// <summary>Turns each typed letter into upper case.</summary>
        public static void ConvertToUpperCase(object sender, KeyPressEventArgs e)
        {
            if (char.IsLetter(e.KeyChar))
            {
                e.KeyChar = char.ToUpper(e.KeyChar, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>Drops typed quote characters when <paramref name="ignore"/> is set.</summary>
        public static void IgnoreQuotes(KeyPressEventArgs e, bool ignore)
        {
            if (ignore && (e.KeyChar == '"' || e.KeyChar == '\''))
            {
                e.Handled = true;
            }
        }

        /// <summary>Drops typed semicolons when <paramref name="ignore"/> is set.</summary>
        public static void IgnoreSemiColons(KeyPressEventArgs e, bool ignore)
        {
            if (ignore && e.KeyChar == ';')
            {
                e.Handled = true;
            }
        }

        private static string TextOf(object sender) => (sender as Control)?.Text ?? string.Empty;

        #endregion

        #region Text checks

        /// <summary>True for "a,b" where both are whole numbers (longs).</summary>
        public static bool IsCommaSeparatedLongPair(string text)
        {
            var parts = (text ?? string.Empty).Split(',');
            return parts.Length == 2 && parts.All(p => long.TryParse(p.Trim(), out _));
        }

        /// <summary>True for a whole number or a range of two, "from-to", with from not above to.</summary>
        public static bool IsIntegerRange(string text)
        {
            var parts = (text ?? string.Empty).Split('-');
            if (parts.Length == 1)
            {
                return int.TryParse(parts[0].Trim(), out _);
            }
            return parts.Length == 2
                && int.TryParse(parts[0].Trim(), out var from)
                && int.TryParse(parts[1].Trim(), out var to)
                && from <= to;
        }

        /// <summary>True for the controls a user types or picks values in.</summary>
        public static bool IsUserEditableControl(this Control control)
        {
            return control is TextBoxBase or ComboBox or ListControl or CheckBox or RadioButton or NumericUpDown
                or DateTimePicker or DataGridView or TrackBar;
        }

        /// <summary>The combo box's items as the texts it shows, in order.</summary>
        public static IEnumerable<string> ItemStringValues(this ComboBox combo_box)
            => combo_box.Items.Cast<object>().Select(item => combo_box.GetItemText(item)).ToList();

        #endregion

        #region Text boxes and combo boxes

        /// <summary>Puts <paramref name="default_text"/> into an empty (or blank) text box.</summary>
        public static void SetTextBoxIfBlank(this TextBox text_box, string default_text)
        {
            if (string.IsNullOrWhiteSpace(text_box.Text))
            {
                text_box.Text = default_text;
            }
        }

        /// <summary>
        /// Fills the combo box's list from <paramref name="values"/>; <paramref name="addBlankLine"/> (or
        /// <paramref name="canBeBlank"/>) puts an empty entry first, and <paramref name="setIndex"/> selects the first entry.
        /// </summary>
        public static void FillComboBox(this ComboBox target_combobox, IEnumerable<string> values, bool clear_existing = true, bool allow_blank_values = false,
            bool setIndex = false, bool addBlankLine = false, bool canBeBlank = false)
        {
            target_combobox.BeginUpdate();
            try
            {
                if (clear_existing)
                {
                    target_combobox.Items.Clear();
                }
                if (addBlankLine || canBeBlank)
                {
                    target_combobox.Items.Add(string.Empty);
                }
                foreach (var value in values ?? Enumerable.Empty<string>())
                {
                    if (allow_blank_values || !string.IsNullOrWhiteSpace(value))
                    {
                        target_combobox.Items.Add(value ?? string.Empty);
                    }
                }
            }
            finally
            {
                target_combobox.EndUpdate();
            }
            if (setIndex && target_combobox.Items.Count > 0)
            {
                target_combobox.SelectedIndex = 0;
            }
        }

        /// <summary>Fills a grid combo box cell's list and selects <paramref name="selected_value"/> where listed.</summary>
        public static void FillCellComboBox(this DataGridViewComboBoxCell cell, IEnumerable<string> values, string selected_value, ILogger logger)
        {
            try
            {
                cell.Items.Clear();
                foreach (var value in values ?? Enumerable.Empty<string>())
                {
                    cell.Items.Add(value);
                }
                cell.Value = cell.Items.Cast<object>().FirstOrDefault(i => string.Equals(i?.ToString(), selected_value, StringComparison.CurrentCultureIgnoreCase))
                    ?? (cell.Items.Count > 0 ? cell.Items[0] : null);
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Selects the item whose text is <paramref name="text_value"/> (ignoring case); where there is none, the item at
        /// <paramref name="default_index"/> (-1 selects nothing). False when the text was not found.
        /// </summary>
        public static bool SafeComboBoxTextSelect(this ComboBox target_combobox, string text_value, int default_index = -1)
        {
            var index = IndexOf(target_combobox, text_value, StringComparison.CurrentCultureIgnoreCase);
            if (index >= 0)
            {
                target_combobox.SelectedIndex = index;
                return true;
            }
            target_combobox.SelectedIndex = default_index < target_combobox.Items.Count ? default_index : -1;
            return false;
        }

        /// <summary>As <see cref="SafeComboBoxTextSelect(ComboBox, string, int)"/>, logging a failure to select.</summary>
        public static bool SafeComboBoxTextSelect(this ComboBox target_combobox, string text_value, ILogger logger)
        {
            try
            {
                return SafeComboBoxTextSelect(target_combobox, text_value, -1);
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>Selects <paramref name="text_value"/>, else <paramref name="default_text"/>, logging a failure to select.</summary>
        public static bool SafeComboBoxTextSelect(this ComboBox target_combobox, string text_value, ILogger logger, string default_text)
        {
            try
            {
                return SafeComboBoxTextSelect_Deprecated(target_combobox, text_value, default_text, -1, StringComparison.CurrentCultureIgnoreCase);
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Selects <paramref name="text_value"/>, else <paramref name="default_text"/>, else the item at
        /// <paramref name="default_index"/>, comparing texts by <paramref name="comparison"/>.
        /// </summary>
        public static bool SafeComboBoxTextSelect_Deprecated(this ComboBox target_combobox, string text_value, string default_text, int default_index = 0, StringComparison comparison = StringComparison.CurrentCultureIgnoreCase)
        {
            var index = IndexOf(target_combobox, text_value, comparison);
            if (index >= 0)
            {
                target_combobox.SelectedIndex = index;
                return true;
            }
            index = IndexOf(target_combobox, default_text, comparison);
            target_combobox.SelectedIndex = index >= 0 ? index : default_index < target_combobox.Items.Count ? default_index : -1;
            return false;
        }

        private static int IndexOf(ComboBox target_combobox, string text_value, StringComparison comparison)
        {
            for (int i = 0; i < target_combobox.Items.Count; i++)
            {
                if (string.Equals(target_combobox.GetItemText(target_combobox.Items[i]), text_value ?? string.Empty, comparison))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Widens the drop-down list so that its longest item shows whole.</summary>
        public static void AdjustDropDownWidthToFitContent(ComboBox target_combobox)
        {
            int width = target_combobox.Width;
            foreach (var item in target_combobox.Items)
            {
                var item_width = TextRenderer.MeasureText(target_combobox.GetItemText(item), target_combobox.Font).Width
                    + SystemInformation.VerticalScrollBarWidth;
                width = Math.Max(width, item_width);
            }
            target_combobox.DropDownWidth = width;
        }

        /// <summary>Shares the grid's width among its visible columns but <paramref name="ignore_column"/>.</summary>
        public static void FillDataGridViewColumnWidths(DataGridView grid, int ignore_column, ILogger logger)
        {
            try
            {
                var columns = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && c.Index != ignore_column).ToList();
                if (columns.Count == 0)
                {
                    return;
                }
                int fixed_width = ignore_column >= 0 && ignore_column < grid.Columns.Count && grid.Columns[ignore_column].Visible
                    ? grid.Columns[ignore_column].Width
                    : 0;
                int width = Math.Max(0, grid.ClientSize.Width - grid.RowHeadersWidth * (grid.RowHeadersVisible ? 1 : 0) - fixed_width);
                foreach (var column in columns)
                {
                    column.Width = Math.Max(column.MinimumWidth, width / columns.Count);
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        #endregion

        #region Cursors

        public static void SetWaitCursor(this Control parent) => parent.Cursor = Cursors.WaitCursor;

        public static void SetDefaultCursor(this Control parent) => parent.Cursor = Cursors.Default;

        /// <summary>A cursor drawn from <paramref name="bitmap"/> with its hot spot at (x, y).</summary>
        public static Cursor CreateCursor(Bitmap bitmap, int x_hot_spot, int y_hot_spot)
        {
            var icon_info = new IconInfo();
            GetIconInfo(bitmap.GetHicon(), ref icon_info);
            icon_info.xHotspot = x_hot_spot;
            icon_info.yHotspot = y_hot_spot;
            icon_info.fIcon = false;
            return new Cursor(CreateIconIndirect(ref icon_info));
        }

        #endregion

        #region Forms and windows

        /// <summary>Gives a form the client's common look: the main window's icon.</summary>
        public static void SetupPriraTorForm(this Form form, ResourceLoader? resource_loader = null)
        {
            if (Application.OpenForms.Count > 0 && Application.OpenForms[0] != form)
            {
                form.Icon = Application.OpenForms[0]!.Icon;
            }
        }

        /// <summary>Shows the form modally over <paramref name="owner"/>, logging (and cancelling on) a failure.</summary>
        public static DialogResult ShowDialog(Form form, IWin32Window? owner, ILogger logger)
        {
            try
            {
                return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return DialogResult.Cancel;
            }
        }

        public static void PositionFormFromSettings(IConfigFile? config_file, Form form, IWin32Window? owner, ILogger logger,
            FormStartPositions start_position = FormStartPositions.CenterParent, Size? default_size = null)
        {
            PositionFormFromSettings(config_file, form, owner?.Handle ?? IntPtr.Zero, logger, start_position, default_size);
        }

        /// <summary>
        /// Places the form where it was last saved (settings "FormName_Left", "_Top", "_Width", "_Height", "_State"),
        /// kept on a screen; a form never saved starts at <paramref name="start_position"/>.
        /// </summary>
        public static void PositionFormFromSettings(IConfigFile? config_file, Form form, IntPtr owner_handle, ILogger logger,
            FormStartPositions start_position = FormStartPositions.CenterParent, Size? default_size = null)
        {
            try
            {
                if (default_size.HasValue)
                {
                    form.Size = default_size.Value;
                }
                form.StartPosition = start_position switch
                {
                    FormStartPositions.CenterScreen => FormStartPosition.CenterScreen,
                    FormStartPositions.Manual => FormStartPosition.Manual,
                    _ => owner_handle == IntPtr.Zero ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent,
                };
                if (config_file == null || !config_file.SettingExists(POSITION_SECTION, form.Name + "_Left"))
                {
                    return;
                }
                var bounds = new Rectangle(
                    config_file.GetSetting(POSITION_SECTION, form.Name + "_Left", form.Left),
                    config_file.GetSetting(POSITION_SECTION, form.Name + "_Top", form.Top),
                    config_file.GetSetting(POSITION_SECTION, form.Name + "_Width", form.Width),
                    config_file.GetSetting(POSITION_SECTION, form.Name + "_Height", form.Height));
                if (form.FormBorderStyle is not (FormBorderStyle.Sizable or FormBorderStyle.SizableToolWindow))
                {
                    bounds.Size = form.Size;
                }
                if (bounds.Width <= 0 || bounds.Height <= 0 || !Screen.AllScreens.Any(s => s.WorkingArea.IntersectsWith(bounds)))
                {
                    return;
                }
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = bounds;
                if (config_file.GetSetting(POSITION_SECTION, form.Name + "_State", 0) == 2)
                {
                    form.WindowState = FormWindowState.Maximized;
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        /// <summary>Saves the form's place and size (not when minimised) for <see cref="PositionFormFromSettings(IConfigFile, Form, IntPtr, ILogger, FormStartPositions, Size?)"/>.</summary>
        public static void SaveFormSettings(Form form, IConfigFile? config_file, ILogger logger, string? form_name = null)
        {
            try
            {
                if (config_file == null || form.WindowState == FormWindowState.Minimized)
                {
                    return;
                }
                var name = string.IsNullOrEmpty(form_name) ? form.Name : form_name;
                var bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
                config_file.SaveSetting(POSITION_SECTION, name + "_State", form.WindowState == FormWindowState.Maximized ? 2 : 0);
                config_file.SaveSetting(POSITION_SECTION, name + "_Left", bounds.Left);
                config_file.SaveSetting(POSITION_SECTION, name + "_Top", bounds.Top);
                config_file.SaveSetting(POSITION_SECTION, name + "_Width", bounds.Width);
                config_file.SaveSetting(POSITION_SECTION, name + "_Height", bounds.Height);
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        /// <summary>True when the owner window lies above the form in the Z order.</summary>
        public static bool FormIsBehindParent(IntPtr form_handle, IntPtr owner_handle)
        {
            if (owner_handle == IntPtr.Zero)
            {
                return false;
            }
            for (var window = GetWindow(form_handle, GW_HWNDPREV); window != IntPtr.Zero; window = GetWindow(window, GW_HWNDPREV))
            {
                if (window == owner_handle)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The title of the first visible top window whose title matches <paramref name="window_title_pattern"/> (a regular expression); empty when none does.</summary>
        public static string GetWindowTitle(string window_title_pattern, ILogger logger)
        {
            try
            {
                var regex = new Regex(window_title_pattern, RegexOptions.IgnoreCase);
                return WindowTitles().FirstOrDefault(regex.IsMatch) ?? string.Empty;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return string.Empty;
            }
        }

        /// <summary>Waits until no top window has the title <paramref name="window_title"/>.</summary>
        public static void WaitForWindowToClose(string window_title, ILogger logger)
        {
            try
            {
                // Gives the window time to open before waiting for it to go.
                Thread.Sleep(500);
                while (FindWindow(null, window_title) != IntPtr.Zero)
                {
                    Application.DoEvents();
                    Thread.Sleep(250);
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        /// <summary>The index in the client's window-state lists ("Hide", "Show") of a saved window state.</summary>
        public static int WindowStateValueToIndex(int window_state)
        {
            return window_state == (int)PriraTor.Core.Common.WindowStates.SW_SHOWNORMAL ? 1 : 0;
        }

        private static List<string> WindowTitles()
        {
            var titles = new List<string>();
            EnumWindows((window, _) =>
            {
                if (IsWindowVisible(window))
                {
                    var text = new StringBuilder(512);
                    if (GetWindowText(window, text, text.Capacity) > 0)
                    {
                        titles.Add(text.ToString());
                    }
                }
                return true;
            }, IntPtr.Zero);
            return titles;
        }

        #endregion

        #region Native

        private const uint GW_HWNDPREV = 3;

        private delegate bool EnumWindowsProc(IntPtr window, IntPtr parameter);

        [StructLayout(LayoutKind.Sequential)]
        private struct IconInfo
        {
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        [DllImport("user32.dll")]
        private static extern bool GetIconInfo(IntPtr icon, ref IconInfo icon_info);

        [DllImport("user32.dll")]
        private static extern IntPtr CreateIconIndirect(ref IconInfo icon_info);

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindow(IntPtr window, uint command);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string? class_name, string window_name);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr parameter);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr window);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr window, StringBuilder text, int max_count);

        #endregion
    }
}
