/*
 * Implements the main viewer's page-level commands: choosing a page range, the document properties
 * and registration point dialogs, undo and redo, image tools (erase, crop, rotate, measure,
 * clipboard, secondary viewer), the annotation toolbar, and zooming to a drawn rectangle. Every
 * command works on _documentBatch, ViewModel and ThumbnailsPresenter, which must be refreshed
 * together after the batch changes. _loadingUndoSnapshot is raised while undo or redo reloads
 * pages, so OnAnnotationsChanged does not record a new snapshot. _pageMeasureLegend is written by
 * the Measure Legend tool and read by Measure Distance, so the legend must be measured first, on
 * the same page. The IActiveDocumentViewManager members convert between page indexes within the
 * active document and indexes in the whole batch.
 */
using PriraTor.Documents.Abstractions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Output;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Core.Environment.PdfDotNet;
using PriraTor.Core.Images;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Logging;
using PriraTor.Core.Kfis.ZonalOCR;
using PriraTor.Core.Scanning;
using PriraTor.Core.Scanning.ScannerAdapter;
using PriraTor.Core.Scanning.ScannerAdapter.Files;
using PriraTor.Core.Scanning.ScannerAdapter.TWAIN;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Variables;
using PriraTor.Core.Xml;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Imaging.DocumentPropertyProviders;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Documents.DocumentPropertyProviders;
using PriraTor.Desktop.Jobs.UI.Wpf.DocumentProperties;
using PriraTor.Desktop.Jobs.UI.Wpf.DocumentSeparation;
using PriraTor.Desktop.Jobs.UI.Wpf.PageDeeming;
using PriraTor.Desktop.Jobs.UI.Wpf.Squirters.DocumentSquirter;
using PriraTor.Desktop.Jobs.UI.Wpf.Squirters.ImageHistory;
using PriraTor.Desktop.Jobs.UI.Wpf.Squirters.ZonalOCR;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Kfis;
using PriraTor.Desktop.Kfis.UI.Wpf.RegoPointResultSummary;
using PriraTor.Desktop.Kfis.ViewManagers;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.ImageAnalysisAndTools;
using PriraTor.Desktop.UI.Wpf.MessageWindow;
using PriraTor.Desktop.UI.Wpf.Outputs;
using PriraTor.Desktop.UI.Wpf.ProgressDialog;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Desktop.UI.Wpf.SpinningWait;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UtilityPrograms;
using PriraTor.Drawing;
using PriraTor.Images;
using PriraTor.IO;
using PriraTor.Kfis.Configuration.Models;
using PriraTor.Kfis.Indexing;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Tools;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Platform.Shared.Windows;
using PriraTor.Platform.Shared.Windows.Native;
using PriraTor.Primitives;
using PriraTor.Server.Web.Client;
using PriraTor.Server.Web.Sdk.Models;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Uploads;
using FluentResults;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Newtonsoft.Json;
using PriraTor.Desktop.UI.Wpf.Sdk;
using AnnotationSources = PriraTor.Documents.AnnotationSources;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, System.Windows.Controls.UserControl>, IActiveDocumentViewManager, IJobViewManager, IJobProfileViewManager, IOdbcImageViewer, IKfiUserPrompts, IScannerSelectionViewManager, IScanViewManager, ISearchAndRedactProvider, IAnnotationViewer, IColourAndBrightnessListener
{
    /// <summary>
    /// Each button carries a set of zero-based batch page indexes, and the chosen button's set is
    /// returned. Cancel carries an empty array, so callers should treat an empty result as "do
    /// nothing". For example, when viewing index 2 of a 10-page batch, Current yields {2} and All
    /// Pages yields 0 to 9.
    /// </summary>
    private IEnumerable<int> PromptForPageRange(string dialog_message)
    {
        using (var prompt_msgBox = new CustomMessageBox_Dialog(_appContext, _logger))
        {
            var options = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<IEnumerable<int>>>()
            {
                new CustomMessageBox_Dialog.CustomMessageBoxButton<IEnumerable<int>>("Current",
                    Enumerable.Range(ViewModel.ViewedPageIndex, 1), $"The current page - page {ViewModel.ViewedPageNumber}"),
                new CustomMessageBox_Dialog.CustomMessageBoxButton<IEnumerable<int>>("&All Pages",
                    Enumerable.Range(0, _documentBatch.PageCount()), $"All {_documentBatch.PageCount()} pages"),
                new CustomMessageBox_Dialog.CustomMessageBoxButton<IEnumerable<int>>("&Cancel",
                    Array.Empty<int>())
            };

            // The First Document option appears only when the batch has more than one document. It
            // is inserted at position 1, after Current, and uses 0 to count-1, which treats the
            // first document's pages as the start of the batch.
            if (_documentBatch.Documents.Count > 1)
            {
                options.Insert(1, new CustomMessageBox_Dialog.CustomMessageBoxButton<IEnumerable<int>>("&First Document",
                    Enumerable.Range(0, _documentBatch.Documents.First().Pages.Count()),
                    $"The first document which contains {_documentBatch.Documents.First().Pages.Count()} pages"));
            }

            // The suffix is appended to the caller's message, and the return value is whatever set
            // the clicked button carries.
            return prompt_msgBox.ShowCustomMessageBoxDialog<IEnumerable<int>>(ViewWin32Window, dialog_message + " - Choose page range?:",
                options, CustomMessageBox_Dialog.CustomMessageBoxIcons.Question);
        }
    }

    /// <summary>
    /// Builds a list of property providers for the viewed page and shows them in the modal
    /// properties dialog alongside its thumbnail. A null dialog result becomes false through
    /// GetValueOrDefault.
    /// </summary>
    private async Task<bool> DisplayDocumentProperties()
    {
        int page_index = ViewModel.ViewedPageIndex;
        // The page is found by its position in the flattened page list of the batch, so page_index
        // must be a valid batch index.
        var page_reference = _documentBatch.Pages().ElementAt(page_index).PageReference;
        string thumbnail_path = await ThumbnailsPresenter.GetThumbnailPath(page_index);

        //create the providers
        var document_properties_providers = new List<PriraTor.Core.Documents.DocumentPropertyProviders.IDocumentPropertiesProvider>
        {
            new PriraTor.Core.Documents.DocumentPropertyProviders.BatchPropertiesProvider(_documentBatch, page_index)
        };

        // The batch context and job providers are added only when a job with a batch context is
        // running; outside a job, only the batch, image info and density providers appear.
        if (_job?.BatchContext is not null)
        {
            document_properties_providers.Add(new PriraTor.Core.Documents.DocumentPropertyProviders.BatchContextPropertiesProvider(_job.BatchContext, page_index, _logger));
            document_properties_providers.Add(new JobContextPropertiesProvider(_job, page_index, _appContext, _logger));
        }

        document_properties_providers.Add(new ImageInfoDocumentPropertiesProvider(page_reference, _logger));
        // The density provider receives a delegate rather than a value, so the density calculation
        // runs only when the provider calls it.
        document_properties_providers.Add(new ImageDensityPropertiesProvider(() => EnsureFullPageDensityDetailsOrDefault(page_reference, _job?.JobConfiguration,
            CurrentEnhanceProfileOrDefault()), _logger));
            
        return DocumentPropertiesView.ShowDialog(document_properties_providers, thumbnail_path, "Document Properties", _appContext, ViewWin32Window, _logger)
            .GetValueOrDefault();
    }

    /// <summary>
    /// First reuses density details cached in the batch's extended properties, keyed by page
    /// reference. If the full-page test result is missing, it calculates the details and writes
    /// them back to that cache. Without a job there is no cache, so the details are calculated on
    /// every call.
    /// </summary>
    private async Task<ImageDensityDetails> EnsureFullPageDensityDetailsOrDefault(IFilePageReference page_reference, JobConfiguration job,
        EnhanceProfileConfiguration enhancement_profile)
    {
        var batch_extended_properties = _job?.BatchContext?.Batch.ExtendedProperties as BatchExtendedProperties;
        var page_density_details = batch_extended_properties?.ImageDensityDetails?.ValueOrDefault(page_reference) ?? new ImageDensityDetails();
        if (page_density_details.FullPageTestResult is null)
        {
            // The calculation runs on the thread pool so the UI thread is not blocked while the
            // image is analysed.
            var calculated_details = await Task.Run(() =>
                ImageDensityDetailsQuery.CalculateForPageOrDefault(page_reference, job, enhancement_profile, _logger));
            batch_extended_properties?.ImageDensityDetails?.Store(page_reference, calculated_details);
            // If the calculation returns null, the cached or empty details are kept, so callers
            // never receive null.
            page_density_details = calculated_details ?? page_density_details;
        }

        return page_density_details;
    }

    /// <summary>
    /// Shows the found and expected registration points for the viewed page. This is possible only
    /// while the page's document has a KFI context holding zonal state for that batch page index;
    /// otherwise the user is told and nothing else happens.
    /// </summary>
    private void ShowRegistrationPointInfo()
    {
        var page = _documentBatch.LookupPage(ViewModel.ViewedPageIndex);
        var kfi_context = KfiContextQuery.GetDocumentKfiContextOrNull(page.Document);
        if (kfi_context is null)
        {
            LoggingNotification.LogInformationAndShowUser("Registration Point information is not currently available (It can only be viewed during KFI processing)", "Registration Information");
            return;
        }

        // A missing entry leaves zone_page null, and the next check catches that.
        kfi_context.State.ZonalPages.TryGetValue(ViewModel.ViewedPageIndex, out var zone_page);
        if (zone_page?.FoundPoints is null || zone_page.TemplatePage is null)
        {
            LoggingNotification.LogInformationAndShowUser($"No Registration Point information is available for page {ViewModel.ViewedPageNumber}", "Registration Information");
            return;
        }

        // Converts the zero-based position of the template page into the page number given to
        // FilePageReference (index 1 becomes page 2). If the template page is not in the list, a
        // null reference is passed instead.
        int template_page_index = kfi_context.KfiConfiguration.TemplatePages.IndexOf(zone_page.TemplatePage);
        var template_page_reference = template_page_index > -1
            ? new FilePageReference(template_page_index + 1, kfi_context.KfiConfiguration.GetTemplatePath(_appContext))
            : null;

        // The owner handle and saved settings give the summary window its remembered position.
        var window_position = new WindowPositionFromSettings(_appContext.ConfigFile, ViewWin32Window.Handle, _logger);

        var regosummary_presenter = new RegoPointResultSummaryPresenter(
            zone_page.RegoPointResults,
            zone_page.TemplatePage.RegistrationPoints,
            template_page_reference,
            page.Page.PageReference,
            window_position,
            _logger);

        regosummary_presenter.ShowDialog();
        // Temporary files are removed only after the modal dialog has closed.
        regosummary_presenter.CleanupTempFiles();
    }

    /// <summary>
    /// Restores one snapshot, or all of them, and then rebuilds the thumbnails and counters from
    /// the batch. _loadingUndoSnapshot is reset in the finally block, so an exception cannot leave
    /// annotation changes permanently ignored. When no pages remain, DisplayPage(-1) clears the
    /// viewer.
    /// </summary>
    private Task<bool> Undo(bool all)
    {
        try
        {
            _loadingUndoSnapshot = true;

            if (all)
            {
                _documentBatch.UndoAll();
            }
            else
            {
                _documentBatch.Undo();
            }

            // The pages are materialised once so that the thumbnail update, the emptiness check
            // and the page count all see the same list.
            var document_pages = _documentBatch.LookupPages().ToList();

            ThumbnailsPresenter.UpdatePages(document_pages);
            if (document_pages.Any())
            {
                ThumbnailsPresenter.UpdateActiveThumbnail(_documentBatch.ViewedPageIndex);
            }
            else
            {
                DisplayPage(-1);
            }

            ViewModel.PageCount = document_pages.Count();
            ViewModel.CanUndo = _documentBatch.CanUndo;
            ViewModel.CanRedo = _documentBatch.CanRedo;
        }
        finally
        {
            _loadingUndoSnapshot = false;

        }

        return Task.FromResult(true);
    }

    /// <summary>
    /// Like Undo, except that it remembers the viewed index before the redo and clamps it into the
    /// new page range. For example, viewing index 7 when the redo leaves 5 pages gives Min(7, 4) =
    /// 4, so thumbnail 4 becomes active.
    /// </summary>
    private Task<bool> Redo(bool all)
    {
        try
        {
            _loadingUndoSnapshot = true;

            int viewed_page = _documentBatch.ViewedPageIndex;

            if (all)
            {
                _documentBatch.RedoAll();
            }
            else
            {
                _documentBatch.Redo();
            }

            var document_pages = _documentBatch.LookupPages().ToList();

            ThumbnailsPresenter.UpdatePages(document_pages);
            if (document_pages.Any())
            {
                viewed_page = Math.Max(0, Math.Min(viewed_page, document_pages.Count - 1));
                // The active thumbnail is set directly, by position, from the clamped index.
                ThumbnailsPresenter.ViewModel.ActiveThumbnail = ThumbnailsPresenter.ViewModel.Thumbnails[viewed_page];
            }
            else
            {
                DisplayPage(-1);
            }

            ViewModel.PageCount = document_pages.Count();
            ViewModel.CanUndo = _documentBatch.CanUndo;
            ViewModel.CanRedo = _documentBatch.CanRedo;
        }
        finally
        {
            _loadingUndoSnapshot = false;
        }

        return Task.FromResult(true);
    }

    /// <summary>
    /// Turns the annotation toolbar off, because only one tool can be active. Choosing the tool
    /// that is already selected deselects it. The three tools that need a drawn line first show the
    /// user an instruction; other tools show none.
    /// </summary>
    private void SelectImageTool(ImageTools selected_tool)
    {
        ViewModel.AnnotationToolbarEnabled = false; // only one tool can be active at any one time
        if (selected_tool != ViewModel.CurrentImageTool)
        {
            switch (selected_tool)
            {
                case ImageTools.MeasureDistance:
                    ShowInformationMessageToUser("Draw a line on the image whose distance you want to measure");
                    break;
                case ImageTools.MeasureLegend:
                    ShowInformationMessageToUser("Draw a line on the image along the whole length of the plan/map legend");
                    break;
                case ImageTools.RotateUsingLine:
                    ShowInformationMessageToUser("Draw a reference line on the image from left to right that should be made horizontal");
                    break;
            }
            ViewModel.CurrentImageTool = selected_tool;
        }
        else
        {
            ViewModel.CurrentImageTool = ImageTools.None; // de-selecting a tool
        }
    }

    /// <summary>
    /// Logs the message, then shows a modal information box owned by the main window and titled
    /// with the application name.
    /// </summary>
    private void ShowInformationMessageToUser(string message)
    {
        _logger.LogInformation(message);
        System.Windows.MessageBox.Show(_appViewManager.Window, message, ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
    }

    /// <summary>
    /// Acts on a shape the user finished drawing with the current tool, always for the viewed page
    /// only. The erase, crop, border and rotate tools return the EnhancePages task with an
    /// enhancement that always applies. Only the branches that break reach the reset of
    /// CurrentImageTool to None and the completed true task.
    /// </summary>
    private Task<bool> OnImageToolItemAdded(ImageToolElement item)
    {
        var page_indexes = new[] {ViewModel.ViewedPageIndex};

        switch (item.Tool)
        {
            case ImageTools.EraseArea:

                return EnhancePages(page_indexes, new []
                {
                    new PriraTor.Images.Enhancements.ImageEnhancement
                    {
                        Enhancement = new PriraTor.Images.Enhancements.Drarivan.EraseAreaEnhancement(item.Area),
                        Condition = PriraTor.Images.Enhancements.AlwaysEnhanceCondition.Instance
                    }
                });

            case ImageTools.CropBorder:
                
                return EnhancePages(page_indexes, new[]
                {
                    new PriraTor.Images.Enhancements.ImageEnhancement
                    {
                        Enhancement = new PriraTor.Images.Enhancements.Drarivan.CropAreaEnhancement(item.Area),
                        Condition = PriraTor.Images.Enhancements.AlwaysEnhanceCondition.Instance
                    }
                });

            // The drawn rectangle marks the area to keep, so it is turned into border widths:
            // left, top, image width minus Right, and image height minus Bottom. For example, a
            // 2000x3000 image with an area from (100,150) to (1900,2800) gives margins of 100,
            // 150, 100 and 200.
            case ImageTools.EraseBorder:

                var page_info = ImageInfoQuery.GetImageInfo(_documentBatch.Pages().ElementAt(ViewModel.ViewedPageIndex).PageReference, _logger);

                return EnhancePages(page_indexes, new[]
                {
                    new PriraTor.Images.Enhancements.ImageEnhancement
                    {
                        Enhancement = new PriraTor.Images.Enhancements.Drarivan.EraseBorderEnhancement(new Margins(
                            item.Area.Left,
                            item.Area.Top,
                            page_info.ImageWidth - item.Area.Right,
                            page_info.ImageHeight - item.Area.Bottom)),
                        Condition = PriraTor.Images.Enhancements.AlwaysEnhanceCondition.Instance
                    }
                });

            // The measured length is the diagonal of the drawn box; a 300 by 400 pixel box gives
            // 500 pixels. It is scaled by the stored legend for this page.
            case ImageTools.MeasureDistance:

                var batchpage_distance = _documentBatch.LookupPage(ViewModel.ViewedPageIndex);

                double GetHypotenuse()
                {
                    return Math.Sqrt(Math.Pow(item.Area.Width, 2) + Math.Pow(item.Area.Height, 2));
                }

                DisplayDistanceBasedOnLegendMeasurement(batchpage_distance.Page.Guid, GetHypotenuse(), _pageMeasureLegend, _appViewManager.Window);
                break;

            case ImageTools.Ruler:

                string msg = $"Width = {item.Area.Width} pixels, Height = {item.Area.Height} pixels";
                _logger.LogInformation(msg);
                System.Windows.MessageBox.Show(_appViewManager.Window, msg, "Ruler", MessageBoxButton.OK, MessageBoxImage.Information);
                break;

            // The diagonal of the drawn line becomes the legend's pixel length. Cancelling either
            // prompt stores null, which clears any earlier legend.
            case ImageTools.MeasureLegend:

                var batchpage_measurelegend = _documentBatch.LookupPage(ViewModel.ViewedPageIndex);
                double hypotenuse = Math.Sqrt(Math.Pow(item.Area.Width, 2) + Math.Pow(item.Area.Height, 2));
                _pageMeasureLegend = MeasureLegendLength(batchpage_measurelegend.Page.Guid, hypotenuse, ViewWin32Window);
                break;

            // The drawn line's slope is turned into degrees and negated, so the line becomes
            // horizontal. For example, width 100 and height 5 give Atan2 of about 2.86 degrees, so
            // the page is rotated by about -2.86.
            case ImageTools.RotateUsingLine:

                double opposite = item.Area.Height;
                double adjacent = item.Area.Width;
                double angle_to_rotate_in_degrees = -(Math.Atan2(opposite, adjacent) * (180 / Math.PI)); // convert from rad to deg

                // A zero angle occurs when the drawn height is 0. The user is warned, and no
                // enhancement is queued.
                if (angle_to_rotate_in_degrees == 0)
                {
                    string warning_msg = "Skipping rotation. 0 degrees rotation was calculated using the drawn line. Try drawing a longer line if you think this is incorrect.";
                    _logger.LogWarning(warning_msg);
                    System.Windows.MessageBox.Show(_appViewManager.Window, warning_msg, ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    return EnhancePages(page_indexes, new[]
                    {
                        new PriraTor.Images.Enhancements.ImageEnhancement
                        {
                            Enhancement = new PriraTor.Images.Enhancements.Drarivan.RotateEnhancement(angle_to_rotate_in_degrees),
                            Condition = PriraTor.Images.Enhancements.AlwaysEnhanceCondition.Instance
                        }
                    });
                }

                break;

            // Both of these tools pass the drawn rectangle as the region to copy or send.
            case ImageTools.CopyToClipboard:
                CopyViewedImageToClipboard(item.Area);
                break;

            case ImageTools.SendToSecondaryViewer:
                SendPagesTo2ndViewer(item.Area, page_indexes);
                break;
        }

        ViewModel.CurrentImageTool = ImageTools.None;

        return Task.FromResult(true);
    }

    /// <summary>
    /// Asks for the real-world length of the legend, repeating the prompt until the input parses to
    /// a positive number. Cancelling the length prompt or the units prompt returns null. The units
    /// text is accepted as entered, including empty text.
    /// </summary>
    private PageMeasureLegend MeasureLegendLength(Guid page_guid, double line_length, IWin32Window owner)
    {
        double legend_length = 0;
        string legend_units = string.Empty;

        bool tryagain = true;

        while (tryagain)
        {
            string x = string.Empty;

            if (InputBox_Dialog.InputBox("Enter the legend length (e.g. 5, 10, 100)", "Legend Distance", ref x, owner) ==
                DialogResult.OK)
            {
                // Zero, negative and non-numeric input each log a warning and beep, and the prompt
                // is shown again.
                if (double.TryParse(x, out legend_length) && legend_length > 0)
                {
                    tryagain = false;
                }
                else
                {
                    _logger.LogWarning($"Unable to convert input text {x} to a positive number");
                    System.Media.SystemSounds.Beep.Play();
                }
            }
            else
            {
                return null;
            }
        }

        if (InputBox_Dialog.InputBox("Enter the legend units (e.g. cm, m, km)", "Legend Units", ref legend_units, owner) == DialogResult.OK)
        {
            return new PageMeasureLegend
            {
                PageGuid = page_guid,
                LineLength = line_length,
                LegendLength = legend_length,
                LegendUnits = legend_units
            };
        }

        return null;
    }

    /// <summary>
    /// Scales a measured pixel length by the legend ratio, but only when the legend was measured on
    /// the same page (matched by page Guid). For example, a legend line of 200 px standing for 10
    /// km makes a 500 px line (500 / 200) * 10 = 25 km. Any exception is logged and not rethrown.
    /// </summary>
    private void DisplayDistanceBasedOnLegendMeasurement(Guid page_guid, double line_length, PageMeasureLegend measure_legend, System.Windows.Window owner)
    {
        try
        {
            if (measure_legend != null && measure_legend.PageGuid == page_guid)
            {
                var approx_distance = (line_length / measure_legend.LineLength) * measure_legend.LegendLength;

                string msg = $"Approximate Distance = {approx_distance} {measure_legend.LegendUnits}";
                _logger.LogInformation(msg);
                System.Windows.MessageBox.Show(owner, msg, "Distance");
            }
            else
            {
                string msg = "Please use 'Measure Legend' menu option first, before using Measure Distance on this page.";
                _logger.LogWarning(msg);
                System.Windows.MessageBox.Show(owner, msg, PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Clears any image tool, so only one overlay is shown at a time. Turning the toolbar off
    /// commits the pending toolbar annotations into the page images; a failed commit is logged and
    /// the toolbar stays off. Turning it on is refused while the KFI panel is shown.
    /// </summary>
    private void ToggleAnnotationToolbar()
    {
        ViewModel.CurrentImageTool = ImageTools.None; // only one tool/overlay shown at a time

        if (ViewModel.AnnotationToolbarEnabled)
        {
            ViewModel.AnnotationToolbarEnabled = false;
            AnnotationToolbarPresenter.Enabled = false;

            if (_documentBatch is not null)
            {
                try
                {
                    CommitAnnotationsToPages();
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                    _logger.LogWarning("Failed to commit annotations to pages");
                }

            }
        }
        else
        {
            if (ViewModel.ShowKfiPanel)
            {
                FadingNotification.ShowDialog("The annotation toolbar is disabled during KFI indexing", ViewWin32Window, _logger);
                return;
            }

            ViewModel.AnnotationToolbarEnabled = true;
            AnnotationToolbarPresenter.Enabled = true;
        }
    }

    /// <summary>
    /// Ignored while undo or redo is reloading pages, so restoring a snapshot does not create
    /// another one. Otherwise the snapshot is taken before the page is changed, so Undo returns to
    /// the earlier annotations.
    /// </summary>
    private void OnAnnotationsChanged(AnnotationsChangedCommandArgs args)
    {
        if (!_loadingUndoSnapshot)
        {
            _documentBatch.AddSnapshot("Annotations Changed", ViewModel.ViewedPageIndex);

            var pagemap = _documentBatch.LookupPage(ViewModel.ViewedPageIndex);
            // Marking the source as Toolbar is what CommitAnnotationsToPages later uses to choose
            // which pages to burn in.
            pagemap.Page.AnnotationSource = AnnotationSources.Toolbar;
            pagemap.Page.AnnotationData = args.Data;
            // The revision is incremented before the thumbnail update, so the changed page has a
            // new revision when its thumbnail is refreshed.
            pagemap.Page.Revision++;

            ThumbnailsPresenter.UpdatePage(pagemap);

            ViewModel.ViewedImage.AnnotationData = args.Data;
            ViewModel.HasAnnotations = args.HasElements;
            ViewModel.CanUndo = _documentBatch.CanUndo;
        }
    }

    /// <summary>
    /// Brands the toolbar annotations with every layer shown, with colour only if the command
    /// allows it, with no opaque background and without capturing redacted text.
    /// </summary>
    private Task OnBrandCurrentImage(BrandImageCommandArgs args)
    {
        var options = new PriraTor.Core.Imaging.Annotations.BrandAnnotationsOptions
        {
            AllowColour = args.AllowColour,
            CaptureRedactedText = false,
            ForceOpaqueBackground = false,
            ShowAllLayers = true
        };

        return BrandAnnotations(options, true);
    }

    /// <summary>
    /// Edits the stamp text in place through the args. Cancelling the input box sets Cancel, and
    /// the text is left as it was.
    /// </summary>
    private void OnChangeStampText(ChangeStampTextCommandArgs args)
    {
        string response = args.StampText;

        if (InputBox_Dialog.InputBox("Enter new text", "Change Text", ref response, ViewWin32Window) == DialogResult.OK)
        {
            args.StampText = response;
        }
        else
        {
            args.Cancel = true;
        }
    }

    /// <summary>
    /// Calculates a zoom factor for each axis as display size divided by selection size, and uses
    /// the smaller one so the whole selection fits. For example, a 1000x800 display and a 200x400
    /// selection give 5 and 2, so the zoom is 2 (200%). The scroll target then centres on the
    /// custom area.
    /// </summary>
    private void OnZoomRectangleSelected(ImageToolElement args)
    {
        var mainview = View as MainView;

        var ix_view = (System.Windows.Forms.Control)mainview.MainImageXView.IXView;

        double zoom_factor_x = Convert.ToDouble(ix_view.DisplayRectangle.Width) / Convert.ToDouble(args.Area.Width);
        double zoom_factor_y = Convert.ToDouble(ix_view.DisplayRectangle.Height) / Convert.ToDouble(args.Area.Height);

        // we need to find the smallest zoom factor to ensure we do not zoom beyond a few pixels about
        double required_zoom_factor = Math.Min(zoom_factor_x, zoom_factor_y);

        _logger.LogInformation($"Zooming on user selected rectangle {args.Area} with a new zoom factor of {required_zoom_factor:0.##%}");

        ViewModel.SolleVik = new SolleVik(ZoomTypes.Percentage, required_zoom_factor);
        ViewModel.ScrollTarget = new ScrollTarget(ZoomRegions.CustomArea, args.Area);
    }

    /// <summary>
    /// Commits the annotations of every page whose source is Toolbar into that page's image, using
    /// the job's batch repository or the local fallback. For each page that was actually modified,
    /// its thumbnail is refreshed; if it is the viewed page, the viewed image is replaced without
    /// raising a notification. The batch is saved only when a job is running.
    /// </summary>
    private void CommitAnnotationsToPages()
    {
        if (_documentBatch.LookupPages().Any(p => p.Page.AnnotationSource == AnnotationSources.Toolbar))
        {
            var pages = _documentBatch.LookupPages().Where(p => p.Page.AnnotationSource == AnnotationSources.Toolbar).ToList();

            // The ImagXpress instance is wrapped in a LazyDisposable built by a factory, and the
            // using block disposes it after all pages are processed.
            using (var imagX = new PriraTor.Primitives.LazyDisposable<Drarivan.ImagXpressSdk.ImagXpress>(() => new PriraTor.Images.Drarivan.ImagXpressFactory(Core.Common.ExternalLicensingProxy.Instance).Create()))
            {
                foreach (var page in pages)
                {
                    var commit_completion =
                    PriraTor.Core.Documents.Imaging.Annotations.OutputPageAnnotationManager.CommitAnnotations(
                        imagX,
                        _job?.BatchContext?.BatchRepository ?? BatchRepository, _documentBatch, page.Page, _logger);

                    if (commit_completion.PageWasModified)
                    {
                        if (page.BatchPageIndex == _documentBatch.ViewedPageIndex)
                        {
                            ViewModel.SetViewedImageWithoutNotification(new ImageViewPage
                            {
                                Path = page.Page.PageReference.Path,
                                PageNumber = page.Page.PageReference.PageNumber,
                                AnnotationData = page.Page.AnnotationData
                            });
                        }

                        ThumbnailsPresenter.UpdatePage(page);
                    }
                }
            }

            if (_job is not null)
            {
                _job.SaveBatch();
            }

            ViewModel.CanUndo = _documentBatch.CanUndo;
        }
    }

    /// <summary>
    /// Created on first use under the common data folder's Batches directory, then cached in
    /// _batchRepository.
    /// </summary>
    public IBatchRepository BatchRepository => _batchRepository ??= new LocalBatchRepository(PathUtil.Combine(_appContext.CommonDataFolder, "Batches"), _logger);

    /// <summary>
    /// Returns the viewed page's index within the active document, or -1 when nothing is viewed or
    /// the viewed page belongs to another document.
    /// </summary>
    int IActiveDocumentViewManager.ViewedPageIndex
    {
        get
        {
            if (ViewModel.ViewedPageIndex > -1)
            {
                var docpage = _documentBatch.LookupPage(ViewModel.ViewedPageIndex);
                if (docpage.DocumentIndex == ThumbnailsPresenter.ViewModel.ActiveDocument)
                {
                    return docpage.DocumentPageIndex;
                }
            }

            return -1;
        }
    }

    int IJobViewManager.ViewedPageIndex => ViewModel.ViewedPageIndex;
        
    /// <summary>
    /// Converts an index within the active document to a batch index and selects that page through
    /// the job's profile view manager. An unresolved index (-1) is ignored.
    /// </summary>
    void IActiveDocumentViewManager.SelectPageByIndex(int page_index)
    {
        int resultant_page = ((IActiveDocumentViewManager)this).LookupBatchPageIndex(page_index);
        if (resultant_page > -1)
        {
            _job.ProfileViewManager.SelectPageByIndex(resultant_page);
        }
    }

    /// <summary>
    /// Adds the offset to the batch index of the active document's first page. For example, a
    /// document starting at batch page 12 and page_index 3 give 15. Returns -1 when no page belongs
    /// to the active document.
    /// </summary>
    int IActiveDocumentViewManager.LookupBatchPageIndex(int page_index)
    {
        var docpage = _documentBatch.LookupPages()
            .FirstOrDefault(pm => pm.DocumentIndex == ThumbnailsPresenter.ViewModel.ActiveDocument);
        if (docpage != null)
        {
            return docpage.BatchPageIndex + page_index;
        }

        return -1;
    }
}
