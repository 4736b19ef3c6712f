/*
 * Date input for one attribute value, built from four drop-down lists for month, day, year and
 * hour, with the hour list hidden unless the attribute shows time. Each list holds ListItem
 * entries whose Value is an int, starting with a blank item valued -1. Choosing a real item in any
 * list fills the still-blank lists with the current date and hour and rebuilds the day list to fit
 * the month. Choosing the blank item clears all four lists. GetValue builds a DateTime from the
 * four selections, and ValueIsEmpty treats a missing month as empty.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    public class CalendarControl : UserControl, IAttributeInputControl
    {
        private AttributeInfo _attribute;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private ComboBox Time_ComboBox;
        private ComboBox Year_ComboBox;
        private ComboBox Day_ComboBox;
        private ComboBox Month_ComboBox;

        public CalendarControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run once before use; running it again would append a second copy of every list.
        /// </summary>
        public void Initialise(AttributeInfo attribute)
        {
            _attribute = attribute;

            // The blank item sits at index 0, so in the day list the index of each day equals its
            // day number, which the clamping with Items.Count - 1 depends on.
            Month_ComboBox.Items.Add(new ListItem(-1, ""));
            Day_ComboBox.Items.Add(new ListItem(-1, ""));
            Year_ComboBox.Items.Add(new ListItem(-1, ""));
            Time_ComboBox.Items.Add(new ListItem(-1, ""));

            // Each width is the measured text of the longest expected entry plus room for the
            // drop-down scroll bar.
            Month_ComboBox.Width = TextRenderer.MeasureText("September", this.Font).Width + SystemInformation.VerticalScrollBarWidth;
            Month_ComboBox.Items.AddRange(GetMonthListItems());

            Day_ComboBox.Width = TextRenderer.MeasureText("30", this.Font).Width + SystemInformation.VerticalScrollBarWidth;
            // January 1970 gives 31 days; the list is rebuilt for the real month once a year and
            // month are chosen.
            Day_ComboBox.Items.AddRange(GetDayListItems(1970, 1));

            Year_ComboBox.Width = TextRenderer.MeasureText("2000", this.Font).Width + SystemInformation.VerticalScrollBarWidth;
            // Years 1990 to 2026 (1990 + 37 - 1), or to the current year if later; a date with
            // another year cannot be selected.
            Year_ComboBox.Items.AddRange(GetYearListItems(1990, Math.Max(37, DateTime.Now.Year - 1990 + 1)));

            Time_ComboBox.Width = TextRenderer.MeasureText("12 PM", this.Font).Width + SystemInformation.VerticalScrollBarWidth;
            Time_ComboBox.Items.AddRange(GetTimeListItems());

            // A hidden time list still gets a selection from UpdateComboBoxes, so its hour is
            // still used by GetValue.
            Time_ComboBox.Visible = _attribute.ShowTime;
        }

        private object[] GetMonthListItems()
        {
            object[] items = new object[12];

            for (int month = 0; month < 12; month++)
            {
                DateTime dt = new DateTime(1970, month + 1, 1);
                // "MMMM" gives the full month name in the current culture; the item value is 1 to
                // 12.
                items[month] = new ListItem(dt.Month, dt.ToString("MMMM"));
            }

            return items;
        }

        private object[] GetYearListItems(int start_year, int num_years)
        {
            object[] items = new object[num_years];

            for (int i = 0; i < num_years; i++)
            {
                DateTime dt = new DateTime(start_year + i, 1, 1);
                items[i] = new ListItem(dt.Year, dt.Year.ToString());
            }

            return items;
        }

        private object[] GetDayListItems(int year, int month)
        {
            int num_days = DateTime.DaysInMonth(year, month);
            object[] items = new object[num_days];

            for (int i = 0; i < num_days; i++)
            {
                DateTime dt = new DateTime(year, month, i + 1);
                // Values run 1 to the month length; for year 2024 and month 2 that is 29 items.
                items[i] = new ListItem(dt.Day, dt.Day.ToString("d"));
            }

            return items;
        }

        private object[] GetTimeListItems()
        {
            object[] items = new object[24];

            for (int hour = 0; hour < 24; hour++)
            {
                DateTime dt = new DateTime(1970, 1, 1, hour, 1, 1);
                // "hh tt" turns hour 0 into "12 AM" and hour 13 into "01 PM", while the value
                // stays 0 to 23.
                items[hour] = new ListItem(dt.Hour, dt.ToString("hh tt"));
            }

            return items;
        }

        public void SetValue(object value)
        {
            // Null leaves the lists as they are; a non-null value that is not a DateTime fails
            // this cast.
            DateTime? dt = (DateTime?)value;
            if (dt != null && dt.HasValue)
            {
                // Each selection fires a change handler, which may fill still-blank lists with the
                // current date first; the later calls then overwrite those choices.
                SelectComboxBoxListItemByValue(Year_ComboBox, dt.Value.Year);
                SelectComboxBoxListItemByValue(Month_ComboBox, dt.Value.Month);
                SelectComboxBoxListItemByValue(Day_ComboBox, dt.Value.Day);
                SelectComboxBoxListItemByValue(Time_ComboBox, dt.Value.Hour);
            }
        }

        /// <summary>
        /// Picks the first item whose int value matches and leaves the selection unchanged when
        /// none does.
        /// </summary>
        private void SelectComboxBoxListItemByValue(ComboBox combo, int item_value)
        {
            foreach (ListItem item in combo.Items)
            {
                if ((int)item.Value == item_value)
                {
                    combo.SelectedItem = item;
                    return;
                }
            }
        }

        public object GetValue()
        {
            DateTime? dt = null;

            ListItem year_item = (ListItem)Year_ComboBox.SelectedItem;
            ListItem month_item = (ListItem)Month_ComboBox.SelectedItem;
            ListItem day_item = (ListItem)Day_ComboBox.SelectedItem;
            ListItem time_item = (ListItem)Time_ComboBox.SelectedItem;

            // A blank or missing month means no date; minutes and seconds are always zero.
            if ((month_item != null) && ((int)month_item.Value > 0))
            {
                dt = new DateTime((int)year_item.Value, (int)month_item.Value, (int)day_item.Value, (int)time_item.Value, 0, 0);
            }

            return dt;
        }

        /// <summary>
        /// Empty exactly when GetValue returns null, that is when no month is chosen.
        /// </summary>
        public bool ValueIsEmpty()
        {
            DateTime? date = GetValue() as DateTime?;

            if (date != null && date.HasValue)
                return false;
            else
                return true;
        }

        private void UpdateDayListItems()
        {
            ListItem year_item = (ListItem)Year_ComboBox.SelectedItem;
            ListItem month_item = (ListItem)Month_ComboBox.SelectedItem;
            // Clearing the items also drops the day selection, so callers reselect a day
            // afterwards.
            Day_ComboBox.Items.Clear();
            Day_ComboBox.Items.Add(new ListItem(-1, ""));

            // Without a real year and month, only the blank item is left in the day list.
            if (year_item != null && month_item != null && (int)year_item.Value > 0 && (int)month_item.Value > 0)
            {
                Day_ComboBox.Items.AddRange(GetDayListItems((int)year_item.Value, (int)month_item.Value));
            }
        }

        private void Year_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListItem item = Year_ComboBox.SelectedItem as ListItem;
            // Picking the blank item, or having no selection, clears every list; the other three
            // handlers follow the same rule.
            bool clear_selections = item == null || (int)item.Value == -1;
            UpdateComboBoxes(clear_selections);
        }

        private void Month_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListItem item = Month_ComboBox.SelectedItem as ListItem;
            bool clear_selections = item == null || (int)item.Value == -1;
            UpdateComboBoxes(clear_selections);
        }

        private void Day_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListItem item = Day_ComboBox.SelectedItem as ListItem;
            bool clear_selections = item == null || (int)item.Value == -1;
            UpdateComboBoxes(clear_selections);
        }

        private void Time_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListItem item = Time_ComboBox.SelectedItem as ListItem;
            bool clear_selections = item == null || (int)item.Value == -1;
            UpdateComboBoxes(clear_selections);
        }

        /// <summary>
        /// Visits the lists in the order they were added to the table: time, year, day, then month.
        /// </summary>
        private void UpdateComboBoxes(bool clear_selections)
        {
            foreach (Control ctrl in tableLayoutPanel1.Controls)
            {
                if (ctrl is ComboBox)
                {
                    ComboBox cmb = ctrl as ComboBox;
                    ListItem selected_item = cmb.SelectedItem as ListItem;

                    if (clear_selections)
                    {
                        // Setting the index to -1 fires that list's change handler again, with
                        // clear_selections true.
                        cmb.SelectedIndex = -1;
                    }
                    else
                    {
                        // Rebuild the days when the year or month changes the day count, keeping
                        // the chosen day up to the last day of the month.
                        ListItem year_item = Year_ComboBox.SelectedItem as ListItem;
                        ListItem month_item = Month_ComboBox.SelectedItem as ListItem;
                        // The day list holds the month's length plus one blank item; when that
                        // count differs, the list is rebuilt for the chosen year and month.
                        if (cmb == Day_ComboBox && selected_item != null && (int)selected_item.Value > 0
                            && year_item != null && (int)year_item.Value > 0 && month_item != null && (int)month_item.Value > 0
                            && cmb.Items.Count != DateTime.DaysInMonth((int)year_item.Value, (int)month_item.Value) + 1)
                        {
                            UpdateDayListItems();
                            // After the rebuild, Items.Count - 1 is the month's last day, so a
                            // chosen 31 in a 30-day month becomes 30.
                            SelectComboxBoxListItemByValue(cmb, Math.Min((int)selected_item.Value, cmb.Items.Count - 1));
                        }

                        // Update the combo box if its currently selected item is the 'blank' item
                        if (selected_item == null || (int)selected_item.Value == -1)
                        {
                            // The cases match the Name strings set in InitializeComponent, so
                            // renaming a list there breaks this lookup.
                            switch (cmb.Name)
                            {
                                case "Year_ComboBox":
                                    {
                                        // A year outside the listed range finds no match and
                                        // leaves the list blank.
                                        SelectComboxBoxListItemByValue(cmb, DateTime.Now.Year);
                                        break;
                                    }
                                case "Month_ComboBox":
                                    {
                                        SelectComboxBoxListItemByValue(cmb, DateTime.Now.Month);
                                        break;
                                    }
                                case "Day_ComboBox":
                                    {
                                        // The day list is rebuilt first, so a day past the end of
                                        // the chosen month, such as 31 in February, gives the last
                                        // day of that month.
                                        UpdateDayListItems();
                                        SelectComboxBoxListItemByValue(cmb, Math.Min(DateTime.Now.Day, cmb.Items.Count - 1));
                                        break;
                                    }
                                case "Time_ComboBox":
                                    {
                                        SelectComboxBoxListItemByValue(cmb, DateTime.Now.Hour);
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: one row of four drop-down-only lists in table columns month 0, day 1,
        /// year 2, time 3, each wired to its change handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.Time_ComboBox = new ComboBox();
            this.Year_ComboBox = new ComboBox();
            this.Day_ComboBox = new ComboBox();
            this.Month_ComboBox = new ComboBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.Time_ComboBox, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.Year_ComboBox, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.Day_ComboBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.Month_ComboBox, 0, 0);
            this.tableLayoutPanel1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(332, 25);
            this.tableLayoutPanel1.TabIndex = 2;
            //
            // Time_ComboBox
            //
            this.Time_ComboBox.DropDownHeight = 150;
            this.Time_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Time_ComboBox.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Time_ComboBox.FormattingEnabled = true;
            this.Time_ComboBox.IntegralHeight = false;
            this.Time_ComboBox.Location = new System.Drawing.Point(236, 1);
            this.Time_ComboBox.Margin = new Padding(1);
            this.Time_ComboBox.Name = "Time_ComboBox";
            this.Time_ComboBox.Size = new System.Drawing.Size(95, 23);
            this.Time_ComboBox.TabIndex = 3;
            this.Time_ComboBox.SelectedIndexChanged += new EventHandler(this.Time_ComboBox_SelectedIndexChanged);
            //
            // Year_ComboBox
            //
            this.Year_ComboBox.DropDownHeight = 150;
            this.Year_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Year_ComboBox.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Year_ComboBox.FormattingEnabled = true;
            this.Year_ComboBox.IntegralHeight = false;
            this.Year_ComboBox.Location = new System.Drawing.Point(139, 1);
            this.Year_ComboBox.Margin = new Padding(1);
            this.Year_ComboBox.Name = "Year_ComboBox";
            this.Year_ComboBox.Size = new System.Drawing.Size(95, 23);
            this.Year_ComboBox.TabIndex = 2;
            this.Year_ComboBox.SelectedIndexChanged += new EventHandler(this.Year_ComboBox_SelectedIndexChanged);
            //
            // Day_ComboBox
            //
            this.Day_ComboBox.DropDownHeight = 150;
            this.Day_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Day_ComboBox.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Day_ComboBox.FormattingEnabled = true;
            this.Day_ComboBox.IntegralHeight = false;
            this.Day_ComboBox.Location = new System.Drawing.Point(96, 1);
            this.Day_ComboBox.Margin = new Padding(1);
            this.Day_ComboBox.MinimumSize = new System.Drawing.Size(41, 0);
            this.Day_ComboBox.Name = "Day_ComboBox";
            this.Day_ComboBox.Size = new System.Drawing.Size(41, 23);
            this.Day_ComboBox.TabIndex = 1;
            this.Day_ComboBox.SelectedIndexChanged += new EventHandler(this.Day_ComboBox_SelectedIndexChanged);
            //
            // Month_ComboBox
            //
            this.Month_ComboBox.DropDownHeight = 150;
            this.Month_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Month_ComboBox.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Month_ComboBox.FormattingEnabled = true;
            this.Month_ComboBox.IntegralHeight = false;
            this.Month_ComboBox.Location = new System.Drawing.Point(1, 1);
            this.Month_ComboBox.Margin = new Padding(1);
            this.Month_ComboBox.MinimumSize = new System.Drawing.Size(93, 0);
            this.Month_ComboBox.Name = "Month_ComboBox";
            this.Month_ComboBox.Size = new System.Drawing.Size(93, 23);
            this.Month_ComboBox.TabIndex = 0;
            this.Month_ComboBox.SelectedIndexChanged += new EventHandler(this.Month_ComboBox_SelectedIndexChanged);
            //
            // CalendarControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.Margin = new Padding(0);
            this.Name = "AttributeInputControl";
            this.Size = new System.Drawing.Size(338, 31);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
