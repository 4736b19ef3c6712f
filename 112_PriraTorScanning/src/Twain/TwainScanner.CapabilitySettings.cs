/*
 * Turns a scan profile's settings into TWAIN capability negotiations on _twainDevice, choosing
 * vendor-specific capability IDs and paths from the _scannerOverrides flags. Most setters check
 * support first, using IsCapabilitySupported or IsCapabilityEnumValueSupported, and only then call
 * SetScannerCapabilityValue or SetScannerCapabilityStringValue, so a value the driver does not
 * offer is logged and skipped rather than sent. Each setter catches and logs its own exceptions,
 * so one failed negotiation does not stop the calls made after it. The custom data source path
 * reads the driver's settings blob into a temporary file, edits it as INI, and writes it back.
 * Static helpers map enums and profile strings to TWAIN names and values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Drarivan.TwainProSdk;
using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using Microsoft.Extensions.Logging;
using PriraTor.IO;

using Task = System.Threading.Tasks.Task;

namespace PriraTor.Scanning.Twain
{
  public partial class TwainScanner : IScanner, IDisposable
  {
    /// <summary>
    /// Vendor capability IDs, used in place of CapabilityIds members wherever a _scannerOverrides
    /// flag picks a vendor path; they are passed to the same support checks and setters as the
    /// standard IDs.
    /// </summary>
    private const int FUJITSU_ICAP_AUTOCOLOURMODE = 33010;
    private const int FUJITSU_ICAP_AUTOCOLOURSENSITIVITY = 41040;
    private const int FUJITSU_ICAP_HOLEFILL_MODE = 41093;
    private const int FUJITSU_ICAP_HOLEFILL_BACKGROUND = 33009;
    private const int CANON_ICAP_AUTO_COLOUR = 32876;
    private const int VELNETO_ICAP_AUTOCOLOUR = 32915;
    private const int VELNETO_CAP_PRINTERPOSITION = 32838;
    private const int EPSON_ICAP_TWAIN_SUPPORT_LEVEL = 32849;

    /// <summary>
    /// Sets the vendor auto colour mode from scan_profile.UseColour, but only when
    /// _scannerOverrides.IsFujitsuPaperStreamIpDriver is set; for any other driver the method does
    /// nothing and logs nothing.
    /// </summary>
    private void SetFujitsuScannerAutoColourDetection(ScanProfileConfiguration scan_profile)
    {
      try
      {
        if (_scannerOverrides.IsFujitsuPaperStreamIpDriver)
        {
          if (IsCapabilitySupported(FUJITSU_ICAP_AUTOCOLOURMODE))
          {
            // Mapping: AUTO_GRAY sends 3.0, AUTO_COLOUR sends 4.0, and any other colour mode sends
            // 0.0 to FUJITSU_ICAP_AUTOCOLOURMODE.
            switch (scan_profile.UseColour)
            {
              case ScanColourModes.AUTO_GRAY:
              {
                SetScannerCapabilityValue(FUJITSU_ICAP_AUTOCOLOURMODE, true, 3.0f, "ICAP_AUTOCOLOURMODE");

                // The sensitivity capability has its own support check, so a driver that offers
                // the mode but not the sensitivity still gets the mode set.
                if (IsCapabilitySupported(FUJITSU_ICAP_AUTOCOLOURSENSITIVITY))
                  SetScannerCapabilityValue(FUJITSU_ICAP_AUTOCOLOURSENSITIVITY, true,
                    scan_profile.FujitsuAutoColourSensitivity, "ICAP_AUTOCOLOURSENSITIVITY");
                break;
              }

              case ScanColourModes.AUTO_COLOUR:
              {
                SetScannerCapabilityValue(FUJITSU_ICAP_AUTOCOLOURMODE, true, 4.0f, "ICAP_AUTOCOLOURMODE");

                if (IsCapabilitySupported(FUJITSU_ICAP_AUTOCOLOURSENSITIVITY))
                  SetScannerCapabilityValue(FUJITSU_ICAP_AUTOCOLOURSENSITIVITY, true,
                    scan_profile.FujitsuAutoColourSensitivity, "ICAP_AUTOCOLOURSENSITIVITY");
                break;
              }

              // Fixed colour modes such as GRAY or COLOUR still write 0.0 here, so an auto mode
              // left over from an earlier profile is switched off.
              default:
              {
                SetScannerCapabilityValue(FUJITSU_ICAP_AUTOCOLOURMODE, true, 0.0f, "ICAP_AUTOCOLOURMODE");
                break;
              }
            }
          }
          else
          {
            _logger.LogInformation("Capability ICAP_AUTOCOLOURMODE is not supported");
          }
        }
      }
      catch (Exception ex)
      {
        // Any exception from the support checks or the setters ends up here and is only logged;
        // the caller cannot tell that the setting failed.
        _logger.LogError("{ex}", ex);
      }
    }

    /// <summary>
    /// Remove holes from punched documents. Uses "Digital Electronics" driver setting (filling color).
    /// Note: Calls ICAP_HolefillMode and then ICAP_HOLEFILL_BACKGROUND (eza 11791) after object creation
    /// </summary>
    private void SetFujitsuScannerHolePunchRemoval(PunchHoleRemovalModes use_punch_hole_removal)
    {
      try
      {
        if (IsCapabilitySupported(FUJITSU_ICAP_HOLEFILL_MODE))
        {
          float fill_background_colour;

          // OFF and any unrecognised mode both give 0; ON_BLACK gives 1 and ON_WHITE gives 2. Only
          // this background value distinguishes on from off.
          switch (use_punch_hole_removal)
          {
            case PunchHoleRemovalModes.OFF:
              fill_background_colour = 0;
              break;
            case PunchHoleRemovalModes.ON_BLACK:
              fill_background_colour = 1;
              break;
            case PunchHoleRemovalModes.ON_WHITE:
              fill_background_colour = 2;
              break;
            default:
              fill_background_colour = 0;
              break;
          }

          // Any non-zero background counts as "ON" for the log line, so ON_BLACK and ON_WHITE log
          // the same text.
          string on_or_off = (fill_background_colour == 0) ? "OFF" : "ON";
          _logger.LogInformation("Setting Fujitsu scanner punch hole removal " + on_or_off);

          // The hole fill mode is written as 0 in every case, and the background is written after
          // it. Only FUJITSU_ICAP_HOLEFILL_MODE is checked for support before both writes.
          SetScannerCapabilityValue(FUJITSU_ICAP_HOLEFILL_MODE, true, 0, "ICAP_HOLEFILL_MODE");
          SetScannerCapabilityValue(FUJITSU_ICAP_HOLEFILL_BACKGROUND, true, fill_background_colour, "ICAP_HOLEFILL_BACKGROUND");
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
    }

    /// <summary>
    /// Chooses between memory and native transfer. A requested memory mode survives only if both
    /// checks below pass; every other case ends in TWSX_NATIVE, which the specification quoted
    /// below requires every source to support.
    /// </summary>
    private void SetTransferMode(ScanProfileConfiguration scan_profile)
    {
      try
      {
        bool use_twain_memory_transfer_mode = scan_profile.UseTWAINMemoryTransferMode;

        // See: https://twain.org/wp-content/uploads/2025/10/TWAIN_2.4.1_Specification_EnglishRevised.pdf
        // 3.8.6.1 Native Transfer
        //  - If an application does not specify its transfer modes capabilities, then TW_NATIVE and TW_FILE1 MUST be assumed to be supported.
        // 3.8.6.5 Memory Transfer
        //  - If the application wants to use Memory Transfers, the application negotiates with the Source to verify the capabilities needed
        //    to use them. TW_IMAGEINFO and TW_IMAGEROWS capabilities MUST be supported by the Source if it supports Memory Transfers, and
        //    the Source MUST support TW_MEMXFER.Compression with a value of TWCP_NONE
        if (use_twain_memory_transfer_mode && !CurrentScannerSupportsMemoryTransferMode(_scannerName, scan_profile))
        {
          _logger.LogInformation("Scanner does not support memory transfer, using native transfer instead");
          use_twain_memory_transfer_mode = false;
        }

        // Memory transfer is kept only for plain GRAY or COLOUR. AUTO_GRAY, AUTO_COLOUR and every
        // other colour mode fall back to native, even when the scanner passed the support check
        // above.
        if (use_twain_memory_transfer_mode &&
            !(scan_profile.UseColour == ScanColourModes.GRAY || scan_profile.UseColour == ScanColourModes.COLOUR))
        {
          _logger.LogInformation("Memory transfer mode is not supported for the current scan colour type, using native transfer instead");
          use_twain_memory_transfer_mode = false;
        }

        if (use_twain_memory_transfer_mode)
        {
          _logger.LogInformation("Setting Transfer Mode to TWSX_MEMORY");
          _twainDevice.TransferMode = TransferMode.TWSX_MEMORY;
        }
        else
        {
          _logger.LogInformation("Setting Transfer Mode to TWSX_NATIVE");
          _twainDevice.TransferMode = TransferMode.TWSX_NATIVE;
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
    }

    /// <summary>
    /// Sets CAP_XFERCOUNT from pages_to_scan and then, on feeder scans, CAP_AUTOSCAN. The TWAIN
    /// count of -1 means "transfer every page available".
    /// </summary>
    private void SetScannerTransferCount(ScanProfileConfiguration scan_profile, int pages_to_scan)
    {
      try
      {
        if (pages_to_scan > 0)
        {
          // A scanner whose name equals " VRS ", compared without case but with the spaces, always
          // gets -1 even when a page count is given.
          if (String.Equals(_scannerName, " VRS ", StringComparison.CurrentCultureIgnoreCase))
          {
            SetScannerCapabilityValue(CapabilityIds.CAP_XFERCOUNT, true, -1, "CAP_XFERCOUNT");
          }
          else
          {
            SetScannerCapabilityValue(CapabilityIds.CAP_XFERCOUNT, true, pages_to_scan, "CAP_XFERCOUNT");
          }
        }
        else
        {
          // Zero or negative pages_to_scan also means an unlimited count.
          SetScannerCapabilityValue(CapabilityIds.CAP_XFERCOUNT, true, -1, "CAP_XFERCOUNT");
        }

        // When IsFujitsuFiSeries is set, the work is handed to SetFujitsuScannerScanAhead and
        // CAP_AUTOSCAN is not touched. Otherwise AUTOSCAN is skipped only when the scanner is
        // IsVelnetoISeries and the profile also uses the transport timeout; either flag alone
        // still reaches the feeder check.
        if (_scannerOverrides.IsFujitsuFiSeries)
        {
          SetFujitsuScannerScanAhead(scan_profile);
        }
        else if (!_scannerOverrides.IsVelnetoISeries || !scan_profile.UseScannerTransportTimeout)
        {
          // AUTOSCAN is negotiated only while the feeder is enabled; flatbed scans leave it
          // unchanged.
          if (IsScannerFeederEnabled())
          {
            if (IsCapabilitySupported(CapabilityIds.CAP_AUTOSCAN))
            {
              // Note, After changing CAP_XFERCOUNT, we get unexpected errors calling GetCapability(TwainCapability.AutoScan)

              // From AutoScan documentation (https://docs.groupdocs.com/ocr/net/scan-documents-using-twain/):
              //
              // If we want to scan all images one upon another.
              //      AutoFeed = true
              //      AutoScan = true
              //
              // If we want to scan only one page from ADF.
              //      AutoFeed = false
              //      AutoScan = false
              //
              //  If we want to use AutoFeed, but don't want to scan all images at once,
              //  we need to call AcquireAsync again to scan next page.
              //      AutoFeed = true
              //      AutoScan = false
              var autoscan_capability = _twainDevice.GetCapability((int)CapabilityIds.CAP_AUTOSCAN);
              // Exactly one page gives 0 (off). Any other count, including 0 or negative for
              // "unlimited", gives 1. Example: pages_to_scan = 5 gives 1, and pages_to_scan = 1
              // gives 0.
              var autoscan_value = (pages_to_scan == 1) ? 0 : 1;

              // An enumeration container lists its allowed values, so the value is checked against
              // that list first and a value not in it is only logged.
              if (autoscan_capability is CapabilityContainerEnum)
              {
                if (IsCapabilityEnumValueSupported(CapabilityIds.CAP_AUTOSCAN, autoscan_value))
                {
                  SetScannerCapabilityValue(CapabilityIds.CAP_AUTOSCAN, false, autoscan_value, "CAP_AUTOSCAN");
                }
                else
                {
                  _logger.LogInformation($"Capability CAP_AUTOSCAN does not support value {autoscan_value}");
                }
              }
              else
              {
                // For any other container type there is no list to check against, so the value is
                // sent directly.
                SetScannerCapabilityValue(CapabilityIds.CAP_AUTOSCAN, false, autoscan_value, "CAP_AUTOSCAN");
              }
            }
            else
            {
              _logger.LogInformation("Capability CAP_AUTOSCAN is not supported");
            }
          }
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
    }

    /// <summary>
    /// Gives the TWAIN constant name for logging. Any value other than the four listed falls back
    /// to "TWPT_BW", so an unknown pixel type logs as black and white.
    /// </summary>
    private static String GetPixelTypeName(PixelType pixel_type)
    {
      switch (pixel_type)
      {
        case PixelType.TWPT_BW:
          return "TWPT_BW";
        case PixelType.TWPT_GRAY:
          return "TWPT_GRAY";
        case PixelType.TWPT_RGB:
          return "TWPT_RGB";
        case PixelType.TWPT_PALETTE:
          return "TWPT_PALETTE";
      }

      return "TWPT_BW";
    }

    /// <summary>
    /// Gives a readable colour name. Unlike GetPixelTypeName, unmatched values return "Unknown
    /// Colour" rather than a black and white name.
    /// </summary>
    private static string ColorNameFromIndex(PixelType colour_index)
    {
      switch (colour_index)
      {
        case PixelType.TWPT_BW:
          return "Black & White";
        case PixelType.TWPT_GRAY:
          return "Greyscale";
        case PixelType.TWPT_RGB:
          return "24 Bit";
        case PixelType.TWPT_PALETTE:
          return "Pallete";
        default:
          return "Unknown Colour";
      }
    }

    /// <summary>
    /// Maps a profile colour name to a drop-out filter, ignoring case: "RED" and "red" both give
    /// TWED_RED.
    /// </summary>
    private static AdvancedCapabilityFilter GetDropOutColour(string colour_name)
    {
      // A null name passes through ?. as null and reaches default, as does any unlisted or padded
      // text such as " red ", so all of them give TWED_NONE.
      switch (colour_name?.ToLowerInvariant())
      {
        case "red":
          return AdvancedCapabilityFilter.TWED_RED;
        case "green":
          return AdvancedCapabilityFilter.TWED_GREEN;
        case "blue":
          return AdvancedCapabilityFilter.TWED_BLUE;
        case "cyan":
          return AdvancedCapabilityFilter.TWED_CYAN;
        case "yellow":
          return AdvancedCapabilityFilter.TWED_YELLOW;
        case "magenta":
          return AdvancedCapabilityFilter.TWED_MAGENTA;
        case "white":
          return AdvancedCapabilityFilter.TWED_WHITE;
        case "black":
          return AdvancedCapabilityFilter.TWED_BLACK;
        default:
          return AdvancedCapabilityFilter.TWED_NONE;
      }
    }

    /// <summary>
    /// Names drop the enum's underscore, so LONE_PIXEL gives "LONEPIXEL" and MAJORITY_RULE gives
    /// "MAJORITYRULE"; unlisted values give "UNKNOWN".
    /// </summary>
    private static string GetNoiseFilterName(NoiseFilterModes noise_filter)
    {
      switch (noise_filter)
      {
        case NoiseFilterModes.NONE:
          return "NONE";
        case NoiseFilterModes.AUTO:
          return "AUTO";
        case NoiseFilterModes.LONE_PIXEL:
          return "LONEPIXEL";
        case NoiseFilterModes.MAJORITY_RULE:
          return "MAJORITYRULE";
        default:
          return "UNKNOWN";
      }
    }

    /// <summary>
    /// Turns the standard automatic colour capability on or off. Nothing is done, and nothing is
    /// logged, when ICAP_AUTOMATICCOLORENABLED is unsupported.
    /// </summary>
    private void SetScannerAutoColour(bool enable_auto_colour, ScanProfileConfiguration scan_profile)
    {
      try
      {
        if (IsCapabilitySupported(CapabilityIds.ICAP_AUTOMATICCOLORENABLED))
        {
          if (enable_auto_colour)
          {
            // Default it back to colour, if detecting in mono
            _logger.LogInformation("Setting scanner auto colour detection ON");
            // Enable is written first and the non-colour pixel type second, so the second value is
            // set while auto colour is already on.
            SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICCOLORENABLED, false, 1,
              "ICAP_AUTOMATICCOLORENABLED");
            SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICCOLORNONCOLORPIXELTYPE, true, 0,
              "ICAP_AUTOMATICCOLORNONCOLORPIXELTYPE");
          }
          else
          {
            _logger.LogInformation("Setting scanner auto colour detection OFF");
            // XP200 Does not preserve pixel type by default, so we specifically set it here to the value we want. It
            // still expects us to use TWPT_RGB when we specify GRAY mode due to the driver for some reason treating
            // its GRAY mode as 16BPP grey. It seems OK with emulating this as 24BPP RGB however.
            PixelType original_pixel_type = (PixelType) (int) GetCapabilityValue(CapabilityIds.ICAP_PIXELTYPE);
            SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICCOLORENABLED, false, 0,
              "ICAP_AUTOMATICCOLORENABLED");
            PixelType new_pixel_type = (PixelType) (int) GetCapabilityValue(CapabilityIds.ICAP_PIXELTYPE);
            // The value is written back only when the driver actually changed it, so drivers that
            // keep the pixel type get no extra call.
            if (new_pixel_type != original_pixel_type)
            {
              _logger.LogInformation("ICAP_PIXELTYPE was changed to {new_name} when disabling auto colour detection, restoring its value to {original_name}",
                GetPixelTypeName(new_pixel_type),
                GetPixelTypeName(original_pixel_type));
              SetScannerCapabilityValue(CapabilityIds.ICAP_PIXELTYPE, false, (int) original_pixel_type, "ICAP_PIXELTYPE");
            }
          }
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
    }

    /// <summary>
    /// Sets blank page discarding from the profile. -1 is the TWAIN TWBP_AUTO value and -2 turns
    /// the feature off.
    /// </summary>
    private void SetScannerAutoDiscardBlankPages(ScanProfileConfiguration scan_profile)
    {
      try
      {
        if (IsCapabilitySupported(CapabilityIds.ICAP_AUTODISCARDBLANKPAGES))
        {
          // Normally, -2 is presented as the "OFF" Value, but we have some legacy users with their own scanners that
          // use its reversed behaviour so if they want to keep their blank filtering, they'll just have to re-enter it
          // after upgrading
          int value_to_set = scan_profile.AutoDiscardBlankPages ? -1 : -2;

          // Each value is checked against the driver's list before it is sent, so a driver that
          // offers only one of the two values logs the other and leaves the capability unchanged.
          if (IsCapabilityEnumValueSupported(CapabilityIds.ICAP_AUTODISCARDBLANKPAGES, value_to_set))
          {
            SetScannerCapabilityValue(CapabilityIds.ICAP_AUTODISCARDBLANKPAGES, false, value_to_set,
              "ICAP_AUTODISCARDBLANKPAGES");
          }
          else
          {
            _logger.LogInformation($"Capability ICAP_AUTODISCARDBLANKPAGES does not support value: {value_to_set}");
          }
        }
        else
        {
          _logger.LogInformation("Capability ICAP_AUTODISCARDBLANKPAGES is not supported");
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
    }

    private void SetScannerImprinter(IScanContext scan_context, ScanProfileConfiguration scan_profile)
    {
      try
      {
        if (scan_profile.UseImprinter)
        {
          if (IsCapabilitySupported(CapabilityIds.CAP_PRINTER))
          {
            // Note: Device control profiles can contain place holders ${var},
            //       we expand the printer string to resolve the placeholders
            string printer_string_to_use = scan_context.ReplacePlaceholders(scan_profile.ImprinterString);

            // Enable printer
            int printer_id = Convert.ToInt32(GetCapabilityValueSingle((int)CapabilityIds.CAP_PRINTER));

            // The imprinter string has its placeholders expanded first. The current CAP_PRINTER
            // value is then read as the printer id, and the profile's vertical offset is converted
            // to float for the printer setters.
            SetPrinterCapabilities(
              printer_id,
              true,
              printer_string_to_use,
              Convert.ToSingle(scan_profile.ImprinterVerticalOffset));
          }
          else
          {
            _logger.LogWarning("Scanner does not support imprinter capabilites");
          }
        }
        else
        {
          // When the imprinter is off, a supported CAP_PRINTER is still disabled explicitly, with
          // an empty string and zero offset. An unsupported one is left alone without a warning.
          if (IsCapabilitySupported(CapabilityIds.CAP_PRINTER))
          {
            int printer_id = Convert.ToInt32(GetCapabilityValueSingle((int)CapabilityIds.CAP_PRINTER));

            // Disable printer
            SetPrinterCapabilities(
              printer_id,
              false,
              string.Empty,
              0);
          }
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
    }

    /// <summary>
    /// Returns false only when an exception is thrown. An unsupported endorser, index, mode, offset
    /// or string capability is just logged, and the result is still true.
    /// </summary>
    private bool SetPrinterCapabilities(int printer_id, bool enable_printer, string printer_string,
      float vertical_offset)
    {
      try
      {
        // The enable flag is written for both enable and disable. On disable it is the only
        // capability written; all the remaining settings apply only when enabling.
        SetScannerCapabilityValue(CapabilityIds.CAP_PRINTERENABLED, true, enable_printer ? 1 : 0,
          "CAP_PRINTERENABLED");

        if (enable_printer)
        {
          if (IsCapabilitySupported(CapabilityIds.CAP_ENDORSER))
          {
            SetScannerCapabilityValue(CapabilityIds.CAP_ENDORSER, false, 1,
              "CAP_ENDORSER");
          }
          else
          {
            _logger.LogInformation("Capability CAP_ENDORSER is not supported");
          }

          if (IsCapabilitySupported(CapabilityIds.CAP_PRINTERINDEX))
          {
            SetScannerCapabilityValue(CapabilityIds.CAP_PRINTERINDEX, false, 0, "CAP_PRINTERINDEX");
          }
          else
          {
            _logger.LogInformation("Capability CAP_PRINTERINDEX is not supported");
          }

          if (IsCapabilitySupported(CapabilityIds.CAP_PRINTERMODE))
          {
            SetScannerCapabilityValue(CapabilityIds.CAP_PRINTERMODE, false, 0,
              "CAP_PRINTERMODE");
          }
          else
          {
            _logger.LogInformation("Capability CAP_PRINTERMODE is not supported");
          }

          // Velneto i-series takes the offset through its own vendor position capability in place of
          // CAP_PRINTERVERTICALOFFSET.
          if (_scannerOverrides.IsVelnetoISeries)
          {
            if (IsCapabilitySupported(VELNETO_CAP_PRINTERPOSITION))
            {
              SetScannerCapabilityValue(VELNETO_CAP_PRINTERPOSITION, false, vertical_offset,
                "CAP_PRINTERPOSITION");
            }
            else
            {
              _logger.LogInformation("Capability CAP_PRINTERPOSITION is not supported");
            }
          }
          else
          {
            if (IsCapabilitySupported(CapabilityIds.CAP_PRINTERVERTICALOFFSET))
            {
              SetScannerCapabilityValue(CapabilityIds.CAP_PRINTERVERTICALOFFSET, false, vertical_offset,
                "CAP_PRINTERVERTICALOFFSET");
            }
            else
            {
              _logger.LogInformation("Capability CAP_PRINTERVERTICALOFFSET is not supported");
            }
          }

          // The string goes last, after endorser, index 0, mode 0 and the offset, which is routed
          // to the vendor position capability or the standard vertical offset depending on
          // IsVelnetoISeries.
          if (IsCapabilitySupported(CapabilityIds.CAP_PRINTERSTRING))
          {
            SetScannerCapabilityStringValue(CapabilityIds.CAP_PRINTERSTRING, false, printer_string, "CAP_PRINTERSTRING");
          }
          else
          {
            _logger.LogInformation("Capability CAP_PRINTERSTRING is not supported");
          }
        }

        return true;
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
        return false;
      }
    }

    /// <summary>
    /// Applies profile entries of the form "id=value" as raw capability writes. Example: "4100=1.5"
    /// sends the number 1.5 to capability 4100, while "4101=${x}" fails the float parse and is sent
    /// as a string after placeholder expansion.
    /// </summary>
    private void SetSettingsViaCapabilities(IScanContext scan_context, ScanProfileConfiguration scan_profile)
    {
      try
      {
        // Note: Device control profiles can contain place holders ${var},
        //       we expand the result string to resolve the placeholders
        List<string> custom_caps = scan_profile.TwainCustomCapabilities ?? new List<string>();

        foreach (string custom_cap in custom_caps)
        {
          // Each entry must contain "="; otherwise split_result[1] throws, the outer catch logs
          // it, and the remaining entries are not applied. Anything after a second "=" is dropped,
          // because only the first two parts are read.
          string[] split_result = custom_cap.Split(new string[] {"="}, StringSplitOptions.None);

          // An id that does not parse as an integer becomes 0 and is still sent as capability 0.
          if (!Int32.TryParse(split_result[0], out int capability_id))
            capability_id = 0;

          // Capability 4099 is skipped, as the log message says it is read only.
          if (capability_id == 4099)
          {
             _logger.LogInformation("Skipping request to set Custom CAP 4099, its read only");
          }
          else
          {
            // float.TryParse uses the current culture, so whether a value such as "1,5" parses as
            // a number depends on the machine's regional settings. Placeholders are not expanded
            // before this numeric test.
            if (float.TryParse(split_result[1], out float config_value))
            {
              SetScannerCapabilityValue(capability_id, true, config_value, "CUSTOM CAP: " + capability_id);
            }
            else
            {
              string str_config_value = scan_context.ReplacePlaceholders(split_result[1]);
              SetScannerCapabilityStringValue(capability_id, true, str_config_value, "CUSTOM CAP: " + capability_id);
            }
          }
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
    }

    /// <summary>
    /// Edits the driver's custom data source blob. It reads the blob into a temporary file,
    /// converts it to INI, applies each profile override, converts it back, and sends it to the
    /// driver. It returns early, having changed nothing, when CurrentScannerSupportsCustomDSData
    /// reports no support.
    /// </summary>
    private void SetSettingsViaCustomDSData(IScanContext scan_context, ScanProfileConfiguration scan_profile)
    {
      try
      {
        if (!CurrentScannerSupportsCustomDSData())
        {
          _logger.LogInformation($"Scanner is not TWAIN 2.0 compliant. Exiting SetSettingsViaCustomDSData().");
          return;
        }

        // Any file already at the generated path is removed before the driver writes its data
        // there, so the conversion reads only what the driver produced.
        string tmp_customd_sdata_cap_file = _scanContext.GenerateTempFilePath("ini");
        new LoggedSafeFileDeleter(_logger).Delete(tmp_customd_sdata_cap_file);

        _logger.LogInformation("Reading CUSTOMDSDATA values from the scanner driver");
        _twainDevice.GetCustomDataSourceData(tmp_customd_sdata_cap_file);

        // The nested finally blocks delete the temporary files even when conversion or writing
        // throws. The inner block removes the INI file and the outer one removes the file held in
        // tmp_customd_sdata_cap_file.
        try
        {
          // Convert a CUSTOMDSDATA format file into an INI compatible format
          string tmp_customd_sdata_ini = ConvertCustomDSDATAToIniFileFormat(scan_context, _scannerName, tmp_customd_sdata_cap_file);

          // Load the converted INI file into an IniFile object
          IniFile ini_file = new IniFile(tmp_customd_sdata_ini, _logger);

          try
          {
            // Note: Device control profiles can contain place holders ${var},
            //       we expand the result string to resolve the placeholders
            List<string> custom_ds_caps = scan_profile.TwainCustomDataSettings ?? new List<string>();

            // Entries take the form "[Section]Key=Value". Example: "[Scan]Mode=${m}" splits on "]"
            // into "[Scan" and "Mode=${m}", giving section "Scan", key "Mode" and the value with
            // placeholders expanded. An entry without "]" or "=" throws, and because the
            // write-back comes after the loop, none of the edits reach the driver.
            foreach (string custom_ds_cap in custom_ds_caps)
            {
              string[] split_result = custom_ds_cap.Split(new string[] { "]" }, StringSplitOptions.None);

              string section_name = split_result[0].Replace("[", String.Empty);

              string[] key_value = split_result[1].Split(new string[] { "=" }, StringSplitOptions.None);

              string key_name = key_value[0];
              string value_string = scan_context.ReplacePlaceholders(key_value[1]);

              ini_file.SetProperty(section_name, key_name, value_string);
            }

            // The edited INI is converted back, and the resulting path replaces
            // tmp_customd_sdata_cap_file before it is sent. That new path is therefore the one the
            // outer finally deletes.
            _logger.LogInformation("Writing CUSTOMDSDATA changes back to the scanner driver");
            tmp_customd_sdata_cap_file = ConvertIniFileFormatToCUSTOMDSDATA(scan_context, _scannerName, tmp_customd_sdata_ini);
            _twainDevice.SetCustomDataSourceData(tmp_customd_sdata_cap_file);
          }
          finally
          {
            new LoggedSafeFileDeleter(_logger).Delete(tmp_customd_sdata_ini);
          }
        }
        finally
        {
          new LoggedSafeFileDeleter(_logger).Delete(tmp_customd_sdata_cap_file);
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
    }

    /// <summary>
    /// Checks auto colour support using the first matching _scannerOverrides flag, in this fixed
    /// order: CanonDr, PaperStream, FiSeries, VelnetoISeries, EpsonSupported. A scanner carrying
    /// several flags gets only the first check. Scanners with none of these flags fall back to the
    /// standard capability.
    /// </summary>
    private bool CurrentScannerSupportsAutoColour()
    {
      if (_scannerOverrides.IsCanonDrSeries)
      {
        return IsCapabilityEnumValueSupported(CANON_ICAP_AUTO_COLOUR, 1);
      }
      
      if (_scannerOverrides.IsFujitsuPaperStreamIpDriver)
      {
        // For PaperStream drivers, support means the mode capability lists 3.0, the same value
        // SetFujitsuScannerAutoColourDetection sends for AUTO_GRAY.
        return IsCapabilityEnumValueSupported(FUJITSU_ICAP_AUTOCOLOURMODE, 3.0f);
      }

      if (_scannerOverrides.IsFujitsuFiSeries)
      {
        // FiSeries support is decided from the scanner name, not from any capability. IsMatch
        // finds the pattern anywhere in the name and ignores case, so a name containing "fi-6130"
        // with extra text on either side still matches.
        return Regex.IsMatch(this._scannerName, @"FI-(6110|6130|6230|6140|6240|6670|6770|5900C)",
          RegexOptions.IgnoreCase);
      }

      if (_scannerOverrides.IsVelnetoISeries)
      {
        return IsCapabilityEnumValueSupported(VELNETO_ICAP_AUTOCOLOUR, 1.0f);
      }

      if (_scannerOverrides.IsEpsonSupportedSeries)
      {
        return IsCapabilityEnumValueSupported(EPSON_ICAP_TWAIN_SUPPORT_LEVEL, 1.0f);
      }

      return IsCapabilityEnumValueSupported(CapabilityIds.ICAP_AUTOMATICCOLORENABLED, 1.0f);
    }
 
    /// <summary>
    /// Reports whether ICAP_SUPPORTEDSIZES lists the given size. The result is false when the
    /// capability is unsupported, when the lookup throws, or when the list is null, which is
    /// treated as empty.
    /// </summary>
    private bool CurrentScannerSupportsPaperSize(SupportedSizes paper_size)
    {
      try
      {
        if (IsCapabilitySupported(CapabilityIds.ICAP_SUPPORTEDSIZES))
        {
          _logger.LogDebug("Detecting if scanner supports size {size}", paper_size);

          // Each float is truncated to int before it is compared with the enum's numeric value, so
          // 3.0 matches a size whose value is 3.
          return (GetCapabilityValues(CapabilityIds.ICAP_SUPPORTEDSIZES) ?? Array.Empty<float>()).Any(size_value =>
            (int) (size_value) == (int) paper_size);
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }

      return false;
    }

    /// <summary>
    /// Enum values below 100 are cast straight across, so a value of 5 becomes SupportedSizes value
    /// 5. Any value of 100 or more becomes TWSS_NONE.
    /// </summary>
    private static SupportedSizes PaperSizeToTwainProSupporedSize(PaperSizes paper_details_size)
    {
      // Note: If paper size is a custom size, we want to return SupportedSizes.TWSS_NONE, so
      //       that the scanner can determine if we need to set a custom size by glass area/dimensions
      // AND that we can scan at a smaller, indexed paper size, as well as TWSS_NONE, scan the largest glass area.
      return (int) paper_details_size < 100 ? (SupportedSizes) paper_details_size : SupportedSizes.TWSS_NONE;
    }

    /// <summary>
    /// Returns the left offset that centres the paper on the glass. Example: glass 8.5 and paper
    /// 8.0 give (8.5 - 8.0) / 2 = 0.25. Paper as wide as or wider than the glass, or a glass width
    /// of 0, gives 0.01 instead. When needs_width_offset is false the result is 0.
    /// </summary>
    private double GetScanWidthOffset(bool needs_width_offset, double glass_width, double paper_width)
    {
      double dblWidthOffset;

      if (needs_width_offset)
      {
        if (glass_width != 0)
        {
          dblWidthOffset = ((glass_width - paper_width) / 2);

          // Mono mode offset needed
          if (dblWidthOffset <= 0)
            dblWidthOffset = 0.01;
        }
        else
        {
          dblWidthOffset = 0.01;
        }
      }
      else
      {
        dblWidthOffset = 0;
      }

      _logger.LogInformation("Widthoffset = " + dblWidthOffset);
      return dblWidthOffset;
    }

    /// <summary>
    /// Applies the image layout and returns true on success. IsVelnetoISeries and
    /// IsFujitsuPaperStreamIpDriver delegate to their own custom size setters and return those
    /// results unchanged. Any other scanner has the layout rounded and cropped here, and an
    /// exception gives false.
    /// </summary>
    private bool SetImageLayout(RectangleF image_layout, RectangleF glass_area)
    {
      try
      {
        // Velneto i-series and Fujitsu PaperStream drivers set custom sizes their own way and skip
        // the rounding and cropping below.
        if (_scannerOverrides.IsVelnetoISeries)
        {
          return this.SetVelnetoScannerCustomPaperSize(image_layout);
        }

        if (_scannerOverrides.IsFujitsuPaperStreamIpDriver)
        {
          return this.SetFujitsuScannerCustomPaperSize(image_layout, glass_area);
        }

        // Rounding happens before the bounds check, so the comparison with the glass uses the
        // rounded edges.
        image_layout = ApplyRoundingToImageLayout(image_layout, 2);

        // Check that the scan area is within bounds and adjust if needed
        if (image_layout.Right > glass_area.Right || image_layout.Bottom > glass_area.Bottom)
        {
          if (image_layout.Right > glass_area.Right)
          {
            _logger.LogWarning($"Paper layout width is outside glass boundary: LayoutRight={image_layout.Right:0.000} GlassWidth={glass_area.Width:0.000}");
          }

          if (image_layout.Bottom > glass_area.Bottom)
          {
            _logger.LogWarning($"Paper layout length is outside glass boundary: LayoutBottom={image_layout.Bottom:0.000} exceeds GlassHeight={glass_area.Height:0.000}");
          }

          _logger.LogInformation($"Cropping image layout to fit glass area");

          // Only the right and bottom edges trigger cropping. Example: layout (0,0,9,12) on glass
          // (0,0,8.5,14) has Right 9 > 8.5, and Intersect gives (0,0,8.5,12).
          image_layout = RectangleF.Intersect(image_layout, glass_area);
          _logger.LogInformation($"Cropped image layout = {image_layout}");
        }

        _twainDevice.ImageLayout = image_layout;
        return true;
      }
      catch (TwainException tex)
      {
        _exceptionLogger.Log(tex);
      }
      catch (TwainProException ex)
      {
        _exceptionLogger.Log(ex);
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }

      return false;
    }

    ///  <summary>
    ///     Updates the Twain Halftone Capability with the desired halftone
    ///     if the halftone exists.
    ///  </summary>
    private bool SetHalftones(PixelType pixel_type, string halftone_name)
    {
      try
      {
        // Acts only for TWPT_BW with a name that is non-empty and not "(NONE)" in any case. Every
        // other input returns false without touching the scanner, so false does not always mean
        // failure.
        if ((pixel_type == PixelType.TWPT_BW) && ((!string.IsNullOrEmpty(halftone_name))) &&
            (!string.Equals(halftone_name, "(NONE)", StringComparison.CurrentCultureIgnoreCase)))
        {
          if (IsCapabilitySupported(CapabilityIds.ICAP_HALFTONES))
          {
            // The ATP name is remapped to the label the Velneto i-series driver lists.
            if (_scannerOverrides.IsVelnetoISeries &&
                string.Equals(halftone_name, "Adaptive Thresholding (ATP)", StringComparison.CurrentCultureIgnoreCase))
            {
              halftone_name = "Auto ATP";
            }

            // A null list is treated as empty, so the loop is skipped and the not-supported
            // warning is logged.
            var halftones = GetCapabilityStringValues(CapabilityIds.ICAP_HALFTONES) ?? Array.Empty<string>();
            for (int i = 0; i < halftones.Count(); i++)
            {
              _logger.LogDebug($"Halftone #{i + 1} = {halftones[i]}");

              // The driver's list is matched ignoring case, but the requested name is what gets
              // sent, not the driver's own spelling of the entry.
              if (string.Equals(halftone_name, halftones[i], StringComparison.CurrentCultureIgnoreCase))
              {
                SetScannerCapabilityStringValue(CapabilityIds.ICAP_HALFTONES, true, halftone_name, "ICAP_HALFTONES");
                return true;
              }
            }

            _logger.LogWarning("Halftone setting " + halftone_name + " is not supported by this scanner");
          }
          else
          {
            _logger.LogWarning("Capability ICAP_HALFTONES is not supported");
          }
        }
      }
      catch(Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }

      return false;
    }

    /// <summary>
    /// Sets the bit depth for the pixel type, trying a preferred depth and then one fallback.
    /// Example: GRAY tries 8 and then 4, and RGB tries 24 and then 8. TWPT_PALETTE and any other
    /// type match no case and return false without a log.
    /// </summary>
    private bool SetScannerBitDepth(PixelType pixel_type)
    {
      try
      {
        switch (pixel_type)
        {
          case PixelType.TWPT_BW:
          {
            // ICAP_BITDEPTH is not set for black & white: some drivers returning 0 (auto) for these calls
            // prevents scanning (eza 7756). Always return true as per ScanAPI.
            return true;
          }

          case PixelType.TWPT_GRAY:
          {
            if (IsCapabilityEnumValueSupported(CapabilityIds.ICAP_BITDEPTH, 8))
            {
              SetScannerCapabilityValue(CapabilityIds.ICAP_BITDEPTH, true, 8, "ICAP_BITDEPTH");
              return true;
            }

            // Fallback to 4
            if (IsCapabilityEnumValueSupported(CapabilityIds.ICAP_BITDEPTH, 4))
            {
              SetScannerCapabilityValue(CapabilityIds.ICAP_BITDEPTH, true, 4, "ICAP_BITDEPTH");
              return true;
            }

            // This warning names only the preferred depth, though the fallback was also rejected.
            _logger.LogWarning("Scanner bit depth 8bpp is not supported");
            break;
          }

          case PixelType.TWPT_RGB:
          {
            if (IsCapabilityEnumValueSupported(CapabilityIds.ICAP_BITDEPTH, 24))
            {
              SetScannerCapabilityValue(CapabilityIds.ICAP_BITDEPTH, true, 24, "ICAP_BITDEPTH");
              return true;
            }

            // Fallback to 8
            if (IsCapabilityEnumValueSupported(CapabilityIds.ICAP_BITDEPTH, 8))
            {
              SetScannerCapabilityValue(CapabilityIds.ICAP_BITDEPTH, true, 8, "ICAP_BITDEPTH");
              return true;
            }

            _logger.LogWarning("Scanner bit depth 24bpp is not supported");
            break;
          }
        }

      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }

      // Reached after a rejected fallback, after an exception, or for an unlisted pixel type.
      return false;
    }

    /// <summary>
    /// Detects an automatic document feeder through CAP_FEEDERENABLED, returning false when the
    /// capability is unsupported or an exception is thrown.
    /// </summary>
    private bool ScannerHasAutomaticDocumentFeeder()
    {
      try
      {
        bool scanner_has_ADF = false;

        if (IsCapabilitySupported(CapabilityIds.CAP_FEEDERENABLED))
        {
          // With a one-value container there is no list to inspect, so detection actually writes
          // true to the feeder. When that write succeeds, the scanner is left with the feeder
          // enabled.
          if (GetCapabilityValueType(CapabilityIds.CAP_FEEDERENABLED) == CapabilityContainerTypes.OneValue)
          {
            // Try setting the feeder to enabled, if it succeeds, assume the scanner has an ADF
            scanner_has_ADF = TrySetCapabilityValue(CapabilityIds.CAP_FEEDERENABLED, (int)BeltafenBool.True);
          }
          else
          {
            // With any other container type, the check only looks for True among the allowed
            // values and changes nothing.
            scanner_has_ADF = IsCapabilityEnumValueSupported(CapabilityIds.CAP_FEEDERENABLED, (int)BeltafenBool.True);
          }
        }

        _logger.LogInformation("Scanner has ADF = " + scanner_has_ADF);

        return scanner_has_ADF;
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
        return false;
      }
    }
  }
}
