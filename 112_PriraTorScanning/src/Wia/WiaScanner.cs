/*
 * Drives a WIA scanner through the IScanner contract. It lists devices by name and connects to
 * one, caching its name and document-handling capabilities. It then pushes colour, resolution,
 * paper extent, position, brightness and contrast onto the device and its first item. A transfer
 * loop saves each transfer to a temp file, hands every frame to the scan context, and stops on an
 * empty feeder, the page limit, a cancel or an error. SelectScannerByName or
 * ShowSelectScannerDialog must succeed before StartScanning, and _scanContext is shared by
 * StartScanning, the scan form, ScanBatch and OnPageScanned until a batch ends.
 */
using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WIA;
using CommonDialog = WIA.CommonDialog;

namespace PriraTor.Scanning.Wia;

public partial class WiaScanner : IScanner
{
    private const int FEEDER_LEFT_JUSTIFIED = 0;
    private const int FEEDER_CENTERED = 1;
    private const int FEEDER_RIGHT_JUSTIFIED = 2;

    /// <summary>
    /// Connected WIA device, null until a scanner is selected; ScanBatch and the property helpers
    /// dereference it with !, so calls made before selection throw inside their own try blocks.
    /// </summary>
    private Device? _scannerDevice;
    /// <summary>
    /// Cached name and capability flags, read once at connect time by GetScannerInfo and reset to a
    /// fresh instance at the start of SelectScannerByName.
    /// </summary>
    private WiaScannerDeviceInfo _scannerInfo;
    /// <summary>
    /// Set for the length of a batch; ShowScannerUI and OnPageScanned read it with !, and ScanBatch
    /// clears it in its finally block.
    /// </summary>
    private IScanContext? _scanContext;
    private bool _isDisposed;
    private readonly IFormTools _formTools;
    private readonly IUserNotificationService _userNotificationService;
    private readonly ILogger _logger;

    public WiaScanner(IFormTools form_tools, IUserNotificationService user_notification_service, ILogger logger)
    {
        _formTools = form_tools;
        _userNotificationService = user_notification_service;
        _logger = logger;
    }

    /// <summary>
    /// Reads the cached info rather than querying the device, so it reflects the last selection
    /// attempt.
    /// </summary>
    public string ScannerName => _scannerInfo.ScannerName;

    /// <summary>
    /// Releases the device COM object once; _isDisposed is set only after the release returns, so
    /// if FinalReleaseComObject throws, the error is logged and a later Dispose call tries again.
    /// </summary>
    public void Dispose()
    {
        try
        {
            if (!_isDisposed)
            {
                ReleaseComObject(_scannerDevice);
                _isDisposed = true;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    public void EnableDebugging(string log_file_path, bool new_value)
    {
        // Not implemented for WIA scanner
    }

    public string GetDefaultScannerName()
    {
        // Takes the first scanner in enumeration order; a failed enumeration (null) and an empty
        // device list both give an empty string, not null.
        return (GetScannerNames() ?? Array.Empty<string>()).FirstOrDefault() ?? string.Empty;
    }

    /// <summary>
    /// Returns null, not an empty array, when WIA enumeration throws; both callers in this class
    /// turn that into an empty list.
    /// </summary>
    private string[]? GetScannerNames()
    {
        // Declared outside the try so the finally block can release it even when construction or
        // enumeration throws.
        DeviceManager? device_manager = null;
        try
        {
            device_manager = new DeviceManager();
            var scanners = new List<string>();

            foreach (DeviceInfo info in device_manager.DeviceInfos)
            {
                // Only scanner-type devices are listed; other WIA device types are skipped.
                if (info.Type == WiaDeviceType.ScannerDeviceType)
                {
                    var property = GetProperty(info.Properties, PropertyIds.WIA_DIP_DEV_NAME);
                    // A device without a name property contributes an empty string, so the list
                    // keeps one entry per scanner even when names are missing.
                    string name = (string?)property?.Value ?? string.Empty;
                    scanners.Add(name);
                }
            }

            return scanners.ToArray();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return null;
        }
        finally
        {
            ReleaseComObject(device_manager);
        }
    }

    /// <summary>
    /// Connects from scratch: it releases any current device, resets the cached info, then connects
    /// to the first scanner whose name matches case-insensitively; scan_profile is not read and
    /// user_cancelled stays false in this method.
    /// </summary>
    public bool SelectScannerByName(string scanner_name,
                                    ScanProfileConfiguration scan_profile,
                                    out bool user_cancelled,
                                    out string error_message)
    {
        DeviceManager? device_manager = null;
        error_message = string.Empty;
        user_cancelled = false;

        try
        {
            // The previous device is released before the search starts, so after a failed lookup
            // the old connection is not kept.
            ReleaseComObject(_scannerDevice);
            _scannerInfo = new WiaScannerDeviceInfo();

            device_manager = new DeviceManager();

            foreach (DeviceInfo info in device_manager.DeviceInfos)
            {
                if (info.Type == WiaDeviceType.ScannerDeviceType)
                {
                    var property = GetProperty(info.Properties, PropertyIds.WIA_DIP_DEV_NAME);
                    // A missing name property gives an empty string, which can only match an empty
                    // scanner_name.
                    string? name = property != null ? (string?)property.Value : string.Empty;

                    // Compare with ignoreCase true, so "Scanner A" matches "scanner a"; if two
                    // devices share a name, the first one enumerated wins.
                    if (string.Compare(name, scanner_name, true) == 0)
                    {
                        // The device's properties are read right after connecting, to fill the
                        // cached info used by capability reporting, source selection and paper
                        // sizing.
                        _scannerDevice = info.Connect();
                        _scannerInfo = GetScannerInfo(_scannerDevice);
                        return true;
                    }
                }
            }

            error_message = "Scanner not found";
            return false;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            error_message = ex.Message;
            return false;
        }
        finally
        {
            ReleaseComObject(device_manager);
        }
    }

    /// <summary>
    /// Looks up a property on the device (is_device_property true) or on its first item and returns
    /// the raw value. A false result covers both an absent property and a logged exception, so
    /// callers treat both as "not available" and keep their defaults.
    /// </summary>
    private bool GetPropertyValue(bool is_device_property,
                                  PropertyIds property_id,
                                  out object? value)
    {
        bool result = false;
        value = null;

        try
        {
            Property? property = null;
            if (is_device_property)
            {
                _logger.LogDebug("Getting property '{PropertyId}' from device properties", property_id.ToString());
                property = GetProperty(_scannerDevice!.Properties, property_id);
            }
            else
            {
                _logger.LogDebug("Getting property '{PropertyId}' from item properties", property_id.ToString());
                // WIA item collections are 1-based, so Items[1] is the first item, the same one
                // ScanBatch transfers from.
                property = GetProperty(_scannerDevice!.Items[1].Properties, property_id);
            }

            if (property != null)
            {
                value = property.Value;
                result = true;
            }
        }
        catch (COMException ex)
        {
            _logger.LogError("{ex}", ex);
            result = false;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Runs one transfer session: it checks the device's document-handling status, then repeatedly
    /// calls ShowTransfer on the first item, saves each result to a temp file and passes every
    /// frame to OnPageScanned, collecting one ScannedPage per frame. The pages collected so far are
    /// returned with every outcome, errors included.
    /// </summary>
    private (ScannerResult, List<ScannedPage>) ScanBatch(string target_folder, IScanContext scan_context, int pages_to_scan)
    {
        // Set true only after a completed feeder round and cleared again after the next transfer;
        // it decides whether a non-COM exception is reported as an error or dropped.
        bool result = false;
        _scanContext = scan_context;
        ImageFile? image_file = null;
        CommonDialog? common_dialog = null;
        WIA.Item? scanner_item = null;
        List<ScannedPage> scanned_pages = new List<ScannedPage>();

        try
        {
            bool do_scanning = true;
            // Status and selection are read as raw values and cast through object to the flag
            // enums; if either property is missing, the ! dereference throws and the outer catch
            // reports ScannerError.
            DocumentHandlingStatus document_handling_status = (DocumentHandlingStatus)(object)GetProperty(_scannerDevice!.Properties, PropertyIds.WIA_DPS_DOCUMENT_HANDLING_STATUS)!.Value;
            DocumentHandlingSelect document_handling_select = (DocumentHandlingSelect)(object)GetProperty(_scannerDevice!.Properties, PropertyIds.WIA_DPS_DOCUMENT_HANDLING_SELECT)!.Value;

            // Fault checks run in this order: feeder path cover, flatbed cover, paper jam, empty
            // feeder. The first match ends the batch before any transfer, and only a jam maps to
            // PaperJam.
            if ((document_handling_status & DocumentHandlingStatus.PATH_COVER_UP) == DocumentHandlingStatus.PATH_COVER_UP)
            {
                _userNotificationService.LogWarningAndShowUser("Feeder cover is open", "WIA Error");
                return (ScannerResult.ScannerError, scanned_pages);
            }

            if ((document_handling_status & DocumentHandlingStatus.FLAT_COVER_UP) == DocumentHandlingStatus.FLAT_COVER_UP)
            {
                _userNotificationService.LogWarningAndShowUser("Flatbed cover is open", "WIA Error");
                return (ScannerResult.ScannerError, scanned_pages);
            }

            if ((document_handling_status & DocumentHandlingStatus.PAPER_JAM) == DocumentHandlingStatus.PAPER_JAM)
            {
                _userNotificationService.LogWarningAndShowUser("Paper jam detected", "WIA Error");
                return (ScannerResult.PaperJam, scanned_pages);
            }

            // An empty feeder is an error only when the feeder is the selected source; for a
            // flatbed source FEED_READY is not consulted.
            if ((document_handling_select & DocumentHandlingSelect.FEEDER) == DocumentHandlingSelect.FEEDER &&
                (document_handling_status & DocumentHandlingStatus.FEED_READY) != DocumentHandlingStatus.FEED_READY)
            {
                _userNotificationService.LogWarningAndShowUser("No paper loaded in feeder", "WIA Error");
                return (ScannerResult.ScannerError, scanned_pages);
            }

            // The first (1-based) item is the one every transfer in the batch uses.
            scanner_item = _scannerDevice!.Items[1];
            common_dialog = new CommonDialog();

            // page_number runs across all transfers in the batch, so two 3-frame transfers give
            // pages 1 to 6.
            int page_number = 0;
            while (do_scanning)
            {
                try
                {
                    _logger.LogDebug("Calling ShowTransfer");
                    // The preferred format is looked up again for every transfer. With CancelError
                    // true, a cancel in the WIA transfer UI throws a COMException, which the outer
                    // handler reports as ScannerError.
                    image_file = (ImageFile)common_dialog.ShowTransfer(scanner_item!, GetPreferredFormatID(scanner_item!), true);
                }
                catch (COMException ex) when (ex.ErrorCode == unchecked((int)0x80210003)) // WIA_ERROR_PAPER_EMPTY
                {
                    // If no more documents, Exception '80210003' thrown
                    // This is not an error, user has scanned all pages in the feeder
                    return (ScannerResult.Success, scanned_pages);
                }

                // Cleared for this round; result is true only between the end of a feeder round
                // and this point in the next one.
                result = false;

                // Frame count and extension are copied out because the COM object is released
                // before the frames are processed.
                int frame_count = image_file.FrameCount;
                string image_file_extension = image_file.FileExtension;
                // The temp path carries the extension WIA reported for this transfer.
                string temp_file_path = scan_context.GenerateTempFilePath(image_file_extension);
                // Any leftover file at the path is removed first, so SaveFile writes to a fresh
                // path.
                new LoggedSafeFileDeleter(_logger).Delete(temp_file_path);

                _logger.LogDebug("Saving image file to {temp_file_path}", temp_file_path);

                image_file.SaveFile(temp_file_path);

                try
                {
                    // The ImageFile object holds a read lock on the file so we have to release it before we can read the file
                    ReleaseComObject(image_file);
                    _logger.LogDebug("FrameCount=" + frame_count);

                    // Frames are numbered from 1 and passed unchanged to OnPageScanned as the
                    // source page number; a multi-frame file yields one ScannedPage per frame.
                    for (int frame_number = 1; frame_number <= frame_count; ++frame_number)
                    {
                        page_number += 1;
                        var scanned_page = new ScannedPage(target_folder, page_number, image_file_extension);

                        bool cancel = false;
                        // OnPageScanned rethrows on failure, which skips the Add below, so the
                        // failing page is not returned and the outer catch reports ScannerError.
                        OnPageScanned(temp_file_path, frame_number, scanned_page.Info, out cancel);
                        // The page is added before the cancel check, so a cancelled batch still
                        // returns the page just saved.
                        scanned_pages.Add(scanned_page);

                        if (cancel)
                        {
                            _logger.LogInformation("User cancelled scan");
                            return (ScannerResult.UserCancelled, scanned_pages);
                        }

                        // A pages_to_scan of zero or less means no limit; with 2, the batch
                        // returns right after page 2, even mid-file, and later frames are not
                        // processed.
                        if (pages_to_scan > 0 && page_number >= pages_to_scan)
                        {
                            _logger.LogInformation($"Finished scanning {pages_to_scan} pages");
                            return (ScannerResult.Success, scanned_pages);
                        }
                    }
                }
                finally
                {
                    // The temp file is deleted on every exit from the frame loop, including the
                    // early returns for cancel and page limit.
                    new LoggedSafeFileDeleter(_logger).Delete(temp_file_path);
                }

                // Refresh vars
                document_handling_select = (DocumentHandlingSelect)(object)GetProperty(_scannerDevice.Properties, PropertyIds.WIA_DPS_DOCUMENT_HANDLING_SELECT)!.Value;
                document_handling_status = (DocumentHandlingStatus)(object)GetProperty(_scannerDevice.Properties, PropertyIds.WIA_DPS_DOCUMENT_HANDLING_STATUS)!.Value;

                // The loop continues only for a feeder source whose refreshed status still reports
                // FEED_READY. A flatbed source stops after one transfer. A feeder that runs dry
                // may instead end the loop through the paper-empty error from ShowTransfer.
                do_scanning = false;
                if ((document_handling_select & DocumentHandlingSelect.FEEDER) == DocumentHandlingSelect.FEEDER)
                {
                    do_scanning = (document_handling_status & DocumentHandlingStatus.FEED_READY) == DocumentHandlingStatus.FEED_READY;
                    result = true;
                }
            }
        }
        catch (COMException ex)
        {
            // Any COM failure, including a cancel in the WIA transfer UI, ends the batch as
            // ScannerError with the pages collected so far.
            _logger.LogError("{ex}", ex);
            return (ScannerResult.ScannerError, scanned_pages);
        }
        catch (Exception ex)
        {
            // With result true the exception is dropped and execution reaches the Success return
            // after finally; this only happens for a failure in the ShowTransfer call or its cast
            // after a completed feeder round.
            if (!result)
            {
                _logger.LogError("{ex}", ex);
                return (ScannerResult.ScannerError, scanned_pages);
            }
        }
        finally
        {
            // Runs for every return above: the batch context is cleared and the item, dialog and
            // last image wrappers are released.
            _scanContext = null;
            ReleaseComObject(scanner_item);
            ReleaseComObject(common_dialog);
            ReleaseComObject(image_file);
        }

        // Reached when the loop ends normally (flatbed done or feeder no longer ready) or when the
        // catch dropped an exception while result was true.
        return (ScannerResult.Success, scanned_pages);
    }

    /// <summary>
    /// Loads one frame from the temp file, optionally rotates it, corrects its resolution, saves it
    /// to the page's final location and then notifies the context. Errors are logged and rethrown
    /// so that ScanBatch ends the batch.
    /// </summary>
    private void OnPageScanned(string source_file_path, int source_page_number, ScannedPageInfo scan_page_info, out bool cancel)
    {
        cancel = default;

        try
        {
            _logger.LogDebug($"Loading scanned image {source_page_number} from file {source_file_path}");
            using (IScannedImage scanned_image = _scanContext!.ImageFactory.FromFile(source_file_path, source_page_number))
            {
                if (_scanContext.DuplexFlipRearPage)
                {
                    // The parity uses the batch-wide page number, so page 1 stays upright, page 2
                    // is rotated, page 3 stays upright, and so on.
                    if ((scan_page_info.PageNumber % 2) == 0)
                    {
                        scanned_image.Rotate180();
                    }
                }

                // Some scanners don't report the res correctly after rotating the image
                int res = _scanContext.LastImageResolution;
                // The resolution is passed by ref and written back to the context, so each page's
                // correction starts from the value carried over from earlier pages in the batch.
                new ScanningUtil(_logger).FixScannedImageResUnits(scanned_image, false, ref res);
                _scanContext.LastImageResolution = res;

                // Saved before PageScanned is called, so the context is notified only once the
                // page file exists at its Location.
                scanned_image.Save(scan_page_info.Location);

                _scanContext.PageScanned(scan_page_info);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            throw;
        }
    }

    /// <summary>
    /// Linear, case-insensitive search over the item's supported format IDs; each entry is cast to
    /// string, and an exception from that cast is caught by GetPreferredFormatID.
    /// </summary>
    private bool FormatExists(WIA.Item item, string format_id)
    {
        foreach (object format in item.Formats)
        {
            if (string.Compare((string)format, format_id, true) == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Picks the first supported format in the fixed order TIFF, JPEG, BMP, PNG, GIF, as the log
    /// messages name them. If none is supported or the search throws, the finally block forces the
    /// TIFF ID, so a format ID is always returned.
    /// </summary>
    private string GetPreferredFormatID(WIA.Item item)
    {
        // That's TIFF by default
        string result = "{B96B3CB1-0728-11D3-9D7B-0000F81EF32E}";
        // found_favourite short-circuits the later checks so the earliest supported format wins;
        // an item offering JPEG and PNG yields JPEG.
        bool found_favourite = false;
        try
        {
            // If format ID exists, that's the one who will be used (otherwise we are defaulting to TIFF)
            if (!found_favourite && FormatExists(item, "{B96B3CB1-0728-11D3-9D7B-0000F81EF32E}"))
            {
                _logger.LogInformation("Using scan format TIFF");
                result = "{B96B3CB1-0728-11D3-9D7B-0000F81EF32E}";
                found_favourite = true;
            }

            if (!found_favourite && FormatExists(item, "{B96B3CAE-0728-11D3-9D7B-0000F81EF32E}"))
            {
                _logger.LogInformation("Using scan format JPEG");
                result = "{B96B3CAE-0728-11D3-9D7B-0000F81EF32E}";
                found_favourite = true;
            }

            if (!found_favourite && FormatExists(item, "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}"))
            {
                _logger.LogInformation("Using scan format BMP");
                result = "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}";
                found_favourite = true;
            }

            if (!found_favourite && FormatExists(item, "{B96B3CAF-0728-11D3-9D7B-0000F81EF32E}"))
            {
                _logger.LogInformation("Using scan format PNG");
                result = "{B96B3CAF-0728-11D3-9D7B-0000F81EF32E}";
                found_favourite = true;
            }

            if (!found_favourite && FormatExists(item, "{B96B3CB0-0728-11D3-9D7B-0000F81EF32E}"))
            {
                _logger.LogInformation("Using scan format GIF");
                result = "{B96B3CB0-0728-11D3-9D7B-0000F81EF32E}";
                found_favourite = true;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            // The finally block also runs after the catch, so an exception while checking JPEG
            // after TIFF was missing still yields TIFF.
            if (!found_favourite)
            {
                _logger.LogInformation("Defaulting to scan format TIFF");
                result = "{B96B3CB1-0728-11D3-9D7B-0000F81EF32E}";
            }
        }

        return result;
    }

    /// <summary>
    /// Compares each numeric PropertyID with the enum's value and returns the first match; null
    /// means the collection lacks the property, and callers map that to defaults or "unsupported".
    /// </summary>
    private Property? GetProperty(Properties properties, PropertyIds property_id)
    {
        foreach (WIA.Property property_object in properties)
        {
            if (property_object.PropertyID == (int)property_id)
            {
                _logger.LogDebug("Found property: " + property_object.Name);
                return property_object;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds the cached description from device properties. Missing text properties become empty
    /// strings, and a missing capabilities property becomes 0, so all five capability flags come
    /// out false. An exception part-way keeps the fields set so far and leaves the rest at their
    /// defaults.
    /// </summary>
    private WiaScannerDeviceInfo GetScannerInfo(WIA.Device device_info)
    {
        var scanner_info = new WiaScannerDeviceInfo();
        try
        {
            Property? property = null;

            property = GetProperty(device_info.Properties, PropertyIds.WIA_DIP_DEV_ID);
            scanner_info.DeviceId = property != null ? (string)property.Value : string.Empty;

            property = GetProperty(device_info.Properties, PropertyIds.WIA_DIP_VEND_DESC);
            scanner_info.VendorDescription = property != null ? (string?)property.Value : string.Empty;

            property = GetProperty(device_info.Properties, PropertyIds.WIA_DIP_DEV_NAME);
            scanner_info.ScannerName = property != null ? (string?)property.Value : string.Empty;

            property = GetProperty(device_info.Properties, PropertyIds.WIA_DPS_DOCUMENT_HANDLING_CAPABILITIES);
            // Each flag is a bit test: a value carrying FEED and DUP but not FLAT gives HasAdf and
            // DuplexSupported true and HasFlatbed false.
            DocumentHandlingCapabilities document_handling_capabilities = property != null ? (DocumentHandlingCapabilities)property.Value : 0;
            scanner_info.HasAdf = (document_handling_capabilities & DocumentHandlingCapabilities.FEED) == DocumentHandlingCapabilities.FEED;
            scanner_info.HasFlatbed = (document_handling_capabilities & DocumentHandlingCapabilities.FLAT) == DocumentHandlingCapabilities.FLAT;
            scanner_info.DuplexSupported = (document_handling_capabilities & DocumentHandlingCapabilities.DUP) == DocumentHandlingCapabilities.DUP;
            scanner_info.HasAdfDetect = (document_handling_capabilities & DocumentHandlingCapabilities.DETECT_FEED) == DocumentHandlingCapabilities.DETECT_FEED;
            scanner_info.HasFlatbedDetect = (document_handling_capabilities & DocumentHandlingCapabilities.DETECT_FLAT) == DocumentHandlingCapabilities.DETECT_FLAT;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return scanner_info;
    }

    /// <summary>
    /// FinalReleaseComObject drops every runtime reference on the wrapper at once, not just one, so
    /// the object must not be used again anywhere after this call.
    /// </summary>
    private void ReleaseComObject(object? com_object)
    {
        if (com_object != null)
        {
            // Release ref counter for the WIA Device manager object. Even if not directly referenced here, the reference counter raised into many places.
            Marshal.FinalReleaseComObject(com_object);
            com_object = null;
        }
    }

    /// <summary>
    /// Shows the scanner names in a chooser form and, on OK, connects through SelectScannerByName,
    /// passing back its result and out values; any other dialog result sets user_cancelled and
    /// returns false. A failed enumeration shows an empty list rather than an error.
    /// </summary>
    public bool ShowSelectScannerDialog(ScanProfileConfiguration scan_profile, IWin32Window owner, out bool user_cancelled, out string error_message)
    {
        user_cancelled = false;
        error_message = string.Empty;

        try
        {
            string[] scanner_names = GetScannerNames() ?? Array.Empty<string>();
            string selected_scanner_name;

            DialogResult dialog_result = _formTools.ShowChooseFromListForm("WIA Scanners",
                                                                         "Select an item",
                                                                         scanner_names,
                                                                         out selected_scanner_name,
                                                                         owner);

            if (dialog_result == DialogResult.OK)
            {
                _logger.LogDebug("User selected scanner: " + selected_scanner_name);
                return SelectScannerByName(selected_scanner_name, scan_profile, out user_cancelled, out error_message);
            }
            else
            {
                user_cancelled = true;
                return false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            error_message = ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Reports mostly fixed capabilities. Only the name, feeder and duplex come from the device, as
    /// cached at selection. Online is reported true, and bitonal, grayscale and colour are each
    /// reported with brightness and contrast but no threshold; scan_profile is not read.
    /// </summary>
    public bool ReadScannerCapabilities(ScanProfileConfiguration scan_profile, out ScannerDetails scanner_details)
    {
        scanner_details = new ScannerDetails();

        try
        {
            scanner_details.ScannerName = _scannerInfo.ScannerName;
            scanner_details.IsOnline = true;
            scanner_details.HasFeeder = _scannerInfo.HasAdf;
            scanner_details.SupportsDuplex = _scannerInfo.DuplexSupported;
            scanner_details.SupportsHalftones = false;
            scanner_details.SupportsAutoColour = false;
            scanner_details.SupportsAutoGrayscale = false;

            scanner_details.BitonalDetails.IsSupported = true;
            scanner_details.BitonalDetails.SupportsBrightness = true;
            scanner_details.BitonalDetails.SupportsContrast = true;
            scanner_details.BitonalDetails.SupportsThreshold = false;

            scanner_details.GrayscaleDetails.IsSupported = true;
            scanner_details.GrayscaleDetails.SupportsBrightness = true;
            scanner_details.GrayscaleDetails.SupportsContrast = true;
            scanner_details.GrayscaleDetails.SupportsThreshold = false;

            scanner_details.ColourDetails.IsSupported = true;
            scanner_details.ColourDetails.SupportsBrightness = true;
            scanner_details.ColourDetails.SupportsContrast = true;
            scanner_details.ColourDetails.SupportsThreshold = false;

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Entry point for a batch. Without UseTwainSettings it shows the WIA settings form and applies
    /// its choices; with it, it applies the stored profile. Either way it then runs ScanBatch, and
    /// configuration errors are logged inside the Configure methods without stopping the scan.
    /// </summary>
    public ScanBatchResult StartScanning(string target_folder,
                                         ScanProfileConfiguration scan_profile,
                                         IScanContext scan_context,
                                         int pages_to_scan,
                                         IWin32Window owner)
    {
        try
        {
            // Set before the form is shown because ShowScannerUI passes _scanContext to it.
            _scanContext = scan_context;
            if (!scan_profile.UseTwainSettings)
            {
                if (!ShowScannerUI(scan_profile, owner, out var basic_settings))
                {
                    _logger.LogInformation("User cancelled scanner dialog");
                    // Cancelling the settings form returns before any device property has been
                    // changed.
                    return new ScanBatchResult(ScannerResult.UserCancelled, Array.Empty<ScannedPage>(), null);
                }

                _logger.LogInformation("Calling ConfigureScannerWithBasicSettings");
                ConfigureScannerWithBasicSettings(scan_profile, basic_settings);
            }
            else
            {
                _logger.LogInformation("Calling ConfigureScanner");
                ConfigureScanner(scan_profile);
            }

            var scan_result = ScanBatch(target_folder, scan_context, pages_to_scan);
            var scanner_result = scan_result.Item1;
            var scanned_pages = scan_result.Item2;

            return new ScanBatchResult(scanner_result, scanned_pages, null);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return new ScanBatchResult(ScannerResult.ScannerError, Array.Empty<ScannedPage>(), null);
        }
    }

    /// <summary>
    /// Returns true only when the form returns OK; a cancelled form and an exception both return
    /// false, which StartScanning reports as a user cancel. The form fills scan_settings through
    /// ref, starting from a new default instance.
    /// </summary>
    private bool ShowScannerUI(ScanProfileConfiguration scan_profile, IWin32Window owner, out WiaBasicScanSettings scan_settings)
    {
        scan_settings = new WiaBasicScanSettings();

        try
        {
            _logger.LogInformation("Showing WIA Scan Form");

            using (var wia_scan_dialog = new WiaScan_Form(_logger))
            {
                var form_result = wia_scan_dialog.ShowWiaScanDialog(_scanContext!, _formTools, owner, _scannerInfo, ref scan_settings);
                if (form_result == DialogResult.OK)
                    return true;
                else
                    // User cancelled scan
                    return false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
        finally
        {
            _logger.LogInformation("WIA Scan Form Closed");
        }
    }

    /// <summary>
    /// Applies the form's choices in order: source, colour intent, resolution, paper extent and
    /// position, brightness, contrast. Extents and positions are computed in pixels from the same
    /// resolution. Landscape is not applied and the custom size is 0 by 0, and an exception
    /// reaching this catch skips the remaining settings.
    /// </summary>
    private void ConfigureScannerWithBasicSettings(ScanProfileConfiguration scan_profile, WiaBasicScanSettings scan_settings)
    {
        try
        {
            // Update the source
            SetScannerInputSource(scan_settings.Source);

            // Update colour type
            switch (scan_settings.ColourType)
            {
                // A ColourType outside these three cases matches nothing and leaves the device
                // intent as it was.
                case ColourTypes.Bitonal:
                    _logger.LogInformation("Setting scanner colour = Bitonal");
                    SetPropertyValue(false, PropertyIds.WIA_IPS_CUR_INTENT, ColourTypes.Bitonal);
                    break;

                case ColourTypes.Grayscale:
                    _logger.LogInformation("Setting scanner colour = Greyscale");
                    SetPropertyValue(false, PropertyIds.WIA_IPS_CUR_INTENT, ColourTypes.Grayscale);
                    break;

                case ColourTypes.Colour:
                    _logger.LogInformation("Setting scanner colour = Colour");
                    SetPropertyValue(false, PropertyIds.WIA_IPS_CUR_INTENT, ColourTypes.Colour);
                    break;
            }

            // Update the resolution
            _logger.LogInformation("Setting scanner resolution");

            SetPropertyValue(false, PropertyIds.WIA_IPS_XRES, scan_settings.Resolution);
            SetPropertyValue(false, PropertyIds.WIA_IPS_YRES, scan_settings.Resolution);

            // Update paper size & feeder offset
            var paper_utils = new StandardPaperSizes(_logger);
            var paper_details = paper_utils.GetPaperDetailsFromNameAllowingCustom(scan_settings.PaperSize, 0m, 0m);
            SetPaperSizeAndFeederOffset(scan_profile, scan_settings.Source, paper_details, false, scan_settings.Resolution);

            _logger.LogInformation("Setting scanner brightness");
            // Brightness and contrast are passed straight from the form, whereas ConfigureScanner
            // rescales profile values first.
            SetPropertyRangeValue(false, PropertyIds.WIA_IPS_BRIGHTNESS, scan_settings.Brightness);

            _logger.LogInformation("Setting scanner contrast");
            SetPropertyRangeValue(false, PropertyIds.WIA_IPS_CONTRAST, scan_settings.Contrast);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Applies a stored profile. The source is resolved against the cached capabilities, then
    /// scan-ahead, intent, resolution and the paper extent and position are set, including
    /// landscape and custom size. Brightness and contrast follow when they are non-zero.
    /// </summary>
    private void ConfigureScanner(ScanProfileConfiguration scan_profile)
    {
        try
        {
            PaperSources scanner_source = GetScannerSourceType(scan_profile);
            SetScannerInputSource(scanner_source);

            // Scan-ahead is written as 2 or 0 pages on every call, so turning the option off also
            // resets a device left in scan-ahead mode.
            if (scan_profile.UseScannerScanAhead)
            {
                _logger.LogInformation("Setting scan ahead pages = 2");
                SetPropertyValue(true, PropertyIds.WIA_DPS_SCAN_AHEAD_PAGES, 2);
            }
            else
            {
                _logger.LogInformation("Setting scan ahead pages = 0");
                SetPropertyValue(true, PropertyIds.WIA_DPS_SCAN_AHEAD_PAGES, 0);
            }

            switch (scan_profile.UseColour)
            {
                case ScanColourModes.Bitonal:
                    _logger.LogInformation("Setting scanner colour = Bitonal");
                    SetPropertyValue(false, PropertyIds.WIA_IPS_CUR_INTENT, ColourTypes.Bitonal);
                    break;

                case ScanColourModes.Grayscale:
                    _logger.LogInformation("Setting scanner colour = Greyscale");
                    SetPropertyValue(false, PropertyIds.WIA_IPS_CUR_INTENT, ColourTypes.Grayscale);
                    break;

                case ScanColourModes.Colour:
                    _logger.LogInformation("Setting scanner colour = Colour");
                    SetPropertyValue(false, PropertyIds.WIA_IPS_CUR_INTENT, ColourTypes.Colour);
                    break;
            }

            _logger.LogInformation("Setting scanner resolution");

            SetPropertyValue(false, PropertyIds.WIA_IPS_XRES, scan_profile.Density);
            SetPropertyValue(false, PropertyIds.WIA_IPS_YRES, scan_profile.Density);

            var paper_utils = new StandardPaperSizes(_logger);
            var paper_details = paper_utils.GetPaperDetailsFromNameAllowingCustom(scan_profile.PaperSize,
                                                                                  Convert.ToDecimal(scan_profile.CustomWidth),
                                                                                  Convert.ToDecimal(scan_profile.CustomHeight));
            SetPaperSizeAndFeederOffset(scan_profile, scanner_source, paper_details, scan_profile.UseLandscape, scan_profile.Density);

            // A stored 0 leaves the device setting alone. Values from 1 up map linearly via (v -
            // 1) / 254, so 1 gives 0.0, 128 gives 0.5 and 255 gives 1.0; this fraction is what
            // SetPropertyRangeValue receives.
            if (scan_profile.Brightness > 0)
            {
                _logger.LogInformation("Setting scanner brightness");
                SetPropertyRangeValue(false, PropertyIds.WIA_IPS_BRIGHTNESS, (double)(scan_profile.Brightness - 1) / 254.0);
            }

            if (scan_profile.Contrast > 0)
            {
                _logger.LogInformation("Setting scanner contrast");
                SetPropertyRangeValue(false, PropertyIds.WIA_IPS_CONTRAST, (double)(scan_profile.Contrast - 1) / 254.0);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Falls back rather than failing: ADF only if requested and present, duplex only on top of ADF
    /// and only if supported, with a warning for each unmet request. UseADF plus UseDuplex on a
    /// simplex-only feeder gives AdfSimplex, UseADF on a device without a feeder gives Flatbed, and
    /// an exception gives AdfSimplex.
    /// </summary>
    private PaperSources GetScannerSourceType(ScanProfileConfiguration scan_profile)
    {
        try
        {
            if (scan_profile.UseADF && _scannerInfo.HasAdf)
            {
                if (scan_profile.UseDuplex && _scannerInfo.DuplexSupported)
                {
                    return PaperSources.AdfDuplex;
                }
                else if (scan_profile.UseDuplex)
                {
                    _logger.LogWarning("Scanner does not support Duplex");
                }

                return PaperSources.AdfSimplex;
            }
            else if (scan_profile.UseADF)
            {
                _logger.LogWarning("Scanner does not support ADF");
            }

            return PaperSources.Flatbed;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return PaperSources.AdfSimplex;
        }
    }

    /// <summary>
    /// Writes the device-level document-handling select flags, with duplex sent as DUPLEX combined
    /// with FEEDER. ScanBatch reads this property back to decide whether feeder checks and repeated
    /// rounds apply; other enum values write nothing.
    /// </summary>
    private void SetScannerInputSource(PaperSources scanner_source)
    {
        try
        {
            switch (scanner_source)
            {
                case PaperSources.Flatbed:
                    _logger.LogInformation("Setting scanner source = Flatbed");
                    SetPropertyValue(true, PropertyIds.WIA_DPS_DOCUMENT_HANDLING_SELECT, DocumentHandlingSelect.FLATBED);
                    break;

                case PaperSources.AdfSimplex:
                    _logger.LogInformation("Setting scanner source = Feeder Simplex");
                    SetPropertyValue(true, PropertyIds.WIA_DPS_DOCUMENT_HANDLING_SELECT, DocumentHandlingSelect.FEEDER);
                    break;

                case PaperSources.AdfDuplex:
                    _logger.LogInformation("Setting scanner source = Feeder Duplex");
                    SetPropertyValue(true, PropertyIds.WIA_DPS_DOCUMENT_HANDLING_SELECT, DocumentHandlingSelect.DUPLEX | DocumentHandlingSelect.FEEDER);
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Converts the paper size in inches plus the profile's custom X/Y offsets into WIA pixel
    /// extents and positions at scan_resolution. The paper is clamped to the bed or feeder maximum
    /// the device reports for the chosen source.
    /// </summary>
    private void SetPaperSizeAndFeederOffset(ScanProfileConfiguration scan_profile, PaperSources scanner_source, PaperDetails paper_details, bool use_landscape, int scan_resolution)
    {
        try
        {
            // The custom offsets come from the profile even on the basic-settings path, and they
            // are added to both the extents and the positions.
            decimal offset_x = Convert.ToDecimal(scan_profile.CustomX);
            decimal offset_y = Convert.ToDecimal(scan_profile.CustomY);

            object? value;
            decimal max_width_inches = 0.0m;
            decimal max_length_inches = 0.0m;

            if (scanner_source == PaperSources.Flatbed)
            {
                if (GetPropertyValue(true, PropertyIds.WIA_DPS_HORIZONTAL_BED_SIZE, out value))
                {
                    // Sizes are read as integers in thousandths of an inch, so 8500 becomes 8.5. A
                    // missing size leaves the maximum at 0, and no clamping happens on that axis.
                    max_width_inches = Convert.ToInt32(value) / 1000.0m;
                }

                if (GetPropertyValue(true, PropertyIds.WIA_DPS_VERTICAL_BED_SIZE, out value))
                {
                    max_length_inches = Convert.ToInt32(value) / 1000.0m;
                }

                if (GetPropertyValue(true, PropertyIds.WIA_DPS_HORIZONTAL_BED_REGISTRATION, out value))
                {
                    _ = Convert.ToInt32(value);
                }
            }
            else
            {
                if (GetPropertyValue(true, PropertyIds.WIA_DPS_HORIZONTAL_SHEET_FEED_SIZE, out value))
                {
                    max_width_inches = Convert.ToInt32(value) / 1000.0m;
                }

                if (GetPropertyValue(true, PropertyIds.WIA_DPS_VERTICAL_SHEET_FEED_SIZE, out value))
                {
                    max_length_inches = Convert.ToInt32(value) / 1000.0m;
                }

                if (GetPropertyValue(true, PropertyIds.WIA_DPS_SHEET_FEEDER_REGISTRATION, out value))
                {
                    _ = Convert.ToInt32(value);
                }
            }

            // AutoDetect is never swapped; other sizes swap width and length for landscape before
            // clamping, so the clamp sees the rotated dimensions.
            if (use_landscape && paper_details.PaperSize != PaperSizes.AutoDetect)
            {
                _logger.LogInformation("Swapping paper dimensions to Landscape");
                paper_details.SwapDimensions();
            }

            // Clamping triggers when paper plus offset exceeds the maximum and sets the paper
            // dimension to the maximum; for example, max 8.5, paper 11 and offset 0 give 8.5.
            if (max_width_inches > 0 && (paper_details.PaperWidthInches + offset_x) > max_width_inches)
            {
                _logger.LogWarning("Paper width is greater than glass width. Using glass width instead");
                paper_details.PaperWidthInches = max_width_inches;
            }

            if (max_length_inches > 0 && (paper_details.PaperLengthInches + offset_y) > max_length_inches)
            {
                _logger.LogWarning("Paper length is greater than glass length. Using glass length instead");
                paper_details.PaperLengthInches = max_length_inches;
            }

            _logger.LogInformation("Setting scanner paper size");

            // Dimensions are truncated to two decimals before scaling: 8.267 becomes 8.26, and at
            // 300 dpi with no offset the X extent is trunc(8.26 * 300) = 2478 pixels.
            decimal truncated_paper_width = Math.Truncate(paper_details.PaperWidthInches * 100.0m) / 100.0m;
            decimal truncated_paper_length = Math.Truncate(paper_details.PaperLengthInches * 100.0m) / 100.0m;

            SetPropertyValue(false, PropertyIds.WIA_IPS_XEXTENT, (int)Math.Truncate((truncated_paper_width + offset_x) * scan_resolution));
            SetPropertyValue(false, PropertyIds.WIA_IPS_YEXTENT, (int)Math.Truncate((truncated_paper_length + offset_y) * scan_resolution));

            decimal feeder_offset_x = 0.0m;

            _logger.LogInformation("Setting scanner feeder/flatbed position");
            // For one scanner name, the X position shifts by half the unused width: max 8.5 and
            // paper 8.26 give (8.5 - 8.26) / 2 = 0.12 inches, 36 pixels at 300 dpi.
            if (DoesCurrentScannerRequireFeederAlignmentFix(_scannerInfo.ScannerName))
            {
                _logger.LogInformation("Fixing feeder alignment. Should be left justified");
                feeder_offset_x = (max_width_inches - truncated_paper_width) / 2.0m;
            }

            // XPOS is passed as a decimal product, not truncated to int like the extents; YPOS
            // uses only the custom Y offset.
            SetPropertyValue(false, PropertyIds.WIA_IPS_XPOS, (feeder_offset_x + offset_x) * scan_resolution);
            SetPropertyValue(false, PropertyIds.WIA_IPS_YPOS, offset_y * scan_resolution);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Delegates to the name check below.
    /// </summary>
    private static bool DoesCurrentScannerRequireFeederAlignmentFix(string scanner_name)
    {
        return IsCurrentScannerHPScanjetSeries(scanner_name);
    }

    /// <summary>
    /// Whole-name match under current-culture, case-insensitive comparison; a name with extra model
    /// text does not match.
    /// </summary>
    private static bool IsCurrentScannerHPScanjetSeries(string scanner_name)
    {
        return string.Equals(scanner_name, "HP Scanjet", StringComparison.CurrentCultureIgnoreCase);
    }
}
