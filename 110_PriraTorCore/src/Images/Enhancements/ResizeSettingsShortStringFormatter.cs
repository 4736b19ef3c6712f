/*
 * Builds a compact one-line summary of resize settings. The size part is chosen by ResizeMode, and
 * a DPI part is added when RescaleDpi is set, joined with " @ ". For example, Pixels 800 by 600
 * with 300 dpi on both axes gives "W800 x H600px @ 300dpi".
 */
using PriraTor.Configuration.Models;
using PriraTor.Drawing;

namespace PriraTor.Core.Images.Enhancements;

public class ResizeSettingsShortStringFormatter
{
    private readonly ResizeSettings _settings;

    public ResizeSettingsShortStringFormatter(ResizeSettings settings)
    {
        _settings = settings;
    }

    public string Format()
    {
        // A mode not handled by the switch leaves this empty.
        string sz = string.Empty;

        switch (_settings.ResizeMode)
        {
            // The " - " placeholder is only returned when no DPI rescale is set; otherwise the DPI
            // text alone replaces it.
            case ResizeUnits.None: sz = " - "; break;
            case ResizeUnits.Percent:
                // Equal percentages collapse to one figure: 50 and 50 give "50%", while 50 and 75
                // give "W50% x H75%".
                if (_settings.ResizeWidth == _settings.ResizeHeight)
                {
                    // Convert.ToInt32 rounds fractional values to the nearest whole number, with
                    // midpoints going to the even neighbour, so 12.5 gives 12.
                    sz = $"{Convert.ToInt32(_settings.ResizeWidth)}%"; break;
                }
                else
                {
                    sz = $"W{Convert.ToInt32(_settings.ResizeWidth)}% x H{Convert.ToInt32(_settings.ResizeHeight)}%"; break;
                }
            case ResizeUnits.Pixels: sz = $"W{Convert.ToInt32(_settings.ResizeWidth)} x H{Convert.ToInt32(_settings.ResizeHeight)}px"; break;
            // Inches keep two decimal places instead of being rounded to whole numbers.
            case ResizeUnits.Inches: sz = $"W{_settings.ResizeWidth:0.00} x H{_settings.ResizeHeight:0.00}in"; break;
            case ResizeUnits.Millimetres: sz = $"W{Convert.ToInt32(_settings.ResizeWidth)} x H{Convert.ToInt32(_settings.ResizeHeight)}mm"; break;
            case ResizeUnits.PaperSize:
                // In paper-size mode only the looked-up paper name is shown, with no dimensions.
                var paper_details = StandardPaperSizes.GetSupportedPaperDetails(_settings.PaperSize);
                sz = paper_details.PaperName;
                break;
        }

        string dpi = string.Empty;

        if (_settings.RescaleDpi)
        {
            // Matching horizontal and vertical DPI collapse to one value, for example "300dpi";
            // otherwise the result reads like "H300 x V200dpi".
            if (_settings.RescaleDpiHorizontal == _settings.RescaleDpiVertical)
            {
                dpi = $"{_settings.RescaleDpiHorizontal}dpi";
            }
            else
            {
                dpi = $"H{_settings.RescaleDpiHorizontal} x V{_settings.RescaleDpiVertical}dpi";
            }
        }

        if (_settings.ResizeMode == ResizeUnits.None)
        {
            if (!_settings.RescaleDpi)
            {
                return sz;
            }

            return dpi;
        }

        if (!_settings.RescaleDpi)
        {
            return sz;
        }

        return sz + " @ " + dpi;
    }
}
