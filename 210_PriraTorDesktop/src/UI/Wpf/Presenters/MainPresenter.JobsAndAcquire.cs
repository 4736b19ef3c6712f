/*
 * Saves the loaded batch as a PDF or multi-page TIFF, runs job commands, prints, changes zoom and
 * opens the admin and help dialogs for the main presenter. Job commands such as process, profile,
 * email, reload, acquire and show-form each build a JobActionOptions and go through
 * PerformJobAction. PerformJobAction shares one lazily created _jobContext and one replaceable
 * cancellation source with CancelJobAction. It commits annotations, awaits JobManager.Process and,
 * in its finally block, may drop a context that has no batch context. The zoom commands write
 * ViewModel.SolleVik, while the print options and corner navigation read ViewModel.ActualSolleVik.
 */
#region

using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Balancing;
using PriraTor.Core.Documents.Imaging.Annotations;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Documents.ImportRendering.Text;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.Documents.Serialisers;
using PriraTor.Core.Images;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Jobs.ViewManagers;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Printing;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Auditing;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Help.UI.Wpf.Presenters;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Managers;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Kfis.UI;
using PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Printing;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.Options;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.Desktop.UI.Wpf.Views;
using PriraTor.Documents;
using PriraTor.Drawing.Extensions;
using PriraTor.IO;
using PriraTor.Kfis.Export;
using PriraTor.Kfis.ImageViewers;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Ocr;
using PriraTor.Scanning;
using PriraTor.Settings;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows;
using PriraTor.Windows.Native;
using PriraTor.Windows.Native.Custom;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DialogResult=System.Windows.Forms.DialogResult;
using HorizontalAlignment=PriraTor.Drawing.HorizontalAlignment;
using IWin32Window=System.Windows.Forms.IWin32Window;
using UserControl = System.Windows.Controls.UserControl;

#endregion

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
  internal partial class MainPresenter :
    PresenterBaseDeprecated<MainViewModel, UserControl>,
    IActiveDocumentViewManager,
    IJobViewManager,
    IJobProfileViewManager,
    IOdbcImageViewer,
    IKfiUserPrompts,
    IScannerSelectionViewManager,
    IScanViewManager,
    ISearchAndRedactProvider,
    IAnnotationViewer,
    IColourAndBrightnessListener
  {
    /// <summary>
    /// Shows a save dialog and, on OK, chooses a render engine from the file extension and renders
    /// every batch page into one file. The task holds true when the dialog is cancelled and
    /// result.Success after a render; exceptions raised inside propagate once the finally block has
    /// cleaned up.
    /// </summary>
    private Task<bool> SaveFileAs()
    {
      using (var save_dialog = new OIFileDialog(FileDialogTypes.Save))
      {
        save_dialog.FilePath = string.Empty;
        save_dialog.DirectoryPath = this._previousSaveAsFolder;
        save_dialog.AddFileType("PDF [Text Searchable]", "*.pdf");
        save_dialog.AddFileType("PDF [Image Only]", "*.pdf");
        save_dialog.AddFileType("TIFF Images", "*.tif");
        save_dialog.Title = "Store Image";
        // The last chosen filter is kept in app config and written back after OK, so the next
        // dialog opens on it.
        save_dialog.DefaultFilterName = _appContext.AppConfig.DefaultSaveFileType;

        if (save_dialog.ShowDialog(this.ViewWin32Window) == DialogResult.OK)
        {
          _appContext.AppConfig.DefaultSaveFileType = save_dialog.SelectedFilterName;

          var output_pdf_path = save_dialog.FilePath;

          _logger.LogInformation($"User selected to Save As to file '{output_pdf_path}'");

          // Stores the displayed page's annotation edits on the pages before they are read for
          // rendering.
          CommitAnnotationsToPages();

          // Set before rendering, so the folder is remembered even when the save then fails.
          _previousSaveAsFolder = Path.GetDirectoryName(output_pdf_path);

          // A fixed-name work folder under the application temp folder; the finally block deletes
          // it whatever the outcome.
          var temp_output_folder = PathUtil.Combine(ApplicationInstance.TempFolder, "OutputRender");

          // Declared outside the try so the finally block can dispose it.
          IDocumentRendererFactory? render_factory = null;
          try
          {
            // The extension is lower-cased so "Scan.TIFF" gives ".tiff" and MultiPageTiff. A name
            // such as "report.png", or one with no extension, throws before any folder is created.
            var output_extension = Path.GetExtension(output_pdf_path).ToLowerInvariant();
            var render_engine = RenderEngines.None;
            switch (output_extension)
            {
            case ".pdf":
              render_engine = RenderEngines.Pdf;
              break;

            case ".tif":
            case ".tiff":
              render_engine = RenderEngines.MultiPageTiff;
              break;

            default:
              throw new InvalidOperationException(
                $"No renderer is registered for the extension type '{output_extension}'");
            }

            IRenderOptions renderOptions;
            // Maps the engine to render options and a renderer factory. The first switch sets only
            // Pdf or MultiPageTiff, so this default is reached only if those two switches
            // disagree.
            switch (render_engine)
            {
            case RenderEngines.MultiPageTiff:
            {
              // TIFF output uses the fallback image save and conversion options throughout.
              var image_save_options = ImageDocumentRenderUtil.FallbackImageSaveOptions();
              var render_pdf_to_image_options = ImageDocumentRenderUtil.FallbackRenderPdfToImageOptions();
              var render_image_to_image_options = ImageDocumentRenderUtil.FallbackRenderImageToImageOptions();
              renderOptions = TextDocumentRenderUtil.FallbackImageDocumentRenderOptions();
              render_factory = new ImageDocumentRendererFactory(render_pdf_to_image_options,
                render_image_to_image_options,
                image_save_options,
                _logger);
              break;
            }

            case RenderEngines.Pdf:
            {
              // A prefix test on the filter's display name: "PDF [Text Searchable]" gives true,
              // and "PDF [Image Only]" gives false.
              var text_searchable = save_dialog.SelectedFilterName.StartsWith("PDF [Text Searchable]",
                StringComparison.CurrentCultureIgnoreCase);

              //Rendering PDF for output using best available settings - video help and other defaults created with these settings
              var save_options = ImageDocumentRenderUtil.FallbackImageSaveOptions();
              renderOptions = FallbackPdfDocumentRenderUtil.FallbackPdfDocumentRenderOptions(text_searchable);
              var ocr_image_optimiser = OcrImageOptimiserFactory.Instance.Create(true);
              render_factory = new MivozaPdfDocumentRendererFactory(new NullManualOcrZoneSelector(),
                new NullOcrWordVerifier(),
                (PdfDocumentRenderOptions)renderOptions,
                PriraTorOcrOptions.Default(),
                ExtractPdfTextModes.UseImagedDataOnly,
                null,
                null,
                save_options,
                ocr_image_optimiser,
                this._memoryServices,
                this._logger);
              break;
            }

            default:
              throw new InvalidOperationException(
                $"No renderer handler found for the output type '{output_extension}'");
            }

            // The folder must exist before it becomes TempBuildFolder. Failure throws out of
            // SaveFileAs once the finally block has run.
            if (DirectoryUtil.Create(temp_output_folder, _logger) != FileSystemResult.Success)
            {
              throw new DirectoryNotFoundException($"Unable to create directory '{temp_output_folder}'");
            }

            renderOptions.TempBuildFolder = temp_output_folder;

            DocumentRenderResult result;
            // The page listener is sized by the batch page count so progress can be reported per
            // page. Both listeners are disposed before the result is examined.
            using (var page_render_listener_ =
              new ProgressPageRenderListener(this.ItemProgressFactory, this._documentBatch.PageCount()))
            using (var document_builder_listener_ = new ProgressDocumentBuilderListener(this.ItemProgressFactory))
            {
              // Pages are passed in batch order as references, and CancellationToken.None means
              // the render cannot be cancelled from the UI.
              result = DocumentRenderer.Render(_documentBatch.Pages().Select(p => p.PageReference).ToArray(),
                  output_pdf_path,
                  render_factory,
                  renderOptions,
                  CancellationToken.None,
                  _logger,
                  null,
                  page_render_listener_,
                  document_builder_listener_);
            }

            if (result.Success)
            {
              _logger.LogInformation($"Saved to file '{output_pdf_path}' successfully");
            }
            else
            {
              // A failed render is logged, shown to the user and returned as false.
              LoggingNotification.LogWarningAndShowUser($"Failed to save file '{output_pdf_path}' - {result.Exception.Message}", "Save Error");
            }

            return Task.FromResult(result.Success);

          }
          finally
          {
            (render_factory as IDisposable)?.Dispose();
            // The work folder is removed on success, failure and exception alike.
            SafeDirectoryDeleter directory_deleter = new DebugLoggedSafeDirectoryDeleter(_logger);
            directory_deleter.Delete(temp_output_folder);
          }
        }
      }

      // A cancelled dialog also yields true, so callers see cancel and success the same way.
      return Task.FromResult(true);
    }

    /// <summary>
    /// Wires this presenter in as the view, profile, scan and scanner-selection manager. Each call
    /// makes fresh KFI session and pending-notification collections, so replacing the context
    /// discards them.
    /// </summary>
    private JobContext CreateJobContext() => new JobContext
    {
      ItemProgressFactory = ItemProgressFactory,
      MainWindowHandle = ViewWin32Window,
      MainWindow = _appViewManager.Window,
      ViewManager = this,
      ProfileViewManager = this,
      KfiViewManager = KfiPanelPresenter,
      ScanViewManager = this,
      ScannerSelectionViewManager = this,
      KfiSessions = new(),
      PendingNotifications = new()
    };

    /// <summary>
    /// Runs one job action while the view shows busy. The action result is returned, and None is
    /// returned when Process throws, because the exception is logged and shown rather than
    /// rethrown.
    /// </summary>
    public async Task<JobActionResult> PerformJobAction(JobActionOptions user_action_params = null)
    {
      // The context is created once and reused across calls; only ClearDisconnectedJobContext or
      // ReloadBatch replaces it.
      if (_jobContext == null)
      {
        _jobContext = CreateJobContext();
      }

      // The previous source is disposed before being replaced, so CancelJobAction always signals
      // the current job's token.
      _jobCts?.Dispose();

      _jobCts = new CancellationTokenSource();

      var result = JobActionResult.None;

      // Paired with the finally block, which clears IsBusy even after an exception.
      this.ViewModel.IsBusy = true;
      // May be null, which is the default argument.
      _jobContext.UserAction = user_action_params;

      try
      {
        if (this.ViewModel.BatchIsLoaded)
        {
          // On entry, save the annotation changes from the currently displayed page. If the user Quick Processes, or Cancels to Print, we want to keep those annotations.
          CommitAnnotationsToPages();
        }

        // Processing the job may change the batch that is loaded.
        result = await JobManager.Process(_appContext, _jobContext, _kfiGlobalVariables, _eventNotifier, this.ViewWin32Window.Handle, _jobCts.Token, this._memoryServices, _logger);

        // And the UseJobButton state may have changed. So we must process it again.
        if (result != JobActionResult.ClosedWithKfiSuccess)
        {
          // Job buttons reappear when the interface allows them or when the user left the button
          // menu; a KFI-success close skips this step.
          if (this.ViewModel.CanShowJobButtons || result == JobActionResult.JobButtonMenuExit)
          {
            _appViewManager.ShowJobButtons();
          }
        }
      }
      catch (Exception ex1)
      {
        _logger.LogError(ex1, "{error}", ex1);
        // The error is shown modally; the finally block below still runs afterwards.
        _ = MessageBox.Show(ex1.Message, ApplicationInstance.ApplicationInfo.ApplicationName,
          MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      finally
      {
        // If it was a KFI job that failed to create a batch, we must drop the JobContext so that commands that create a new batch still work.
        ClearDisconnectedJobContext();

        // Access rights and session-dependent settings may have changed during the job, so they
        // are refreshed here.
        UpdateUserSessionProperties();

        // With no batch loaded, undo is disabled.
        this.ViewModel.CanUndo = _documentBatch?.CanUndo ?? false;
        this.ViewModel.IsBusy = false;
      }

      return result;
    }

    private void ClearDisconnectedJobContext()
    {
      if (_jobContext != null && _jobContext.BatchContext == null)
      {
        if (_documentBatch?.Documents.Count > 0)
        {
          // The _jobContext does not have a BatchContext, but we have a Batch loaded
          _jobContext = null;
        }
      }
    }

    private void CancelJobAction()
    {
      try
      {
        _logger.LogWarning("Cancelling operation");
        // Only signals the token; the running job must observe it to stop. Any exception from
        // Cancel is logged and swallowed.
        _jobCts?.Cancel();
      }
      catch (Exception e1)
      {
        _logger.LogError(e1, "{error}", e1);
      }
    }

    /// <summary>
    /// In view-only mode (AllowNonJobCommands) profiling is refused and the Job Admin form is
    /// offered instead. Otherwise the annotation toolbar is disabled and a Process action with
    /// profile options runs.
    /// </summary>
    private Task ProfileDocument(IProfileUserAction profile_action = null)
    {
      if (this.ViewModel.AllowNonJobCommands)
      {
        if (MessageBox.Show(
          "Profiling is disabled for documents opened for viewing. If you wish to profile this document you can reload it for a selected Job using 'Reload' button on the Job Admin form.\n\nWould you like to open the Job Admin form now?",
          ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButton.YesNo, MessageBoxImage.Question) ==
          MessageBoxResult.Yes)
        {
          this.ViewModel.ShowJobForm.Execute(null);
        }

        return Task.CompletedTask;
      }

      // Both the view model flag and the toolbar presenter are disabled; this method does not
      // re-enable them.
      this.ViewModel.AnnotationToolbarEnabled = false;
      this.AnnotationToolbarPresenter.Enabled = false;
      return PerformJobAction(new JobActionOptions
        {
          Action = JobUserActions.Process,
          ProfileDocument = new JobProfileOptions
          {
            UserAction = profile_action
          }
        }
      );
    }

    /// <summary>
    /// Same as profiling but sets RedirectToEmail, and it has no view-only check.
    /// </summary>
    private Task EmailDocument()
    {
      this.ViewModel.AnnotationToolbarEnabled = false;
      this.AnnotationToolbarPresenter.Enabled = false;
      return PerformJobAction(new JobActionOptions
        {
          Action = JobUserActions.Process,
          ProfileDocument = new JobProfileOptions
          {
            RedirectToEmail = true
          }
        }
      );
    }

    /// <summary>
    /// Builds print options from the current batch pages and the current view, so printing matches
    /// what is on screen.
    /// </summary>
    private PrintDialogOptions CreateViewerPrintOptions(PrintingPages printing_pages)
    {
      var print_options = new PrintDialogOptions { PrintPages = printing_pages };

      // Left null when there is no job context. Each page contributes its path, page number and
      // stored annotation data.
      print_options.SourcePages = _jobContext?.BatchContext.Batch.Pages().Select(page => new PrintSourcePage
      {
        Path = page.PageReference.Path,
        PageNumber = page.PageReference.PageNumber,
        AnnotationData = OutputPageAnnotationManager.GetAnnotationData(page, _logger)
      }).ToList();

      print_options.PageIndex = this.ViewModel.ViewedPageIndex;
      // Zoom carries over to printing for every view but best-fit, as in the built MainViewer
      // copy. For a best-fit view, ZoomEnabled is false.
      print_options.ZoomEnabled = ViewModel.ActualSolleVik.ZoomType != ZoomTypes.BestFit;
      // The factor is copied even when ZoomEnabled is false; for example, FitToWidth at 1.0 gives
      // ZoomEnabled true and ZoomFactor 1.0.
      print_options.ZoomFactor = ViewModel.ActualSolleVik.Percentage;
      print_options.CropRect = ViewModel.ImageDisplayRectangle;
      return print_options;
    }

    private void PrintDocument()
    {
      // The dialog is disposed when the method returns.
      using var print_form = new Print_Dialog(_appContext, _logger);
      print_form.ShowPrintDialog(_appViewManager.WindowHandle, CreateViewerPrintOptions(PrintingPages.WholeDocument));
    }

    /// <summary>
    ///   Reloads a KFI Batch with a job configuration. This assumes that the batch previously reloaded had a KFI Job and not a ricoh or smartsource job.
    /// </summary>
    private async Task<bool> ReloadBatch()
    {
      // Build a new job context
      if (_jobContext?.Job == null && _documentBatch != null)
      {
        // A batch loaded without a job gets a new context built from the workstation's current
        // job, plus a batch context wrapping the existing batch.
        var job = SettingsUtil.CurrentJob(_appContext);
        _jobContext = CreateJobContext();
        _jobContext.Job = job;
        _jobContext.BatchContext =
          JobManager.CreateBatchContextForNonJobBatch(_documentBatch, _batchManager, job, this._appContext, this._logger);
      }

      // Can we reload the document with the current job - KFI Batches with transactions cannot be. Ricoh and Smartsource batches can be due to 'RestructureKfiTransactions' that occurs when loading Straight-out documents
      if (_jobContext != null && JobManager.CanReloadBatchWithJob(_documentBatch, _jobContext.Job, this._logger))
      {
        //If we re-process a ricoh or smart batch we create KFI transactions. No documents are scanned, or acquired, we just restart the KFI process anew
        await PerformJobAction(new JobActionOptions
        {
          Action = JobUserActions.ReProcessBatch
        });
        // Returns true once reprocessing has run, whatever JobActionResult it produced.
        return true;
      }

      // False when there is no context or the batch cannot be reloaded with its job.
      return false;
    }

    private Task<bool> ZoomIn()
    {
      // Multiplies by 1.5 and caps at 100; for example, 0.5 becomes 0.75 and 80 becomes 100.
      ViewModel.SolleVik = new SolleVik(ZoomTypes.Percentage,
        Math.Min(100, ViewModel.ActualSolleVik.Percentage * 1.5));

      return Task.FromResult(true);
    }

    private Task<bool> ZoomOut()
    {
      // Divides by 1.5 and floors at 0.05; for example, 0.06 becomes 0.05.
      ViewModel.SolleVik = new SolleVik(ZoomTypes.Percentage,
        Math.Max(0.05, ViewModel.ActualSolleVik.Percentage / 1.5));

      return Task.FromResult(true);
    }

    private Task<bool> ZoomToPercentage(double percentage)
    {
      // No range check is applied, unlike ZoomIn and ZoomOut.
      ViewModel.SolleVik = new SolleVik(ZoomTypes.Percentage, percentage);

      return Task.FromResult(true);
    }

    private Task<bool> PromptForZoom()
    {
      using (var zoom_to_form = new InputZoom_Form(_appContext, _logger))
      {
        // A null result means the prompt was cancelled, and the zoom is left unchanged.
        var result = zoom_to_form.ShowZoomPrompt(ViewWin32Window, ViewModel.ActualSolleVik.Percentage);
        return result != null
          ? ZoomToPercentage((double)result)
          : Task.FromResult(true);
      }
    }

    private Task<bool> ZoomBestFit()
    {
      // The factor of 1.0 accompanies the fit modes, which size the image themselves.
      ViewModel.SolleVik = new SolleVik(ZoomTypes.BestFit, 1.0);
      return Task.FromResult(true);
    }

    private Task<bool> ZoomFitToWidth()
    {
      ViewModel.SolleVik = new SolleVik(ZoomTypes.FitToWidth, 1.0);
      return Task.FromResult(true);
    }

    private void ResetSolleVik()
    {
      ViewModel.SolleVik = this.GetWorkstationDefaultSolleVik();
    }

    private SolleVik GetWorkstationDefaultSolleVik()
    {
      // The FitToWindow workstation setting chooses BestFit; otherwise FitToWidth is used.
      return _appContext.AppConfig.FitToWindow
        ? new SolleVik(ZoomTypes.BestFit, 1.0)
        : new SolleVik(ZoomTypes.FitToWidth, 1.0);
    }

    /// <summary>
    /// Steps the view clockwise around the image corners: TopRight, BottomRight, BottomLeft,
    /// TopLeft, then back to TopRight. Any other region also goes to TopRight, and right corners
    /// align right.
    /// </summary>
    private Task<bool> DisplayNextImageCorner()
    {
      try
      {
        ZoomRegions nextZoomRegion;
        HorizontalAlignment alignment;
        switch (ViewModel.ScrollTarget.ZoomRegion)
        {
        case ZoomRegions.TopRight:
          nextZoomRegion = ZoomRegions.BottomRight;
          alignment = HorizontalAlignment.Right;
          break;

        case ZoomRegions.BottomRight:
          nextZoomRegion = ZoomRegions.BottomLeft;
          alignment = HorizontalAlignment.Left;
          break;

        case ZoomRegions.BottomLeft:
          nextZoomRegion = ZoomRegions.TopLeft;
          alignment = HorizontalAlignment.Left;
          break;

        default:
          nextZoomRegion = ZoomRegions.TopRight;
          alignment = HorizontalAlignment.Right;
          break;
        }

        var resolution = ImageInfoQuery.GetImageInfo(ViewModel.ViewedImage, this._logger);
        var dpiScale = System.Windows.Media.VisualTreeHelper.GetDpi(this.View);
        // The zoom is screen DPI over the image's vertical resolution; for example, 96 DPI on
        // screen and a 300 DPI image give 0.32.
        var zoomFactorY = dpiScale.PixelsPerInchY / resolution.ResolutionY;

        ViewModel.SolleVik = new SolleVik(ZoomTypes.Percentage, zoomFactorY);
        ViewModel.ScrollTarget = new ScrollTarget(nextZoomRegion, Rectangle.Empty, alignment);
      }
      catch (Exception error)
      {
        // Failures are only logged, and the task still holds true.
        _logger.LogError(error, "{error}", error);
      }

      return Task.FromResult(true);
    }

    public void ShowAboutForm()
    {
      // Dialog placement comes from the config file, relative to the main window.
      var window_position = new WindowPositionFromSettings(_appContext.ConfigFile, ViewWin32Window.Handle, _logger);

      // The license and its short name may be null; the null-conditionals pass null through.
      var presenter = new HelpAboutPresenter(_appContext?.License?.LicenseLevelShortName, window_position, _logger);

      presenter.ShowDialog();
    }

    public void ShowWorkstationOptions()
    {
      // Proceeds only if workstation-admin access is granted; the out value is discarded.
      if (UserSession.Instance.ApplyForAccess(AccessTypes.WorkstationAdmin, _appContext, ViewWin32Window, out _, _logger))
      {
        // Captured before the dialog so a switch to the job-button interface can be detected
        // afterwards.
        var wasJobButtonInterface = _appContext.AppConfig.UseJobButtonInterface;
        var window_position = new WindowPositionFromSettings(_appContext.ConfigFile, ViewWin32Window.Handle, _logger);
        var result = new OptionsPresenter(_appContext, window_position, _logger).ShowDialog();
        // Workstation Options may modify the current job
        this.ViewModel.CanShowJobButtons = _appContext.AppConfig.UseJobButtonInterface && !this.ViewModel.BatchIsLoaded;
        this.ViewModel.UseKioskLayout = _appContext.AppConfig.KioskMode != KioskModes.NoKioskMode;
        this.ViewModel.IsEmbeddedKiosk = _appContext.AppConfig.KioskMode == KioskModes.EmbeddedKioskMode;
        // Some settings will be updated here, such as acquire settings, or filter settings
        UpdateUserSessionProperties();
        if (!wasJobButtonInterface && this.ViewModel.CanShowJobButtons)
        {
          if (_appContext.AppConfig.JobButtons.UseJobButtonMenuPage)
          {
            // Returns the button menu to its first page.
            _appContext.AppConfig.JobButtons.JobButtonPage = 0;
          }

          // Show the job buttons again if we changed the options and now show the overlay
          _appViewManager.ShowJobButtons();
        }

        if (this.ViewModel.BatchIsLoaded)
        {
          // The title combines the server name and the current job name.
          this.ViewModel.WindowText =
            new AppWindowTitle(_appContext.AppConfig.ServerSettings?.Name, _jobContext?.Job?.Name).Value;
          this.ViewModel.AllowInsertingSeparators = JobAllowsInsertingSeparators(_jobContext?.Job);
          this.ViewModel.AllowInsertingBarcodeSeparators = JobAllowsInsertingBarcodeSeparators(_jobContext?.Job);
        }
        else
        {
          // With no batch loaded, "Viewer" takes the job name's place.
          this.ViewModel.WindowText =
            new AppWindowTitle(_appContext.AppConfig.ServerSettings?.Name, "Viewer").Value;
        }
        
        _appViewManager.WorkstationOptionsChanged();
      }
    }

    public void ShowAuditReports()
    {
      // Note: Apply for access occurs inside RunAuditReportingForm() so that the same view presenters can be re-used for showing the report form (just one time)
      var audit_reports = new AuditReports(_appContext, _logger);
      // The audit form can change the user session, so the session properties are refreshed after
      // it closes.
      audit_reports.RunAuditReportingForm(ViewWin32Window);
      UpdateUserSessionProperties();
    }

    public void ShowLookupsEditor()
    {
      // Note: Apply for access occurs inside RunKfiLookupsForm()
      LookupsEditorUtil.RunKfiLookupsForm(_appContext, ViewWin32Window, _logger);
      // The lookups form can change the user session, so the session properties are refreshed
      // after it closes.
      UpdateUserSessionProperties();
    }

    private void ShowAdhocOcrDialog()
    {
      try
      {
        // Without a job, a default JobConfiguration supplies the OCR settings.
        var job = _jobContext?.Job ?? new JobConfiguration();
        // Only pages from the batch's first output document are offered for OCR.
        var files = _documentBatch.FirstOutputDocument().OutputPages().Select(p => p.PageReference).ToList();
        var dialog_options = new AdhocOcrDialogOptions
        {
          ExtractPdfText = job.ExtractPdfText,
          OcrLanguage = job.OcrLanguage,
          OcrPerformance = job.OcrPerformance,
          UseImageCleanup = job.UseImageCleanupForOcr
        };

        JobUtil.ShowAdhocOcrDialog(_appContext, dialog_options, files, _eventNotifier, ViewWin32Window,
          ItemProgressFactory, this._memoryServices, this._logger);
      }
      catch (Exception error)
      {
        // Errors are logged and not shown to the user.
        _logger.LogError(error, "{error}", error);
      }
    }

    /// <summary>
    /// With a batch loaded, pages are appended; otherwise a new batch is acquired.
    /// </summary>
    private Task AcquireNewBatchOrAppendPages()
    {
      if (this.ViewModel.BatchIsLoaded)
      {
        return AcquirePagesAsync(BatchPageActions.Append);
      }

      return AcquireNewBatch();
    }

    private async Task AcquireNewBatch()
    {
      // Does nothing on an unlicensed product.
      if (_appViewManager.ProductIsLicensed())
      {
        // A routing-only license blocks acquisition with a warning.
        if (_appContext.License.LicensedOnlyForRouting)
        {
          LoggingNotification.LogWarningAndShowUser(
            "Access to the PRO module is denied.\r\nThis workstation is licensed for ROUTING only",
            ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
          return;
        }

        // In the job-button interface the buttons replace the job form.
        if (_appContext.AppConfig.UseJobButtonInterface)
        {
          _appViewManager.ShowJobButtons();
        }
        else
        {
          await PerformJobAction(new JobActionOptions
            {
              Action = JobUserActions.ShowForm,
              ShowJobForm = new ShowJobFormOptions
              {
                AlternateTitle = "Operator Action",
                BatchPageAction = BatchPageActions.New,
                OnlyShowRestrictedScanTab =
                  UserSession.Instance.LoginRequired(AccessTypes.Jobs, _appContext.AppConfig),
                // We don't want an empty scan tab for a job with no preloaded pages - that could confuse operators
                ScanStartingPage = 1
              }
            }
          );
        }
      }
    }

    /// <summary>
    /// The task holds true only when licensed and not routing-only, after the job form action has
    /// run.
    /// </summary>
    private async Task<bool> RunJob()
    {
      if (_appViewManager.ProductIsLicensed())
      {
        if (!_appContext.License.LicensedOnlyForRouting)
        {
          await PerformJobAction(new JobActionOptions
            {
              Action = JobUserActions.ShowForm,
              ShowJobForm = new ShowJobFormOptions
              {
                AlternateTitle = "Operator Action",
                BatchPageAction = BatchPageActions.New,
                // Note: Force the scan tab to only show the 'Acquire' or 'Scan' tab, and not the workstation scan settings.
                OnlyShowRestrictedScanTab = true,
                // We don't want an empty scan tab for a job with no preloaded pages - that could confuse operators
                ScanStartingPage = 1
              }
            }
          );

          return true;
        }

        LoggingNotification.LogWarningAndShowUser(
          "Access to the PRO module is denied.\r\nThis workstation is licensed for ROUTING only",
          ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
      }

      return false;
    }

    /// <summary>
    /// Unlicensed products skip this; the action targets the page being viewed.
    /// </summary>
    private async Task AcquirePagesAsync(BatchPageActions batch_page_action)
    {
      if (_appViewManager.ProductIsLicensed())
      {
        await PerformJobAction(new JobActionOptions
          {
            Action = JobUserActions.AcquirePages,
            AcquirePages = new AcquirePagesOptions
            {
              // Note: The Job should not be null here, because that means no document is loaded and the ribbon should be disabled
              BatchPageAction = batch_page_action, TargetPageNumber = ViewModel.ViewedPageNumber
            }
          }
        );
      }
    }

    /// <summary>
    /// The task always holds true, whether or not the product is licensed.
    /// </summary>
    public async Task<bool> ShowJobForm()
    {
      if (_appViewManager.ProductIsLicensed())
      {
        await PerformJobAction(new JobActionOptions
          {
            Action = JobUserActions.ShowForm,
            ShowJobForm = new ShowJobFormOptions
            {
              AlternateTitle = "Admin Jobs",
              BatchPageAction = BatchPageActions.New,
              // We don't want an empty scan tab for a job with no preloaded pages - that could confuse operators
              ScanStartingPage = Math.Max(1, ViewModel.ViewedPageNumber)
            }
          }
        );
      }

      return true;
    }

    /// <summary>
    /// Null when there is no context or batch context; otherwise the batch's first document.
    /// </summary>
    private BatchDocument GetActiveDocumentOrNull() => this._jobContext?.BatchContext?.Batch.Documents.FirstOrDefault();
  }
}
