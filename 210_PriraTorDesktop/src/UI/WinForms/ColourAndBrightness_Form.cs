// Written for the build: the first commit calls this dialog (the main viewer's and the secondary
// viewer's adjust image levels) but does not ship it. The plainest form its callers need: a
// brightness slider and red, green and blue sliders (offered only for colour images), each change
// handed to the listener as a preview; OK returns the settings, Cancel hands the listener the
// starting settings back and returns null.
using System;
using System.Linq;
using System.Windows.Forms;

using PriraTor.Desktop.Common;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms;

internal class ColourAndBrightness_Form : FenveTia
{
    // -100 to 100 is a range both the brightness and the relative RGB adjustments accept.
    private readonly TrackBar Brightness_TrackBar = NewTrackBar(12);
    private readonly TrackBar Red_TrackBar = NewTrackBar(62);
    private readonly TrackBar Green_TrackBar = NewTrackBar(112);
    private readonly TrackBar Blue_TrackBar = NewTrackBar(162);

    private IColourAndBrightnessListener? _listener;

    public ColourAndBrightness_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        Text = "Adjust Image Levels";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        ClientSize = new System.Drawing.Size(360, 250);
        var ok_button = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 192, Top = 215 };
        var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 273, Top = 215 };
        Controls.AddRange(new Control[]
        {
            new Label { Text = "Brightness", Left = 12, Top = 16, AutoSize = true }, Brightness_TrackBar,
            new Label { Text = "Red", Left = 12, Top = 66, AutoSize = true }, Red_TrackBar,
            new Label { Text = "Green", Left = 12, Top = 116, AutoSize = true }, Green_TrackBar,
            new Label { Text = "Blue", Left = 12, Top = 166, AutoSize = true }, Blue_TrackBar,
            ok_button, cancel_button
        });
        AcceptButton = ok_button;
        CancelButton = cancel_button;
    }

    private static TrackBar NewTrackBar(int top) =>
        new TrackBar { Minimum = -100, Maximum = 100, TickFrequency = 10, Left = 90, Top = top, Width = 258 };

    public ColourAndBrightness? ShowColourAndBrightnessDialog(IColourAndBrightnessListener listener, ColourAndBrightness starting_values, bool allow_colour, IWin32Window owner)
    {
        Brightness_TrackBar.Value = Math.Clamp(starting_values.Brightness, -100, 100);
        Red_TrackBar.Value = Math.Clamp(starting_values.Red, -100, 100);
        Green_TrackBar.Value = Math.Clamp(starting_values.Green, -100, 100);
        Blue_TrackBar.Value = Math.Clamp(starting_values.Blue, -100, 100);
        Red_TrackBar.Enabled = Green_TrackBar.Enabled = Blue_TrackBar.Enabled = allow_colour;

        _listener = listener;
        foreach (var track_bar in new[] { Brightness_TrackBar, Red_TrackBar, Green_TrackBar, Blue_TrackBar })
        {
            track_bar.ValueChanged += (_, _) => _listener?.ColourOrBrightnessChanged(CurrentValues(allow_colour));
        }

        var result = ShowDialog(owner);
        _listener = null;

        if (result != DialogResult.OK)
        {
            listener.ColourOrBrightnessChanged(starting_values);
            return null;
        }

        return CurrentValues(allow_colour);
    }

    private ColourAndBrightness CurrentValues(bool allow_colour) => new ColourAndBrightness
    {
        Brightness = Brightness_TrackBar.Value,
        Red = allow_colour ? Red_TrackBar.Value : 0,
        Green = allow_colour ? Green_TrackBar.Value : 0,
        Blue = allow_colour ? Blue_TrackBar.Value : 0,
    };
}
