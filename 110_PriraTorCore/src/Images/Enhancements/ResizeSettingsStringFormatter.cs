/*
 * Produces a fuller, readable description of resize settings, following the same structure as
 * ResizeSettingsShortStringFormatter. Size text is chosen by ResizeMode, rescale-DPI text is added
 * when RescaleDpi is set, and the two are joined with ", ". For example, Percent 50 and 50 with
 * 200 dpi gives "Resize: 50%, Rescale to 200 dpi".
 */
using PriraTor.Configuration.Models;
using PriraTor.Drawing;

namespace PriraTor.Core.Images.Enhancements;

public class ResizeSettingsStringFormatter
{
    private readonly ResizeSettings _settings;

    public ResizeSettingsStringFormatter(ResizeSettings settings)
    {
        _settings = settings;
    }

    public string Format()
    {
        // A mode not handled by the switch leaves this empty.
        string sz = string.Empty;

        switch (_settings.ResizeMode)
        {
            // "No resizing" is only returned when DPI rescaling is off; otherwise the DPI text is
            // returned by itself.
            case ResizeUnits.None: sz = "No resizing"; break;
            case ResizeUnits.Percent:
                // Equal width and height percentages are shown as a single "Resize: N%"; unequal
                // ones list W and H separately.
                if (_settings.ResizeWidth == _settings.ResizeHeight)
                {
                    sz = $"Resize: {Convert.ToInt32(_settings.ResizeWidth)}%";
                    break;
                }
                else
                {
                    sz = $"W: {Convert.ToInt32(_settings.ResizeWidth)}%, H: {Convert.ToInt32(_settings.ResizeHeight)}%";
                    break;
                }
            case ResizeUnits.Pixels: sz = $"W:  {Convert.ToInt32(_settings.ResizeWidth)}px, H:  {Convert.ToInt32(_settings.ResizeHeight)}px"; break;
            // Inch values are formatted to two decimals, while the other units are rounded to
            // whole numbers by Convert.ToInt32.
            case ResizeUnits.Inches: sz = $"W:  {_settings.ResizeWidth:0.00}in, H: {_settings.ResizeHeight:0.00}in"; break;
            case ResizeUnits.Millimetres: sz = $"W:  {Convert.ToInt32(_settings.ResizeWidth)}mm, H:  {Convert.ToInt32(_settings.ResizeHeight)}mm"; break;
            case ResizeUnits.PaperSize:
                string format = "Resize to ";
                // Only the paper's name from the standard sizes lookup appears, for example
                // "Resize to " followed by that name.
                var paper_details = StandardPaperSizes.GetSupportedPaperDetails(_settings.PaperSize);
                
                sz = $"{format}{paper_details.PaperName}";

                break;
        }

        string dpi = string.Empty;

        if (_settings.RescaleDpi)
        {
            if (_settings.RescaleDpiHorizontal == _settings.RescaleDpiVertical)
            {
                dpi = $"Rescale to {_settings.RescaleDpiHorizontal} dpi";
            }
            else
            {
                // Differing DPI values read like "Rescale dpi: 300H, 200V".
                dpi = $"Rescale dpi: {_settings.RescaleDpiHorizontal}H, {_settings.RescaleDpiVertical}V";
            }
        }

        if (_settings.ResizeMode == ResizeUnits.None)
        {
            if (!_settings.RescaleDpi) { return sz; }
            return dpi;
        }

        if (!_settings.RescaleDpi) { return sz; }

        return sz + ", " + dpi;
    }
}
