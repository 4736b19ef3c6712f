/*
 * Takes scanned pages off a channel and either discards them or shows some of them in the scan
 * view for quality checks while scanning. PageScannedConsumerFactory picks the consumer from the
 * scan profile and builds the enhancement list from the scan and enhancement profiles.
 * PageScannedQaViewerRelay reads pages in order and selects every Nth one. It runs the
 * enhancements on that page's file and hands the view manager either the original file or a
 * temporary TIFF holding the enhanced image. The only shared state is the view manager and logger
 * passed in by the factory.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Images.Enhancements;
using PriraTor.Core.Imaging;
using PriraTor.Core.IO;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Scanning;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Scanning;

/// <summary>
/// Drains the channel without doing anything, so pages written by the scanning side are still read
/// when no QA display is configured.
/// </summary>
internal sealed class NullPageScannedConsumer : IPageScannedConsumer
{
    public async Task ExecuteAsync(ChannelReader<ScannedPageInfo> reader, CancellationToken cancellation_token)
    {
        // The loop ends when the writer completes the channel, or throws
        // OperationCanceledException when the token is cancelled.
        await foreach (var _ in reader.ReadAllAsync(cancellation_token))
        {
        }
    }
}

internal sealed class PageScannedConsumerFactory
{
    private readonly ScanProfileConfiguration _scanProfile;
    private readonly EnhanceProfileConfiguration _enhancementProfile;
    private readonly IScanViewManager _viewManager;
    private readonly OcrRotateEnhancementFactory _ocrRotateEnhancementFactory;
    private readonly ILogger _logger;

    public PageScannedConsumerFactory(
        ScanProfileConfiguration scan_profile,
        EnhanceProfileConfiguration enhancement_profile,
        IScanViewManager view_manager,
        OcrRotateEnhancementFactory ocr_rotate_enhancement_factory,
        ILogger logger)
    {
        _scanProfile = scan_profile;
        _enhancementProfile = enhancement_profile;
        _viewManager = view_manager;
        _ocrRotateEnhancementFactory = ocr_rotate_enhancement_factory;
        _logger = logger;
    }

    public IPageScannedConsumer Create()
    {
        // QA display is the only case that needs enhancements, so they are built only on this
        // branch.
        if (_scanProfile.DisplayImagesForHighSpeedQA)
        {
            var enhancements = CreateEnhancements();
            return new PageScannedQaViewerRelay(_scanProfile.QAEveryNthImage, _viewManager, enhancements, _logger);
        }

        return new NullPageScannedConsumer();
    }

    private ImageEnhancement[] CreateEnhancements()
    {
        if (_scanProfile.UseFastQARendering)
        {
            // Fast QA rendering skips even the common enhancements, so pages are shown exactly as
            // the scanner saved them.
            return [];
        }

        var list = new List<ImageEnhancement>();
        // With the "no enhance" profile, only the common enhancements are used.
        if (!NoEnhanceProfileConfiguration.IsInstanceOf(_enhancementProfile))
        {
            // The automatic rotation methods never add a rotation here; only a non-automatic
            // method applied to all pages does.
            var methods = new[] { RotationMethods.Auto, RotationMethods.AutoDeskews, RotationMethods.AutoOM, };
            if (_enhancementProfile.RotatePagesRange == EnhancePagesRanges.AllPages
                && !methods.Contains(_enhancementProfile.RotationMethod))
            {
                var rotation = ImageEnhancements.RotationEnhancementOrDefaultFromMethod(
                    _enhancementProfile.RotationMethod, _ocrRotateEnhancementFactory);
                // A null result means the method has no rotation enhancement, so nothing is added.
                if (rotation is not null)
                {
                    list.Add(rotation);
                }
            }

            if (_enhancementProfile.Negate)
            {
                list.Add(new ImageEnhancement()
                {
                    Enhancement = new NegateEnhancement(),
                    Condition = AlwaysEnhanceCondition.Instance,
                });
            }
        }

        // Order matters: the common enhancements run first, then the rotation, then negation.
        return [.. ImageEnhancements.CommonEnhancements(_logger), .. list,];
    }
}

/// <summary>
/// The scan view manager receives page numbers together with file references, either the scanned
/// file or an enhanced copy.
/// </summary>
internal sealed class PageScannedQaViewerRelay : IPageScannedConsumer
{
    private readonly int _displayInterval;
    private readonly IScanViewManager _viewManager;
    private readonly ImageEnhancement[] _enhancements;
    private readonly ImageSaveOptions _imageSaveOptions;
    private readonly ILogger _logger;

    public PageScannedQaViewerRelay(int display_interval, IScanViewManager view_manager, ImageEnhancement[] enhancements, ILogger logger)
    {
        // TIFF fallback save options match the "tif" extension of the temporary files written in
        // TransformPage.
        _imageSaveOptions = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff);
        _displayInterval = display_interval;
        _viewManager = view_manager;
        _enhancements = enhancements;
        _logger = logger;
    }

    public async Task ExecuteAsync(ChannelReader<ScannedPageInfo> reader, CancellationToken cancellation_token)
    {
        await foreach (var page in reader.ReadAllAsync(cancellation_token))
        {
            // An interval of 1 is handled separately because n % 1 is always 0. With an interval
            // of 3, pages 1, 4 and 7 are shown, since each leaves remainder 1. An interval of 0
            // throws DivideByZeroException on the first page.
            if (_displayInterval == 1 || page.PageNumber % _displayInterval == 1)
            {
                DisplayPage(page);
            }
        }
    }

    private void DisplayPage(ScannedPageInfo page)
    {
        var display_page = TransformPage(page);
        _viewManager.PageScanned(page.PageNumber, display_page);
    }

    private IFilePageReference TransformPage(ScannedPageInfo page)
    {
        // The scanned file is referenced as its page 1.
        var original = new FilePageReference(1, page.Location);
        if (_enhancements.Length == 0)
        {
            return original;
        }

        // The acquirer is disposed when this method returns, so the enhanced image must be saved
        // before then.
        using var acquirer = new FileImageAcquirer(original, _logger);
        var result = EnhancementToolkitBroker.EnhanceImage(acquirer, _logger, _enhancements);
        // If no enhancement reports EnhancementDone, the original file is shown and no temporary
        // file is created.
        var were_enhancements_done = result.Any(x => x.Outcome == EnhancementOutcome.EnhancementDone);
        if (!were_enhancements_done)
        {
            return original;
        }

        var path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);
        // Saves the image the acquirer holds after EnhanceImage has run on it.
        SaveImage(acquirer.Image, path);
        return new FilePageReference(1, path);
    }

    private void SaveImage(ImageX image, string file_path)
    {
        using var stream = new FileStream(file_path, FileMode.Create, FileAccess.Write, FileShare.None);
        // Save options are chosen from the image's current bit depth, so an enhancement that
        // changes the depth also changes the options used.
        var options = _imageSaveOptions.SelectSaveOptions(new BitDepthForSaving(image).Query());
        image.SaveStream(stream, options);
    }
}
