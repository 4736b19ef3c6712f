/*
 * Gathers the pages of one TWAIN scan, one PageScanned call per transferred image. Each call
 * numbers the page, records it, optionally reads MICR data, and saves the image by one of three
 * paths. It then tells the scan context and decides whether to cancel the session. Page numbering
 * and the scan context's last image resolution carry over from one page to the next. Errors are
 * logged per page and do not end the session.
 */
namespace PriraTor.Scanning.Twain
{
    using System.Collections.Generic;
    using System.IO;
    using Drarivan.TwainProSdk;
    using Microsoft.Extensions.Logging;

    internal sealed class TwainSession
    {
        private readonly TwainDevice _twainDevice;
        private readonly string _scannerName;
        private readonly IScanContext _scanContext;
        private readonly string _targetFolder;
        private readonly bool _readMicrFromExtendedImageInfo;
        /// <summary>
        /// Holds every page in the order it was transferred, including pages whose image was
        /// missing or failed to save.
        /// </summary>
        private readonly List<ScannedPage> _pages = new List<ScannedPage>();
        private readonly ILogger _logger;
        private readonly TwainExceptionLogger _exceptionLogger;
        /// <summary>
        /// Counts up from 1, starting with the first PageScanned call. It is never reset, so one
        /// instance serves a single session.
        /// </summary>
        private int _pageNumber;

        public TwainSession(
            TwainDevice twain_device, string scanner_name, IScanContext scan_context,
            string target_folder, bool read_micr_from_extended_image_info, ILogger logger)
        {
            _twainDevice = twain_device;
            _scannerName = scanner_name;
            _scanContext = scan_context;
            _targetFolder = target_folder;
            _readMicrFromExtendedImageInfo = read_micr_from_extended_image_info;

            _logger = logger;
            _exceptionLogger = new TwainExceptionLogger(logger);
        }

        public IReadOnlyList<ScannedPage> Pages => _pages;

        public void PageScanned(ScannedEventArgs e)
        {
            // The number is incremented and the page is recorded before any checks. Page numbers
            // therefore follow the transfer order even when an image is missing or fails to save.
            _pageNumber++;
            var page = new ScannedPage(_targetFolder, _pageNumber, ".tif");
            _pages.Add(page);

            try
            {
                // An early return still runs the finally block below, so the pending-transfers
                // check also happens for pages with no image. The scan context is not told about
                // such a page.
                if (e.ScannedImage is null)
                {
                    _logger.LogWarning(
                        $"Page {_pageNumber} has no scanned image", _pageNumber);
                    return;
                }

                try
                {
                    // MICR data is read before saving and disposing the image, because it comes
                    // from the scanned image object.
                    ApplyExtendedImageInfo(e.ScannedImage, page.Info);
                    var data = e.ScannedImage.ScannedImageData;
                    var image_details =
                        $"BPP={data.BitsPerPixel} PixelType={data.PixelType} Width={data.Width} Height={data.Height} ResolutionX={data.ResolutionX} ResolutionY={data.ResolutionY} Compression={data.Compression}";

                    // Uncompressed images are decoded from the hdib and processed. Compressed
                    // images are decoded only when a flip or resolution fix is needed. Otherwise
                    // their compressed bytes are written unchanged, with no rotation or resolution
                    // fix.
                    if (data.Compression == ScannedImageCompression.None)
                    {
                        _logger.LogDebug(
                            "Transferring page {PageNumber} hdib: {ImageDetails}", _pageNumber, image_details);
                        SaveUncomressedImage(e.ScannedImage, page.Info);
                    }
                    else if (RequiresFlipPage(_pageNumber) || RequiresResolutionFix())
                    {
                        _logger.LogDebug(
                            "Transferring page {PageNumber} compressed image: {ImageDetails}", _pageNumber, image_details);
                        SaveCompressedImage(e.ScannedImage, page.Info);
                    }
                    else
                    {
                        _logger.LogDebug(
                            "Transferring page {PageNumber} compressed image: {ImageDetails}", _pageNumber, image_details);
                        SaveCompressedImageDirectToFile(e.ScannedImage, page.Info);
                    }
                }
                finally
                {
                    // clean up
                    e.ScannedImage.Dispose();
                }

                // Reached only when saving completed. Any exception jumps to the catch blocks and
                // skips this notification.
                _scanContext.PageScanned(page.Info);
            }
            catch (TwainException ex)
            {
                // None of the three handlers rethrows, so one bad page does not stop the rest of
                // the batch.
                _exceptionLogger.Log(ex);
                _scanContext.DebugMemoryUsage();
            }
            catch (TwainProException ex)
            {
                _exceptionLogger.Log(ex);
                _scanContext.DebugMemoryUsage();
            }
            catch (System.Exception ex)
            {
                _logger.LogError("{ex}", ex);
                _scanContext.DebugMemoryUsage();
            }
            finally
            {
                // Cancels once the driver reports no more pending transfers, unless the scanner is
                // exempt.
                if (e.PendingTransfers == 0 && StopScanningWhenPendingTransfersIsZero())
                {
                    _logger.LogInformation("Cancelling TWAIN session. PendingTransfers=0");

                    // cancels TWAIN session
                    e.Cancel = true;
                }
            }
        }

        private void SaveUncomressedImage(ScannedImage scanned_image, ScannedPageInfo page_info)
        {
            using var image = _scanContext.ImageFactory.FromHdib(scanned_image.ToHdib(), true);
            ProcessImage(image, page_info);
            // FileMode.Create replaces any existing file at the page location.
            using var stream = new FileStream(page_info.Location, FileMode.Create, FileAccess.Write, FileShare.None);

            image.SaveToStream(stream);
        }

        private void SaveCompressedImage(ScannedImage scanned_image, ScannedPageInfo page_info)
        {
            using var mem_stream = new MemoryStream();
            scanned_image.SaveSourceCompressedImageToStream(mem_stream);
            // Rewinds the stream, because writing the compressed data leaves the position at the
            // end.
            mem_stream.Position = 0;

            using var image = _scanContext.ImageFactory.FromStream(mem_stream, 1);
            ProcessImage(image, page_info);
            using var stream = new FileStream(page_info.Location, FileMode.Create, FileAccess.Write, FileShare.None);

            image.SaveToStream(stream);
        }

        private void SaveCompressedImageDirectToFile(ScannedImage scanned_image, ScannedPageInfo page_info)
        {
            // The driver's compressed bytes go straight to disk with no decoding or in-memory
            // copy.
            using var stream = new FileStream(page_info.Location, FileMode.Create, FileAccess.Write, FileShare.None);

            scanned_image.SaveSourceCompressedImageToStream(stream);
        }

        private void ProcessImage(IScannedImage image, ScannedPageInfo page_info)
        {
            // Rotation happens before the resolution fix, and both happen before the image is
            // saved.
            if (RequiresFlipPage(page_info.PageNumber))
            {
                image.Rotate180();
            }

            // The resolution is read, possibly updated by the fix, and written back, so the next
            // page starts from the value this page left.
            var last_image_resolution = _scanContext.LastImageResolution;
            new ScanningUtil(_logger).FixScannedImageResUnits(
                image, RequiresResolutionFix(), ref last_image_resolution);
            _scanContext.LastImageResolution = last_image_resolution;
        }

        private bool RequiresResolutionFix()
        {
            // Needed only when the driver UI is shown and the scanner name contains that model
            // string, ignoring case.
            return _twainDevice.ShowUserInterface &&
                _scannerName.Contains("MINOLTA PS7000 32BIT", System.StringComparison.CurrentCultureIgnoreCase);
        }

        private bool RequiresFlipPage(int page_number)
        {
            // For example, with rear-page flipping on, page 4 gives 4 % 2 == 0 and is rotated,
            // while page 3 is not.
            return _scanContext.DuplexFlipRearPage && (page_number % 2) == 0; //  page 2, 4, 6, 8
        }

        private void ApplyExtendedImageInfo(ScannedImage scanned_image, ScannedPageInfo page_info)
        {
            if (!_readMicrFromExtendedImageInfo)
            {
                return;
            }

            try
            {
                var info_container = scanned_image.GetExtendedImageInfo(
                    ExtendedImageInfo.TWEI_MAGDATA);

                // Only the first value is used, and it must be a string to be stored as the MICR
                // value.
                if (info_container.Values is not null && info_container.Values.Count > 0)
                {
                    if (info_container.Values[0] is ExtendedImageInfoContainerValueString micr_string)
                    {
                        _logger.LogInformation(
                            $"Page {_pageNumber} - Found MICR value in extended image info. Value='{micr_string.Value}'");

                        page_info.MicrValue = micr_string.Value;
                    }
                    else
                    {
                        _logger.LogWarning(
                           $"Page {_pageNumber} - Found MICR value in extended image info but data type is unsupported. " +
                           $"Type='{info_container.Values[0].GetType().FullName}'");
                    }
                }
                else
                {
                    // applies to all scanners but is quite noisy when the value is missing, especially
                    // with auto save settings where the log level is forced to Info level
                    _logger.LogDebug(
                        $"Page {_pageNumber} - No MICR value was found in extended image info");
                }
            }
            catch (System.Exception ex)
            {
                // Errors are swallowed, so a failed MICR read never stops the page from being
                // saved.
                _logger.LogError("{ex}", ex);
            }
        }

        private bool StopScanningWhenPendingTransfersIsZero()
        {
            // A case-insensitive prefix match. For this scanner, zero pending transfers does not
            // cancel the session.
            if (_scannerName.StartsWith("EPSON Perfection V33/V330",
                System.StringComparison.CurrentCultureIgnoreCase))
            {
                _logger.LogInformation("Scanning should continue, ignoring Pending Transfers=0");
                return false;
            }

            return true;
        }
    }
}
