using System;
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Connectors.Laserfiche.Forms
{
    /// <summary>
    /// A calendar dropped down under a field's calendar button: SelectedDate holds the date picked (null when closed
    /// without one); the form hides itself when a date is picked or it loses focus.
    /// </summary>
    internal class DatePicker_Form : Form
    {
        private readonly MonthCalendar _calendar;

        public DatePicker_Form()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            _calendar = new MonthCalendar { MaxSelectionCount = 1 };
            _calendar.DateSelected += (sender, e) =>
            {
                SelectedDate = e.Start.Date;
                Hide();
            };
            Controls.Add(_calendar);
            ClientSize = _calendar.Size;
            Deactivate += (sender, e) => Hide();
        }

        public DateTime? SelectedDate { get; private set; }

        /// <summary>Shows the calendar under the anchor control, on the initial date (today when none).</summary>
        public void Show(Control anchor, string caption, DateTime? initial_date)
        {
            Text = caption;
            SelectedDate = null;
            _calendar.SetDate(initial_date ?? DateTime.Today);
            Location = anchor.PointToScreen(new Point(0, anchor.Height));
            Show(anchor.FindForm());
        }
    }
}
