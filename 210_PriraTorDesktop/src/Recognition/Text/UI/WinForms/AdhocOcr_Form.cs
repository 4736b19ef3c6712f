/*
 * Runs OCR on a chosen page range of a document and shows the recognised text so it can be copied.
 * ShowAdhocOcrDialog stores the options, pages and progress factory, then shows the form with
 * SetupForm as its setup step. SetupForm creates the ImagXpress instance, sets the control ranges
 * and loads saved settings. The OCR button checks the range and asks whether to append or
 * overwrite, then OcrDocumentPages cleans each selected page into a temporary TIFF and OCRs that
 * file page by page. Close writes the ticked options and threshold back to the app config, and
 * _isLoading stops the two confidence controls from syncing while values load.
 */
using PriraTor.Desktop.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Imaging;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Logging;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

using Drarivan.ImagXpressSdk;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Ocr;
using PriraTor.Recognition.Text;
using PriraTor.Xml.Schema;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Recognition.Text.UI.WinForms;

internal partial class AdhocOcr_Form : FenveTia
{
  /// <summary>
  /// Yes keeps the existing text and new lines are appended after it; No clears the text box first.
  /// </summary>
  private const string OVERWRITE_PROMPT = "Do you want to append to the existing text? (Yes to append, No to overwrite)";

  /// <summary>
  /// Null until ShowAdhocOcrDialog assigns them, which is why later code dereferences these with
  /// the null-forgiving operator.
  /// </summary>
  private IItemProgressFactory? _itemProgressFactory;
  private AdhocOcrDialogOptions? _options;
  private IReadOnlyList<IFilePageReference>? _pages;

  /// <summary>
  /// Created in SetupForm and released in Dispose; it loads source pages and backs
  /// ImageProcessor_Class. The OCR loop creates its own separate instance.
  /// </summary>
  private ImagXpress? _imagXpress;
  /// <summary>True while the form is loading, avoids unintended changes to settings based on UI events</summary>
  private bool _isLoading;

  /// <summary>
  /// Handed on to ManualOcrZoneSelector and OcrDocumentPage when an OCR run starts.
  /// </summary>
  private readonly IEventNotifier _eventNotifier;
  private readonly IMemoryServices _memoryServices;

  public AdhocOcr_Form(AppContext app_context, IEventNotifier event_notifier, IMemoryServices memory_services, ILogger logger) : base(app_context, logger)
  {
    _eventNotifier = event_notifier;
    _memoryServices = memory_services;
    InitializeComponent();
  }

  /// <summary>
  /// The form must be shown through this method rather than directly, because SetupForm and the OCR
  /// run rely on _pages, _options and _itemProgressFactory being set.
  /// </summary>
  internal DialogResult ShowAdhocOcrDialog(AdhocOcrDialogOptions options, IReadOnlyList<IFilePageReference> pages, IWin32Window owner, IItemProgressFactory item_progress_factory)
  {
    _options = options;
    _pages = pages;
    _itemProgressFactory = item_progress_factory;
    return ShowOIDialog(owner, SetupForm);
  }

  /// <summary>
  /// Returns false after logging any exception, including a failed ImagXpress creation or unlock.
  /// </summary>
  private bool SetupForm()
  {
    try
    {
      _imagXpress = new ImagXpress();
      ExternalLicensingProxy.Instance.Unlock(_imagXpress);

      OCRResults_TextBox.Multiline = true;
      OCRResults_TextBox.WordWrap = false;

      // Set up UI Controls
      StartPage_NumericUpDown.Value = 1;
      StartPage_NumericUpDown.Minimum = 1;
      // Both page selectors are limited to 1.._pages.Count, so the chosen range always maps onto
      // indexes 0..Count-1 of _pages.
      StartPage_NumericUpDown.Maximum = _pages!.Count;
      EndPage_NumericUpDown.Value = _pages.Count;
      EndPage_NumericUpDown.Minimum = 1;
      EndPage_NumericUpDown.Maximum = _pages.Count;
      // The threshold runs from 0 to 100 on both controls, so the handlers that copy one value
      // into the other never go out of range.
      OcrConfidence_NumericUpDown.Minimum = 0;
      OcrConfidence_NumericUpDown.Maximum = 100;
      OcrConfidence_NumericUpDown.Increment = 5;
      OcrConfidence_TrackBar.Minimum = 0;
      OcrConfidence_TrackBar.Maximum = 100;
      OcrConfidence_TrackBar.TickFrequency = 10;
      OcrConfidence_TrackBar.SmallChange = 5;
      OcrConfidence_TrackBar.LargeChange = 10;
      // These three enhancements always start unticked; SaveSettings does not store them, unlike
      // AutoZone, Verify and Deskew.
      Despeckle_CheckBox.Checked = false;
      Median_CheckBox.Checked = false;
      Negate_CheckBox.Checked = false;

      // Load Config
      LoadSettings();

      return true;
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
      return false;
    }
  }

  private void LoadSettings()
  {
    try
    {
      Cursor = Cursors.WaitCursor;
      UseWaitCursor = true;

      // While this is true, the confidence ValueChanged handlers return early, so both controls
      // are assigned directly below instead of echoing each other.
      _isLoading = true;

      Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - OCR Document";

      OcrConfidence_Label.Visible = true;
      OcrConfidence_NumericUpDown.Visible = true;
      OcrConfidence_TrackBar.Visible = true;

      AutoZone_CheckBox.Checked = _appContext.AppConfig.Ocr1AutoZone;
      Verify_CheckBox.Checked = _appContext.AppConfig.Ocr1Verify;
      Deskew_CheckBox.Checked = _appContext.AppConfig.Ocr1Deskew;
      OcrConfidence_NumericUpDown.Value = _appContext.AppConfig.Ocr1ConfidenceThreshold;
      OcrConfidence_TrackBar.Value = _appContext.AppConfig.Ocr1ConfidenceThreshold;
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
    }
    finally
    {
      _isLoading = false;
      Cursor = Cursors.Default;
      UseWaitCursor = false;
    }
  }

  /// <summary>
  /// Called only from Close_Button_Click; errors are logged and swallowed, so the dialog still
  /// closes if saving fails.
  /// </summary>
  private void SaveSettings()
  {
    try
    {
      Cursor = Cursors.WaitCursor;
      UseWaitCursor = true;

      _logger.LogDebug("Saving Adhoc OCR Dialog settings");

      _appContext.AppConfig.Ocr1AutoZone = AutoZone_CheckBox.Checked;
      _appContext.AppConfig.Ocr1Verify = Verify_CheckBox.Checked;
      _appContext.AppConfig.Ocr1Deskew = Deskew_CheckBox.Checked;
      _appContext.AppConfig.Ocr1ConfidenceThreshold = (int)OcrConfidence_NumericUpDown.Value;

      SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

      _logger.LogInformation("Saved Adhoc OCR Dialog settings");
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
    }
    finally
    {
      Cursor = Cursors.Default;
      UseWaitCursor = false;
    }
  }

  /// <summary>Use with CAUTION, is remarkably effective at turning pixels to black</summary>
  private bool CleanUpPage(ref ImageX image)
  {
    // Binarise always runs first. Negate, deskew, 1x1 despeckle and the Median step then follow in
    // that order, each only if everything before it succeeded. If LoadImage fails, the image is
    // left untouched and false is returned.
    var result = false;

    using (var processor = new ImageProcessor_Class(_imagXpress!, _logger))
    {
      if (processor.LoadImage(image))
      {
        _logger.LogDebug("Performing image Binarise");

        result = processor.BinariseAdvanced(ImageProcessor_Class.DefaultAdvancedBinariseOptions());

        if (result && Negate_CheckBox.Checked)
        {
          _logger.LogDebug("Performing image Negate");

          result = processor.NegateImage();
        }

        // ReSharper disable once InvertIf
        if (result && Deskew_CheckBox.Checked)
        {
          var deskewOptions = ImageDeskewOptions.CreateDefault();

          _logger.LogDebug("Performing image Deskew");

          // deskew image
          result = processor.DeskewImage(deskewOptions, out _, out _);
        }

        if (result && Despeckle_CheckBox.Checked)
        {
          ImageDespeckleOptions enhancementOptions = default;
          enhancementOptions.SpeckleHeight = 1;
          enhancementOptions.SpeckleWidth = 1;

          _logger.LogDebug("Performing image Despeckle 1x1");

          result = processor.DespeckleImage(enhancementOptions);
        }

        if (result && Median_CheckBox.Checked)
        {
          _logger.LogDebug("Performing image Despeckle 3x3");

          result = processor.Median();
        }

        // Runs even after a failed step, so the caller gets the image as processed up to the point
        // of failure.
        processor.TransferTo(ref image);
      }
    }

    return result;
  }

  /// <summary>
  /// start_page and end_page are 1-based and inclusive; for example 3..5 reads _pages[2], _pages[3]
  /// and _pages[4]. Each is cleaned and saved into save_to_path, where they become temp-file pages
  /// 1..3. Any exception is logged and ends the loop, so later pages are not written.
  /// </summary>
  private void CleanUpPages(int start_page, int end_page, string save_to_path)
  {
    try
    {
      // clean up the pages (from fix to fix)
      for (var page = start_page; page <= end_page; page++)
      {
        var filePage = _pages![page - 1];
        ImageX? image = null;

        try
        {
          StatusProgress_label.Text = $"Cleaning page {page}";

          image = ImageX.FromFile(_imagXpress!, filePage.Path, filePage.PageNumber);

          // A failed cleanup is only logged; the page is still saved so it still gets OCRed.
          if (!CleanUpPage(ref image))
          {
            _logger.LogError($"Clean up of page {page} failed");
          }

          _logger.LogInformation($"Saving page {page} to file");

          // The save options are chosen from the image's own bit depth, so binarised pages and
          // pages left unprocessed are each written suitably.
          var options = ImageDocumentRenderUtil.FallbackMultipageTiffSaveOptions().SelectSaveOptions(new BitDepthForSaving(image).Query());

          image.Save(save_to_path, options);
        }
        finally
        {
          image?.Dispose();
        }
      }
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
    }
  }

  private void UpdateProgess(string message)
  {
    // Update forces an immediate repaint, because the OCR run blocks the UI thread and the label
    // would otherwise not refresh until it ends.
    StatusProgress_label.Text = message;
    Update();
  }

  private void ClearOcrResults()
  {
    // Assigning null clears all text in the box.
    OCRResults_TextBox.Lines = null;
    OCRResults_TextBox.Update();
  }

  private void CopyOcrResultsToClipboard()
  {
    try
    {
      // Clipboard failures, such as another process holding it, are logged rather than shown.
      Clipboard.Clear();
      Clipboard.SetText(OCRResults_TextBox.Text);
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
    }
  }

  private void AppendLinesToOcrResults(string[]? newLines)
  {
    // Rebuilds the whole Lines array on each call; a null on either side is simply skipped.
    var lines = new List<string>();

    if (OCRResults_TextBox.Lines != null)
    {
      lines.AddRange(OCRResults_TextBox.Lines);
    }

    if (newLines != null)
    {
      lines.AddRange(newLines);
    }

    OCRResults_TextBox.Lines = lines.ToArray();

    OCRResults_TextBox.Update();
  }

  private void OcrDocumentPages(int start_page, int end_page)
  {
    string tempFilePath;

    try
    {
      Cursor = Cursors.WaitCursor;
      UseWaitCursor = true;

      _logger.LogInformation("Generating temp file");

      // setup temporary file
      tempFilePath = PathUtil.GenerateTempFilePathInTempFolder("tif");

      var deleter = new LoggedSafeFileDeleter(_logger);

      // Removes any leftover file at the temp path so the cleaned pages start a new file.
      deleter.Delete(tempFilePath);

      _logger.LogInformation("Applying enhancements to pages");

      // clean up the pages (from fix to fix)
      CleanUpPages(start_page, end_page, tempFilePath);

      // create our base options
      var baseOptions = PriraTorOcrOptions.Default();

      baseOptions.CreatedFrom = "Adhoc OCR";
      baseOptions.AutoZone = AutoZone_CheckBox.Checked;
      baseOptions.CorrectText = Verify_CheckBox.Checked;
      baseOptions.ConfidenceThreshold = (int)OcrConfidence_NumericUpDown.Value;
      baseOptions.Language = _options!.OcrLanguage;
      baseOptions.Performance = _options.OcrPerformance;

      baseOptions.SupressDialogs = false;
      baseOptions.MakeValid();

      var success = false;
      var quit = false;
      var templateResult = AdhocOcrTemplateDialogResult.Continue;

      // This optimiser is driven by the caller's UseImageCleanup flag, not by this form's
      // enhancement checkboxes.
      var optimiser = OcrImageOptimiserFactory.Instance.Create(_options.UseImageCleanup);

      // use imagxpresss
      using var imageX = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create();
      using var imageRecognition = ImageOcrRecognitionFactory.Instance.Create(false, optimiser);

      // Wraps the progress factory with this form's handle for use by the manual zone selector.
      var safeProgressFactory = WinFormsItemProgressFactory.WrapWinFormsOrPassThrough(_itemProgressFactory!, Handle, _logger);
      var zoneSelector = new ManualOcrZoneSelector(this, _appContext, _eventNotifier, safeProgressFactory, _memoryServices, _logger);
      var verifier = new OcrWordVerifier(this, _appContext, _logger);

      var ocrDocumentPage = new OcrDocumentPage(_imagXpress!, imageRecognition, baseOptions, _options.ExtractPdfText, zoneSelector, verifier, _memoryServices, _logger);

      // The count comes from the temp file, not end_page - start_page + 1, so pages are numbered
      // from 1 here. For example, a 3..5 selection shows up as pages 1..3.
      var pagesInFile = ImageX.NumPages(_imagXpress!, tempFilePath);

      // OCR each of the pages until all pages done, or success flag false
      for (var page = 1; page <= pagesInFile && !quit && templateResult == AdhocOcrTemplateDialogResult.Continue; ++page)
      {
        UpdateProgess($"Page {page} OCR Started");

        // load the current page from document
        ImageX? image = null;
        OcrPageResult filePageOcrResult;

        try
        {
          // A page image is loaded only for AutoZone; otherwise OcrPage receives null.
          if (baseOptions.AutoZone)
          {
            image = ImageX.FromFile(imageX, tempFilePath, page);
          }

          var postAction = OcrProcessingActions.Continue;
          var filePage = new FilePageReference(page, tempFilePath);
          filePageOcrResult = new OcrPageResult();

          filePageOcrResult.PageSuccess = ocrDocumentPage.OcrPage(image!, filePage, true, null, out var words, out postAction, out templateResult);
          filePageOcrResult.PageLines = GenericOcr.TextLinesFromOcrWords(words).ToArray();
          filePageOcrResult.UserQuitAll = postAction == OcrProcessingActions.QuitAll;
          filePageOcrResult.UserQuitPage = postAction == OcrProcessingActions.QuitPage;

          // Lines are appended even when the page reports failure, before the loop decides to
          // stop.
          AppendLinesToOcrResults(filePageOcrResult.PageLines);
        }
        finally
        {
          image?.Dispose();

          image = null;
        }

        success = filePageOcrResult.PageSuccess;
        // QuitPage is recorded but does not end the run; only QuitAll or an Abort template result
        // sets quit.
        quit = filePageOcrResult.UserQuitAll || templateResult == AdhocOcrTemplateDialogResult.Abort;

        if (!success || quit)
        {
          break;
        }

        UpdateProgess($"Page {page} OCR Completed");
      }

      // Quit takes priority over success. An empty temp file leaves success false and reports
      // failure.
      if (quit)
      {
        // user pressed quit
        LoggingNotification.LogWarningAndShowUser("OCR Aborted by Operator", string.Empty);
        UpdateProgess("OCR Aborted by Operator");
      }
      else if (success)
      {
        // OCR has completed
        UpdateProgess("OCR Completed");
      }
      else
      {
        // some sort of failure
        LoggingNotification.LogErrorAndShowUser("OCR Failed", string.Empty);
        UpdateProgess("OCR Failed");
      }
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
    }
    finally
    {
      Cursor = Cursors.Default;
      UseWaitCursor = false;
    }
  }

  private void OCR_Button_Click(object sender, EventArgs e)
  {
    var startPage = (int)StartPage_NumericUpDown.Value;
    var endPage = (int)EndPage_NumericUpDown.Value;

    // Refused with a warning and focus returned, for example start 4 and end 2.
    if (startPage > endPage)
    {
      MessageBox.Show("Invalid start page, must be <= end page", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      StartPage_NumericUpDown.Focus();
      Cursor = Cursors.Default;
      UseWaitCursor = false;
      return;
    }

    // check if text in buffer and prompt user if they want to overwrite
    if (!string.IsNullOrEmpty(OCRResults_TextBox.Text))
    {
      if (MessageBox.Show(OVERWRITE_PROMPT, string.Empty, MessageBoxButtons.YesNo,
        MessageBoxIcon.Question) == DialogResult.No)
      {
        _logger.LogInformation("Clearing previous OCR Results");

        // clear existing text
        ClearOcrResults();
      }
    }

    // Disabled for the run; OcrDocumentPages catches its own exceptions, so it is always enabled
    // again.
    OCRResults_TextBox.Enabled = false;

    OcrDocumentPages(startPage, endPage);

    OCRResults_TextBox.Enabled = true;
  }

  private void EraseText_Button_Click(object sender, EventArgs e)
  {
    ClearOcrResults();
  }

  private void OcrConfidence_TrackBar_ValueChanged(object sender, EventArgs e)
  {
    if(_isLoading)
      return;
    
    // Copying into the other control raises its ValueChanged, which writes back the same value and
    // stops there, since an unchanged Value raises no further event.
    var value = OcrConfidence_TrackBar.Value;

    OcrConfidence_NumericUpDown.Value = value;
  }

  private void OcrConfidence_NumericUpDown_ValueChanged(object sender, EventArgs e)
  {
    if(_isLoading)
      return;

    var value = (int)OcrConfidence_NumericUpDown.Value;

    OcrConfidence_TrackBar.Value = value;
  }

  private void Clipboard_Button_Click(object sender, EventArgs e)
  {
    CopyOcrResultsToClipboard();
  }

  private void Close_Button_Click(object sender, EventArgs e)
  {
    SaveSettings();

    // Settings are saved first, then the dialog closes with OK whatever the save outcome.
    DialogResult = DialogResult.OK;
    Close();
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && (components != null))
    {
      // _imagXpress is released here too; components is created in InitializeComponent, so this
      // runs whenever the form is disposed explicitly.
      _imagXpress?.Dispose();
      _imagXpress = null;
      components.Dispose();
    }

    base.Dispose(disposing);
  }
}
