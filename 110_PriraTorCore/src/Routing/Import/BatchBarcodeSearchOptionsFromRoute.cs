using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;
using System.Drawing;
using PriraTor.Core.Documents;
using PriraTor.Core.Recognition.Barcode;

namespace PriraTor.Core.Routing.Import
{
    /// <summary>
    /// Holds the route and logger but exposes no members.
    /// </summary>
    internal class BatchBarcodeSearchOptionsFromRoute
    {
        private readonly RouteConfiguration _route;
        private readonly ILogger _logger;
        public BatchBarcodeSearchOptionsFromRoute(RouteConfiguration route, ILogger logger)
        {
            _route = route;
            _logger = logger;
        }

        // Written for the build (not shipped): the batch barcode search a route asks for on a page
        // of the given size. A route reads one document barcode, configured by its Barcode* fields,
        // the same way a job reads its first document barcode.
        public BatchBarcodeSearchOptions Create(Rectangle image_area)
        {
            var options = new BatchBarcodeSearchOptions { MaxPageSize = _route.BcrMaxPageSize };

            // These barcode type values mean there is nothing to search for.
            var non_barcode_types = new[] { BarcodeTypeFlags.All, BarcodeTypeFlags.MaxicodeFlag, BarcodeTypeFlags.None };
            if (!non_barcode_types.Contains(_route.BarcodeTypes))
            {
                var configuration = new BarcodeSearchConfiguration
                {
                    BarcodeTypes = _route.BarcodeTypes,
                    ScanDistance = _route.BarcodeScanDistance,
                    IgnoreMissingCode39StartStop = _route.BarcodeIgnoreMissingCode39StartStop,
                    AutoRepairImage = _route.UseBarcodeAutoRepairImage,
                    Location = _route.BarcodeLocation,
                    MinimumLength = _route.BarcodeMinimumLength,
                    MaximumLength = _route.BarcodeMaximumLength,
                    StartsWith = _route.BarcodeStartsWith,
                    ModuloValue = _route.BarcodeModuloValue,
                    ModuloWeightingMask = _route.BarcodeModuloWeightingMask,
                };
                options.DocumentBarcode1SearchOptions = new BarcodeSearchOptionsBuilder(configuration, image_area.Size, _logger).Build();
            }

            if (_route.BarcodeTypes != BarcodeTypeFlags.All && _route.BarcodeTypes != BarcodeTypeFlags.MaxicodeFlag)
            {
                options.FixedPageCount = _route.BarcodeFixedPageCount;
            }

            return options;
        }
    }
}
