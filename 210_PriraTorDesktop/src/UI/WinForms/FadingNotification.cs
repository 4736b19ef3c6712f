// Written for the build (not shipped): the short notice the client shows over a window and lets fade away
// ("Testing Completed", "Exported ... dictionary"), in red for a failure.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop
{
    internal sealed class FadingNotification : Form
    {
        private readonly System.Windows.Forms.Timer _timer = new();
        private readonly double _opacityStep;

        private FadingNotification(string message, int duration_ms, int step_ms, bool use_red_background)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            TopMost = true;
            BackColor = use_red_background ? Color.IndianRed : Color.LightSteelBlue;
            var label = new Label
            {
                Text = message,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font(SystemFonts.MessageBoxFont ?? SystemFonts.DefaultFont, FontStyle.Bold),
            };
            Controls.Add(label);
            var text_size = TextRenderer.MeasureText(message, label.Font);
            ClientSize = new Size(Math.Max(250, text_size.Width + 40), Math.Max(60, text_size.Height + 30));

            // The notice fades from fully shown to gone over the duration, one step every step_ms.
            var steps = Math.Max(1, duration_ms / Math.Max(1, step_ms));
            _opacityStep = 1.0 / steps;
            _timer.Interval = Math.Max(1, step_ms);
            _timer.Tick += (_, _) =>
            {
                Opacity -= _opacityStep;
                if (Opacity <= 0)
                {
                    _timer.Stop();
                    Close();
                }
            };
            Shown += (_, _) => _timer.Start();
            Click += (_, _) => Close();
            label.Click += (_, _) => Close();
        }

        /// <summary>The form the help-about copy uses; the notice carries no icon, so showIcon changes nothing.</summary>
        public static void ShowDialog(string message, IWin32Window? owner, ILogger logger, int duration_ms, bool showIcon)
            => ShowDialog(message, owner, logger, duration_ms, 50, false);

        /// <summary>Shows the notice over <paramref name="owner"/> and waits until it has faded.</summary>
        public static void ShowDialog(string message, IWin32Window? owner, ILogger logger, int duration_ms = 2000, int step_ms = 50, bool use_red_background = false)
        {
            try
            {
                using var notice = new FadingNotification(message, duration_ms, step_ms, use_red_background);
                if (owner == null)
                {
                    notice.ShowDialog();
                }
                else
                {
                    notice.ShowDialog(owner);
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// The form with a window to show over as well as the owner: the notice is shown over <paramref name="over_form"/>
        /// when one is given, else over <paramref name="owner"/>.
        /// </summary>
        public static void Show(string message, IWin32Window? owner, Form? over_form, ILogger logger, int duration_ms = 2000, int step_ms = 50, bool error = false)
            => Show(message, over_form ?? owner, logger, duration_ms, step_ms, error);

        /// <summary>Shows the notice over <paramref name="owner"/> and returns at once; it closes itself when faded.</summary>
        public static void Show(string message, IWin32Window? owner, ILogger logger, int duration_ms = 2000, int step_ms = 50, bool error = false)
        {
            try
            {
                var notice = new FadingNotification(message, duration_ms, step_ms, error);
                notice.FormClosed += (_, _) => notice.Dispose();
                if (owner == null)
                {
                    notice.Show();
                }
                else
                {
                    notice.Show(owner);
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }
    }
}
