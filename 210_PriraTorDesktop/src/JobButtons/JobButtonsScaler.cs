/*
 * Sizes job buttons for display. It picks one of three uniform margins from the button height plus
 * its current vertical margin. It then chooses a font size that grows in proportion to button
 * heights above 60 and shrinks again until the measured text fits the client area. Font sizes stay
 * on quarter-point steps and are never returned below 14. Text is measured with FormattedText
 * built from the TextBlock's own text, typeface and margins at each candidate size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Size = System.Windows.Size;

namespace PriraTor.Desktop.JobButtons;

internal static class JobButtonsScaler
{
    private class ButtonMargins
    {
        public const int Min = 4, Mid = 8, Max = 12;
    }

    private const double MIN_BUTTON_FONT_SIZE = 14.0,
                         MIN_HEIGHT_FOR_SCALING = 60;

    public static Thickness CalculateButtonMargin(double button_height, Thickness margin)
    {
        // The thresholds are 60 + 4*4 = 76 and 60 + 8*3 = 84. For example, a height of 70 with top
        // and bottom margins of 4 gives a total of 78, which is at least 76 but below 84, so a
        // uniform margin of 8 is returned.
        var extra = margin.Top + margin.Bottom;
        var total = button_height + extra;
        if (total < 60 + ButtonMargins.Min * 4) return new(ButtonMargins.Min); // 4, 8, 12.
        if (total < 60 + ButtonMargins.Mid * 3) return new(ButtonMargins.Mid);
        return new(ButtonMargins.Max);
    }

    public static double CalculateDesiredFontSize(TextBlock textblock, double button_height, Size client_area)
    {
        var font_size = MIN_BUTTON_FONT_SIZE;
        // Scaling is proportional to the height. For example, a height of 90 gives 14 * 90 / 60 =
        // 21, which stays 21 after rounding to a quarter point.
        if (button_height > MIN_HEIGHT_FOR_SCALING)
        {
            font_size *= button_height / MIN_HEIGHT_FOR_SCALING;
            font_size = RoundFontSize(font_size);
        }

        // Make sure the text fits on the now enlarged button
        var text_size = MeasureTextBlock(textblock, font_size, client_area.Width);
        // Each pass rescales by the ratio of available space to measured size. Height overflow is
        // corrected first, then width overflow. For example, 21 with text 40 high in a 30-high
        // area gives 21 * 30 / 40 = 15.75. The loop ends once the text fits or the size reaches
        // 14.
        while (font_size > MIN_BUTTON_FONT_SIZE &&
               (text_size.Height > client_area.Height ||
                text_size.Width > client_area.Width))
        {
            var last_font_size = font_size;
            if (text_size.Height > client_area.Height)
            {
                font_size = RoundFontSize(font_size * client_area.Height / text_size.Height);
            }
            else if (text_size.Width > client_area.Width)
            {
                font_size = RoundFontSize(font_size * client_area.Width / text_size.Width);
            }

            // When rounding yields no change, a forced quarter-point step keeps the loop from
            // repeating forever.
            if (font_size == last_font_size) font_size -= 0.25;

            text_size = MeasureTextBlock(textblock, font_size, client_area.Width);
        }

        // A ratio step can land below 14, for example at 13.5, so the result is clamped back to 14
        // even if the text then still overflows.
        return Math.Max(font_size, MIN_BUTTON_FONT_SIZE);
    }

    private static Size MeasureTextBlock(TextBlock textblock, double font_size, double max_width)
    {
        var formatted_text = new FormattedText(
            textblock.Text,
            System.Globalization.CultureInfo.CurrentCulture,
            textblock.FlowDirection,
            new Typeface(textblock.FontFamily, textblock.FontStyle, textblock.FontWeight,
                         textblock.FontStretch),
            font_size,
            new SolidColorBrush
            {
                Color = System.Windows.Media.Colors.Black,
            },
            new NumberSubstitution(),
            1 // dpi
        );

        // MaxTextWidth makes the text wrap at the client width, so overflow mostly shows up as
        // extra height. The TextBlock margins are then added on top of the wrapped size.
        formatted_text.MaxTextWidth = max_width;

        return new()
        {
            Width = formatted_text.Width + textblock.Margin.Left + textblock.Margin.Right,
            Height = formatted_text.Height + textblock.Margin.Top + textblock.Margin.Bottom,
        };
    }

    /// <summary>
    /// Rounds to the nearest 0.25, with midpoints going up. For example, 15.125 * 4 = 60.5 rounds
    /// to 61, giving 15.25.
    /// </summary>
    private static double RoundFontSize(double value) =>
        Math.Round(value * 4, MidpointRounding.AwayFromZero) / 4;
}
