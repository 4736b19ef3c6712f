/*
 * Handles a Kfi field's browse request. It first clears earlier recognition warnings, then runs
 * the first applicable mode in a fixed order: an ODBC database search dialog, an integration
 * plugin browse, editing the zone image in a secondary viewer, picking an output subfolder, or
 * choosing from an OCR word list. A field that enables several modes only gets the first. Each
 * mode writes its outcome through the FieldValueManager or into the field context's State. The
 * zone-image mode crops the page image into a temporary TIFF that the viewer opens. Helpers report
 * success as a bool that BrowseForValue does not check.
 */
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Services;
using PriraTor.Kfis.Models;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Kfis.UI.WinForms;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System.Windows;
using System.Collections.Generic;
using PriraTor.Core.Common;
using PriraTor.Kfis.Data;
using PriraTor.Core.Common.Notifications;
using PriraTor.IO;
using PriraTor.Core.Images;
using PriraTor.Documents.Abstractions;
using System.Drawing;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Primitives.Extensions;
using PriraTor.Windows.Native;
using PriraTor.Kfis.Contexts;
using PriraTor.Desktop.Discovery.UI.WinForms;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf;
using AppContext = PriraTor.Core.Common.AppContext;
using OcrWordListBrowser = PriraTor.Desktop.Discovery.OcrWordListBrowser;

namespace PriraTor.Desktop.Jobs.Kfis.Services;

internal class JobsKfiFieldBrowseService : IKfiFieldBrowseService
{
    /// <summary>
    /// Instance methods use it directly; the static zone-image helpers receive it as a parameter.
    /// </summary>
    private readonly ILogger _logger;

    public JobsKfiFieldBrowseService(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// If no mode applies, clearing the warnings is the only effect. Every exception, including one
    /// from the awaited plugin browse, is logged and swallowed, so the returned task completes
    /// normally.
    /// </summary>
    public async Task BrowseForValue(
        AppContext app_context, KfiContext kfi_context,
        KfiFieldContext field_context, FieldValueManager field_value_manager,
        PlaceholderReplacer placeholder_replacer, CancellationToken cancellation_token)
    {
        try
        {
            //Clear any previous results
            field_context.State.RecognitionWarnings = null;
            field_context.State.IgnoredWarnings = null;

            var field_cfg = field_context.FieldConfiguration;

            //ODBC Lookup Always mode. Show fallback search
            if (field_cfg.EnableOdbcLookup &&
                (field_cfg.RebuildOdbcLookupList == OdbcLookupTypes.Always ||
                 field_cfg.RebuildOdbcLookupList ==
                     OdbcLookupTypes.EmptyResults &&
                 !string.IsNullOrWhiteSpace(field_cfg.OdbcFallbackSearch)))
            {
                // Reached when lookup is enabled and the mode is Always, or when it is
                // EmptyResults with a non-blank fallback search. Because && binds tighter than ||,
                // EmptyResults with a blank fallback falls through to the later checks.
                UserSearchOdbc(app_context, kfi_context, field_context,
                    field_value_manager, placeholder_replacer, kfi_context.OwnerWindow);

                return;
            }

            //Edrms Search Field
            if (FieldProcessing.FieldSupportsIntegrationBrowse(
                kfi_context.KfiConfiguration, field_cfg))
            {
                // If the plugin browse throws when cancelled through the token, that exception is
                // logged below like any other.
                await FieldProcessing.BrowsePlugin(app_context, kfi_context, field_context,
                    field_value_manager, placeholder_replacer, false, false,
                    kfi_context.OwnerWindow, cancellation_token, _logger);

                return;
            }

            //Edit Zone Image in Secondary Viewer
            if (field_cfg.UseZoneAsImage && field_cfg.EditZoneImageInSecondaryViewer)
            {
                // Both flags are required; UseZoneAsImage alone falls through to the directory and
                // OCR checks.
                EditZoneImageInSecondViewer(
                    app_context, kfi_context, field_context,
                    kfi_context.OwnerWindow, _logger);

                return;
            }

            //Browse for Directory Name
            if (field_cfg.UseBrowseDialogDirectoryName)
            {
                BrowseDirectoryName(
                    kfi_context, field_context,
                    field_value_manager, placeholder_replacer,
                    kfi_context.OwnerWindow);

                return;
            }

            if (field_cfg.RecognitionType == RecognitionTypes.OCRDocument &&
                field_cfg.BrowseOcrWordList)
            {
                var word_list_browser = new OcrWordListBrowser(_logger);
                var browse_result = word_list_browser.Execute(
                    field_context, app_context, kfi_context.OwnerWindow);

                // Only when Item1 is true is Item2.Text validated and applied; the CleansedText
                // from validation, not the raw text, becomes the manual value.
                if (browse_result.Item1)
                {
                    var validation_result = FieldValidation.ValidateRecognitionValue(
                        kfi_context, field_context, placeholder_replacer,
                        browse_result.Item2.Text, null, _logger);

                    field_value_manager.ManualFieldValue(
                        validation_result.CleansedText,
                        ManualValueSources.User);

                    // The flag is only raised here, never cleared, so an earlier true survives a
                    // browse that applied no filters.
                    if (validation_result.ProcessingFiltersApplied)
                    {
                        field_context.State.ProcessingFiltersApplied = true;
                    }
                }

                return;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Returns true only when the search dialog is confirmed; a declined overwrite prompt or a
    /// cancelled dialog leaves the field state untouched.
    /// </summary>
    private bool UserSearchOdbc(
        AppContext app_context, KfiContext kfi_context, KfiFieldContext field_context,
        FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer,
        IWrappedWindowReference owner_window)
    {
        var field_config = field_context.FieldConfiguration;
        
        //Prompt if not empty and multi select is enabled. 
        //Just overwrites the existing value if Multi select is off
        if (field_config.DbSearch.AllowMultiSelect &&
            !string.IsNullOrWhiteSpace(field_context.State.FieldValue))
        {
            var message =
                "The current KFI Field's value will be lost if you " +
                "search for another value. Do you want to continue?";

            _logger.LogWarning(message);

            if (SafeMessageBox.Show(
                    owner_window.Value as Window, message,
                    "Overwrite Existing Field Value", MessageBoxButton.OKCancel,
                    MessageBoxImage.Warning) != MessageBoxResult.OK)
            {
                return false;
            }
        }

        using var db_search_form = new DbSearch_Form(app_context, _logger);
        
        var search_settings = DbSearchSettings.CreateFromKfiField(field_config);

        // Passed by ref so the dialog can set it; if the dialog leaves it alone, the empty string
        // is what gets applied.
        var manual_field_value = string.Empty;

        if (db_search_form.ShowSearchDialog(
            owner_window.Value as IWin32Window, search_settings, false,
            placeholder_replacer, ref manual_field_value,
            out var query_result))
        {
            // Writes retained values back into field_config.DbSearch, which CreateFromKfiField
            // reads when the next search is built.
            search_settings.ApplyRetainedValuesToDbSearchColumns(
                field_config.DbSearch);

            //Only empty the discovery results if the odbc search returned a result
            //This is to make sure that any valid conversions are used
            field_context.State.DiscoveryResults = null;

            //Dispose old results if there were any
            field_context.State.QueryResults?.Dispose();
            // The old result set is disposed before replacement, so the field state holds at most
            // one live result.
            field_context.State.QueryResults = query_result;

            field_value_manager.ClearListItems();

            //Single selection mode
            if (!search_settings.AllowMultiSelect && query_result != null)
            {
                if (!string.IsNullOrEmpty(field_config.OdbcFieldValue))
                {
                    // A configured OdbcFieldValue, after placeholder replacement, overrides
                    // whatever the dialog returned through the ref value.
                    manual_field_value = placeholder_replacer.Replace(
                        field_config.OdbcFieldValue);
                }

                // Example: three rows give a one-entry list holding the manual value, selected at
                // index 0; zero rows leave the list empty, yet the manual value is still applied
                // below.
                if (query_result.Rows.Count > 0)
                {
                    var list_items = new List<string>
                    {
                        manual_field_value
                    };

                    field_value_manager.SetListItems(list_items);
                    field_value_manager.SetListIndex(0);
                }
            }

            //Cannot split with multi-value
            field_value_manager.ManualFieldValue(
                manual_field_value, ManualValueSources.Result);

            return true;
        }
        
        return false;
    }

    private static bool EditZoneImageInSecondViewer(
        AppContext app_context, KfiContext kfi_context, KfiFieldContext field_context,
        IWrappedWindowReference owner, ILogger logger)
    {
        try
        {
            // A user-drawn rectangle takes precedence over ZoneRectangle.
            var capture_rectangle = field_context.State.UserDrawnZoneRectangle
                                    ?? field_context.State.ZoneRectangle;

            // ZonePageNumber is one-based, so 0 means no page; with an empty rectangle or an
            // undetermined page there is nothing to show.
            if (capture_rectangle.IsEmpty || !field_context.State.PageDetermined ||
                field_context.State.ZonePageNumber == 0)
            {
                kfi_context.EventNotifier.NotifyWarning(new NotificationEvent(
                    "Unable to show Secondary Viewer. No Zone exists for this KFI Field.",
                    ApplicationInstance.ApplicationInfo.ApplicationInstanceName));

                return false;
            }

            // Example: zone page 5 with an InputPageCount of 4 reports the missing page and stops
            // before PageAtIndex(4) is tried.
            if (field_context.State.ZonePageNumber >
                kfi_context.DocumentSummary.InputPageCount)
            {
                kfi_context.UserPrompts.ZonePageMissingError(
                    $"Unable to show Secondary Viewer. Zone page {
                        field_context.State.ZonePageNumber
                    } no longer exists in this document");

                return false;
            }

            var border_offset = field_context.FieldConfiguration.ZoneImageBorderOffset;

            // Negative inflation shrinks each side by the offset: X 100, Y 50, 300 by 200 with
            // offset 10 becomes X 110, Y 60, 280 by 180.
            var cropped_capture_rectangle =
                Rectangle.Inflate(
                    capture_rectangle, -border_offset, -border_offset);

            // ZonePageNumber counts document pages, while the page reference's Path and PageNumber
            // locate that page inside its source file.
            var input_file = kfi_context.DocumentSummary.Pages
                .PageAtIndex(field_context.State.ZonePageNumber - 1).PageReference;

            var page_image_info =
                ImageInfoQuery.GetImageInfo(input_file, logger);

            //Crop the crop image rectangle to the document edges (may have been resized outside of document?)
            var page_edge_rectangle = new Rectangle(
                0, 0, page_image_info.ImageWidth, page_image_info.ImageHeight);

            cropped_capture_rectangle = Rectangle.Intersect(
                cropped_capture_rectangle, page_edge_rectangle);

            // Catches a zone shrunk away by a large offset and one lying wholly off the page,
            // since either leaves zero or negative size.
            if (cropped_capture_rectangle.Width <= 0 ||
                cropped_capture_rectangle.Height <= 0)
            {
                logger.LogWarning(
                    "Unable to show Secondary Viewer. Zone has invalid dimensions " +
                    "after apply border offsets and cropping to page");

                return false;
            }

            var output_root_path = PathUtil.Combine(
                ApplicationInstance.TempFolder, "UserZoneImages");

            if (DirectoryUtil.Create(output_root_path, logger) != FileSystemResult.Ok)
            {
                return false;
            }

            var temp_zone_file_path = PathUtil.Combine(
                output_root_path, $"{Guid.NewGuid()}.tif");

            //Save the Zone area of the PageImage to a separate tiff file
            //And then open that in the Secondary Viewer
            if (SaveTempZoneImage(input_file.Path, input_file.PageNumber, 
                    cropped_capture_rectangle, temp_zone_file_path, true, logger))
            {
                // Only a true result from the viewer records the capture; otherwise the temp file
                // stays on disk unrecorded, yet the method still returns true after the save.
                if (SecondaryViewer_Form.ShowSecondaryViewer(
                        app_context, owner.Value as IWin32Window, logger,
                        [new FilePageReference(1, temp_zone_file_path)], 0, false,
                        field_context.FieldConfiguration.ZoneImageViewerCaption))
                {
                    field_context.State.UserCapturedZoneImage = true;
                    field_context.State.CapturedZoneImageFile = temp_zone_file_path;
                }

                return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            // Exceptions not caught inside SaveTempZoneImage, such as from the page lookup or the
            // viewer, are logged and turned into false.
            logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Appends the selected tiff page region to the output path
    /// </summary>
    private static bool SaveTempZoneImage(
        string source_tif_path, int page_number, Rectangle zone, string target_tif_path,
        bool overwrite, ILogger logger)
    {
        // Every exception in loading or saving is logged and turned into false. Unlike the other
        // helpers' catches, it is also passed to ApplicationInstance.Errors.
        try
        {
            var load_options = new LoadOptions();

            // A zone without positive size loads the whole page; EditZoneImageInSecondViewer only
            // calls with a positive zone, so there the page is always cropped.
            if (zone.Height > 0 && zone.Width > 0)
            {
                load_options.CropRectangle = zone;

                logger.LogDebug(
                    $"Loading zone image (L {zone.Left}, T {zone.Top}, R {zone.Right}, " +
                    $"B {zone.Bottom}) from page {page_number} in '{source_tif_path}'");
            }
            else
            {
                logger.LogDebug(
                    $"Loading zone image from entire page {page_number} " +
                    $"in '{source_tif_path}'");
            }

            var external_licensing_interface =
                (IImagXpressLicensing)ExternalLicensingProxy.Instance;

            var imagx_factory = new ImagXpressFactory(external_licensing_interface);

            // Factory and task are made per call; the using declarations dispose the image, then
            // the task, when the method exits.
            using var imagx_task = imagx_factory.Create();

            using var image = ImageX.FromFile(
                imagx_task, source_tif_path, page_number, load_options);

            var bit_depth_info = new BitDepthForSaving(image);

            var save_options = ImageDocumentRenderUtil.FallbackImageSaveOptions(
                    ImageXFormat.Tiff)
                .SelectSaveOptions(bit_depth_info.Query());

            // MultiPage is on only when not overwriting; when overwriting, the existing target is
            // deleted first, so the saved file holds just this page.
            save_options.Tiff.MultiPage = !overwrite;

            logger.LogDebug(
                $"Saving image '{target_tif_path}', Compression={
                    save_options.Tiff.Compression}");

            if (overwrite)
            {
                var deleter = new LoggedSafeFileDeleter(logger);
                deleter.Delete(target_tif_path);
            }

            image.Save(target_tif_path, save_options);

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            ApplicationInstance.Errors.ProcessException(ex);
            return false;
        }
    }

    /// <summary>
    /// Returns true whenever the folder dialog is confirmed, whatever value results, and false on
    /// cancel or an exception.
    /// </summary>
    private bool BrowseDirectoryName(
        KfiContext kfi_context, KfiFieldContext field_context,
        FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer,
        IWrappedWindowReference owner_window)
    {
        try
        {
            //Show the standard MS Placefolder browse dialog
            //User selects the directory name, or we show the full path (manually overwrite)
            var base_directory = placeholder_replacer.Replace(
                kfi_context.DocumentSummary.BaseOutputFolder);

            // The placeholder-resolved base output folder is both the dialog's start folder and
            // the prefix stripped from the choice.
            if (OIFileDialog.BrowseForFolder(
                owner_window.Value as IWin32Window, "Select Output Directory",
                base_directory, out var selected_path))
            {
                // The prefix match ignores case by current culture. Example: base C:\Out and
                // selection C:\out\Batch\A leave \Batch\A, which becomes Batch\A once the leading
                // backslash is removed.
                if (selected_path.StartsWith(base_directory, StringComparison.CurrentCultureIgnoreCase))
                {
                    var file_name = selected_path.SafeSubstring(base_directory.Length);

                    if (file_name.StartsWith("\\"))
                    {
                        //Remove leading separator char
                        file_name = file_name.SafeSubstring(1);
                    }

                    field_value_manager.ManualFieldValue(file_name, ManualValueSources.User);
                }
                else
                {
                    //Select Full path or Empty values are both the same. Just empty the value
                    field_value_manager.ManualFieldValue(string.Empty, ManualValueSources.User);
                }

                return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }
}
