/*
 * Turns a barcode search configuration and an image size into everything a search needs:
 * recognition settings, the page rectangles to scan, and the conditions a found barcode must pass.
 * Build computes the search rectangles first. It then passes that same list to the result and, for
 * single-corner locations, to an area containment condition.
 */
using System.Drawing;
using PriraTor.Configuration.Models;
using PriraTor.Core.Recognition.Barcode.Conditions;
using PriraTor.Server.Api.Contracts.Tenants;
using PriraTor.Server.Api.Contracts.Workers;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Barcode;

public class BarcodeSearchOptions
{
    public required BarcodeRecognitionOptions RecognitionOptions { get; init; }

    public required List<IBarcodeCondition> Conditions { get; init; }

    public required List<Rectangle> SearchAreas { get; init; }
}

public class BarcodeSearchOptionsBuilder
{
    private readonly BarcodeSearchConfiguration _configuration;
    private readonly Size _imageSize;
    private readonly ILogger _logger;

    public BarcodeSearchOptionsBuilder(BarcodeSearchConfiguration configuration, Size image_size, ILogger logger)
    {
        _logger = logger;

        _configuration = configuration;
        _imageSize = image_size;
    }

    public BarcodeSearchOptions Build()
    {
        // The configured location is first mapped to a recognition region; an unsupported location
        // throws from the mapper before any areas are calculated.
        var search_areas = BarcodeRecognition.CalculateBarcodeSearchRegions(
            BarcodeSearchRegionsMapper.Map(_configuration.Location), _imageSize);

        return new BarcodeSearchOptions
        {
            RecognitionOptions = CreateRecogitionOptions(),
            SearchAreas = search_areas,
            Conditions = CreateConditions(search_areas)
        };
    }

    /// <summary>
    /// Only four settings are copied from the configuration; MaximumBarcodes and
    /// AllowSourceImageModification keep their defaults of 0 and false.
    /// </summary>
    private BarcodeRecognitionOptions CreateRecogitionOptions() => new()
    {
        BarcodeTypes = _configuration.BarcodeTypes,
        ScanDistance=_configuration.ScanDistance,
        IgnoreMissingCode39StartStop = _configuration.IgnoreMissingCode39StartStop,
        AutoRepairImage = _configuration.AutoRepairImage
    };

    private List<IBarcodeCondition> CreateConditions(IReadOnlyList<Rectangle> search_areas)
    {
        var conditions = BarcodeConditon.CreateConditions(
            _configuration.MinimumLength,
            _configuration.MaximumLength,
            _configuration.StartsWith,
            new Common.ChecksumUtil(_logger),
            _configuration.ModuloValue,
            _configuration.ModuloWeightingMask).ToList();

        // Whole-page and quarter locations add no area condition, so their barcodes are filtered
        // only by the value conditions.
        if(SearchingSingleCorner)
        {
            conditions.Add(new ContainedWithinSearchAreasCondition(search_areas));
        }

        return conditions;
    }

    /// <summary>
    /// True only for the four corner locations.
    /// </summary>
    public bool SearchingSingleCorner => _configuration.Location is
        BarcodeSearchLocations.TopLeftCorner or
        BarcodeSearchLocations.TopRightCorner or
        BarcodeSearchLocations.BottomLeftCorner or
        BarcodeSearchLocations.BottomRightCorner;
}
