/*
 * Shows a summary dialog of registration point searches, reporting for each configured point
 * whether it was disabled, not found or found, with the found location and its offset from the
 * configured position. Point configurations and results are matched by list position. Each row's
 * Number is that position plus one, and later lookups use it to find the configuration and result
 * again. Cropped images of the search area on the template page and on the current page are
 * written to temporary files only when a row is selected, then kept on the row. CleanupTempFiles
 * deletes those files and is not called by the presenter itself.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Images;
using PriraTor.Core.IO;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Testing;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Documents.Abstractions;
using PriraTor.Images;
using PriraTor.IO;
using PriraTor.Kfis.Models;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Images.Drarivan;
using FluentResults;
using Drarivan.ImagXpressSdk;

namespace PriraTor.Desktop.Kfis.UI.Wpf.RegoPointResultSummary
{
    internal class RegoPointResultSummaryPresenter : PresenterWindow<RegoPointResultSummaryViewModel, RegoPointResultSummaryView>
    {
        /// <summary>
        /// Parallel to _pointConfigurations: entry i is the search outcome for configuration i. It
        /// must therefore hold at least as many items as there are configurations.
        /// </summary>
        private readonly IReadOnlyList<Result<RegoPointMatch>> _pointResults;
        private readonly IReadOnlyList<KfiPointConfiguration> _pointConfigurations;
        /// <summary>
        /// Either page reference may be null, and then the matching crop is never generated.
        /// </summary>
        readonly IFilePageReference? _templatePageReference;
        readonly IFilePageReference? _currentPageReference;
        private readonly ILogger _logger;

        public RegoPointResultSummaryPresenter
        (
            IReadOnlyList<Result<RegoPointMatch>> point_results,
            IReadOnlyList<KfiPointConfiguration> point_configurations,
            IFilePageReference template_page_reference,
            IFilePageReference current_page_reference,
            IWindowPositioner window_positioner,
            ILogger logger) : base(window_positioner)
        {
            _pointResults = point_results;
            _pointConfigurations = point_configurations;
            _templatePageReference = template_page_reference;
            _currentPageReference = current_page_reference;
            _logger = logger;
        }

        /// <summary>
        /// Builds one row per configuration and selects the first row, which is null when there are
        /// no configurations. It then prepares the first row's images straight away.
        /// </summary>
        protected override void OnInitialise()
        {
            var results = new List<RegoPointResultViewModel>();
            for (var i = 0; i < _pointConfigurations.Count; i++)
            {
                KfiPointConfiguration point_config = _pointConfigurations[i];
                var point_result = _pointResults[i];
                var point_view_model = new RegoPointResultViewModel()
                {
                    Number = i + 1,
                    OriginalLocation = new Point(point_config.PosX, point_config.PosY)
                };

                // A disabled point is reported as Disabled whatever its result says. IsFailed is
                // checked only for enabled points.
                if (!point_config.PointEnabled)
                {
                    point_view_model.Status = RegoPointStatus.Disabled;
                }
                else if (point_result.IsFailed)
                {
                    point_view_model.Status = RegoPointStatus.NotFound;
                }
                else
                {
                    point_view_model.Status = RegoPointStatus.Found;
                    point_view_model.FoundAt = point_result.Value.Area.Location;
                    // Offset is the found location minus the configured position. For example,
                    // configured (100, 200) found at (112, 195) gives (12, -5).
                    point_view_model.Offset = new Point(point_result.Value.Area.Location.X - point_config.PosX, point_result.Value.Area.Location.Y - point_config.PosY);
                }

                if (!point_config.UseSearchTextAsRegex)
                {
                    // Only store plain text for searches
                    point_view_model.SearchText = point_config.SearchText;
                }

                results.Add(point_view_model);
            }

            base.ViewModel = new RegoPointResultSummaryViewModel()
            {
                Title = "Registration Information",
                Results = results,
                SelectedResult = results.FirstOrDefault(),
                OkCommand = new DelegateCommand(CloseWindow)
            };

            GenerateTempImagesForPointResult(base.ViewModel.SelectedResult);
        }

        protected override void OnAttachViewEvents()
        {
            WindowManagerDeprecated.AttachLoggerKeyBindings(View, _logger);
            FenveTiaOrWindow.AttachAnyTestingEvents(View);
        }

        protected override void OnAttachViewModelEvents()
        {
        }

        /// <summary>
        /// Each selection change generates any missing images for the newly selected row. Rows
        /// already visited reuse their stored images.
        /// </summary>
        protected override void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.SelectedResult):
                    GenerateTempImagesForPointResult(ViewModel.SelectedResult);
                    break;
            }
        }

        private void GenerateTempImagesForPointResult(RegoPointResultViewModel? point_view_model)
        {
            if (point_view_model == null)
            {
                return;
            }

            try
            {
                using var imagex = new ImagXpress();
                ExternalLicensingProxy.Instance.Unlock(imagex);

                // Number - 1 recovers the list position. Each image is created at most once per
                // row, and it is skipped when the row already has one or the page reference is
                // absent.
                if (point_view_model.TemplateSearchImageReference == null && _templatePageReference != null)
                {
                    KfiPointConfiguration point_config = _pointConfigurations[point_view_model.Number - 1];
                    point_view_model.TemplateSearchImageReference = GenerateTempImage(_templatePageReference, point_config.SearchArea());
                }

                // The current-page crop uses the search area recorded in the result and is made
                // only for successful results, so failed rows get no current image.
                if (point_view_model.CurrentSearchImageReference == null && _currentPageReference != null)
                {
                    var point_result = _pointResults[point_view_model.Number - 1];
                    if (point_result.IsSuccess)
                    {
                        point_view_model.CurrentSearchImageReference = GenerateTempImage(_currentPageReference, point_result.Value.SearchArea);
                    }
                }
            }
            catch (Exception ex)
            {
                // An imaging error is logged and leaves the row's reference null, so selecting the
                // row again retries the crop.
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Crops one page to the rectangle, saves the crop to a new temp file with a tif extension
        /// in the application temp folder, and returns a reference to it. Returns null for an empty
        /// rectangle.
        /// </summary>
        private ImageViewPage? GenerateTempImage(IFilePageReference source_page_reference, Rectangle crop_rectangle)
        {
            using var imagex = new ImagXpress();
            ExternalLicensingProxy.Instance.Unlock(imagex);
            
            // Quick out if we don't actually have anything to display
            if (crop_rectangle.IsEmpty)
            {
                return null;
            }

            // Get actual image dimensions
            ImageInfo source_image_info = source_page_reference.GetImageInfo(_logger);
            
            // Limit the crop rectangle to the actual image size
            Rectangle available_crop_rectangle = Rectangle.Intersect(crop_rectangle, new Rectangle(0, 0, source_image_info.ImageWidth, source_image_info.ImageHeight));
            
            // The crop is first clipped to the image bounds. For example, a 200 x 50 rectangle at
            // (700, 100) on an 800-pixel-wide image becomes 100 x 50.
            var load_options = new LoadOptions
            {
                CropRectangle = available_crop_rectangle
            };

            using ImageX image_to_crop = ImageX.FromFile(imagex, source_page_reference.Path, source_page_reference.PageNumber, load_options);
            // Each call creates a new file. The row keeps the reference, which is how
            // CleanupTempFiles finds the file later.
            string temp_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);

            image_to_crop.Save(temp_path);

            return new ImageViewPage
            {
                Path = temp_path,
                PageNumber = 1 // pages in a temporary file are always indexed from 1
            };
        }

        /// <summary>
        /// Bound to the OK command. Setting DialogResult to true closes the modal window with that
        /// result.
        /// </summary>
        private void CloseWindow()
        {
            View.DialogResult = true;
        }

        /// <summary>
        /// Deletes every temp image referenced by the rows, both template and current. Errors are
        /// logged rather than thrown.
        /// </summary>
        public void CleanupTempFiles()
        {
            try
            {
                if (this.ViewModel?.Results != null)
                {
                    var safe_file_deleter = new LoggedSafeFileDeleter(_logger);
                    foreach (var result in this.ViewModel.Results)
                    {
                        if (result.TemplateSearchImageReference != null)
                        {
                            safe_file_deleter.Delete(result.TemplateSearchImageReference.Path);
                        }

                        if (result.CurrentSearchImageReference != null)
                        {
                            safe_file_deleter.Delete(result.CurrentSearchImageReference.Path);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
    }
}
