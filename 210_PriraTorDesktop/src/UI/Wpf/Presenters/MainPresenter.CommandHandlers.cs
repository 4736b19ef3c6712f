/*
 * Holds the main presenter's command handlers. Each On method carries out a command, and its
 * matching Can method decides whether the command is currently available. Most guards require that
 * the view model is not busy and that a batch is loaded. Some guards add conditions such as undo
 * or redo availability, the Kfi panel being hidden, copied pages being present, or job and
 * separator permissions. The On methods mostly forward to shared presenter helpers with fixed
 * arguments, such as a caption, an enhancement, page indexes or a zoom factor. Page positions are
 * read from ViewModel.ViewedPageIndex or PageCount at the moment the command runs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Jobs.ViewManagers;
using PriraTor.Core.Printing;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.UI.Wpf.Framework;
using Rectangle = System.Drawing.Rectangle;
using UserControl = System.Windows.Controls.UserControl;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Imaging;
using PriraTor.Core.Documents.Imaging.Annotations;
using PriraTor.Documents;
using PriraTor.Desktop.Jobs.Kfis.Actions;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, UserControl>,
                                  IActiveDocumentViewManager,
                                  IJobViewManager, IJobProfileViewManager,
                                  IOdbcImageViewer, IKfiUserPrompts,
                                  IScannerSelectionViewManager, IScanViewManager,
                                  ISearchAndRedactProvider,
                                  IAnnotationViewer,
                                  PriraTor.Desktop.Common.IColourAndBrightnessListener
    {
        /// <summary>
        /// The deskew method is not fixed here. It comes from the DeskewType of
        /// CurrentEnhanceProfileOrDefault(), so it follows whichever enhance profile is current, or
        /// the default profile, when the command runs.
        /// </summary>
        private Task<bool> OnDeskewPages(TargetPages targets) => EnhanceTargetPages("Deskew Pages", targets,
                                                                     ImageEnhancements.DeskewEnhancementFromType(CurrentEnhanceProfileOrDefault().DeskewType, _logger));
        /// <summary>
        /// Like most guards in this file, this blocks the command while a previous operation is
        /// still marked busy and while no batch is loaded.
        /// </summary>
        private bool CanDeskewPages(TargetPages targets) => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// Unlike deskew, the despeckle, negate and mirror commands build their enhancement
        /// directly. Each pairs its enhancement with AlwaysEnhanceCondition.Instance instead of
        /// taking a condition from the enhance profile.
        /// </summary>
        private Task<bool> OnDespeckleFinePages(TargetPages targets) => EnhanceTargetPages("Despeckle Pages (Fine)", targets,
                                                                     new ImageEnhancement
                                                                     {
                                                                         Enhancement = new DespeckleFineEnhancement(),
                                                                         Condition   = AlwaysEnhanceCondition.Instance
                                                                     });
        private bool CanDespeckleFinePages(TargetPages targets) => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// This is the same construction as the fine despeckle command, with only the enhancement
        /// class and the caption passed to EnhanceTargetPages changed.
        /// </summary>
        private Task<bool> OnDespeckleRoughPages(TargetPages targets) => EnhanceTargetPages("Despeckle Pages (Rough)", targets,
                                                                     new ImageEnhancement
                                                                     {
                                                                         Enhancement = new DespeckleRoughEnhancement(),
                                                                         Condition = AlwaysEnhanceCondition.Instance
                                                                     });
        private bool CanDespeckleRoughPages(TargetPages targets) => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// Negate and mirror below follow the same pattern. Only the caption and the enhancement
        /// instance differ.
        /// </summary>
        private Task<bool> OnNegatePages(TargetPages targets) => EnhanceTargetPages("Negate Pages", targets,
                                                                     new ImageEnhancement
                                                                     {
                                                                         Enhancement = new NegateEnhancement(),
                                                                         Condition = AlwaysEnhanceCondition.Instance
                                                                     });
        private bool CanNegatePages(TargetPages targets) => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private Task<bool> OnMirrorPages(TargetPages targets) => EnhanceTargetPages("Mirror Pages", targets,
                                                                     new ImageEnhancement
                                                                     {
                                                                         Enhancement = new MirrorEnhancement(),
                                                                         Condition = AlwaysEnhanceCondition.Instance
                                                                     });
        private bool CanMirrorPages(TargetPages targets) => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// This command and the displayed-area command differ only in the rectangle they pass. Here
        /// it is Rectangle.Empty, and CopyViewedImageToClipboard decides what an empty rectangle
        /// means.
        /// </summary>
        private Task<bool> OnCopyImageToClipboard() => CopyViewedImageToClipboard(Rectangle.Empty);
        private bool CanCopyImageToClipboard() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// ImageDisplayRectangle is read when the command runs, so it reflects the current zoom and
        /// scroll position of the viewer.
        /// </summary>
        private Task<bool> OnCopyDisplayedAreaToClipboard() => CopyViewedImageToClipboard(ViewModel.ImageDisplayRectangle);
        private bool CanCopyDisplayedAreaToClipboard() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// This checks only IsBusy. Commands using this guard therefore stay enabled even when no
        /// batch is loaded.
        /// </summary>
        private bool CanExecuteWhenIdle1() => ! ViewModel.IsBusy;
        /// <summary>
        /// Undo and Undo All share one helper, and the boolean is the only difference: false here,
        /// true for Undo All.
        /// </summary>
        private Task<bool> OnUndo() => Undo(false);
        /// <summary>
        /// Besides busy and undo state, undo is refused while the Kfi panel is shown. The same
        /// applies to redo and to both "All" variants below.
        /// </summary>
        private bool CanUndo() => ! ViewModel.IsBusy && ViewModel.CanUndo && ! ViewModel.ShowKfiPanel;

        /// <summary>
        /// Redo mirrors undo. Redo(false) is the single-step form, and OnRedoAll passes true.
        /// </summary>
        private Task<bool> OnRedo() => Redo(false);
        private bool CanRedo() => ! ViewModel.IsBusy && ViewModel.CanRedo && ! ViewModel.ShowKfiPanel;

        private Task<bool> OnUndoAll() => Undo(true);
        private bool CanUndoAll() => ! ViewModel.IsBusy && ViewModel.CanUndo && ! ViewModel.ShowKfiPanel;

        private Task<bool> OnRedoAll() => Redo(true);
        private bool CanRedoAll() => ! ViewModel.IsBusy && ViewModel.CanRedo && ! ViewModel.ShowKfiPanel;

        /// <summary>
        /// This and the other numbered CanExecuteWithBatch guards all perform the same test. Each
        /// is a separate method, so changing one leaves the others unchanged.
        /// </summary>
        private bool CanExecuteWithBatch1()
        {
            return ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        }

        /// <summary>
        /// The decrement is kept in range only by CanPreviousPage. That guard checks
        /// ViewedPageNumber rather than the index, so it protects the index only while the two move
        /// together.
        /// </summary>
        private void OnPreviousPage()
        {
            ViewModel.ViewedPageIndex--;
        }

        /// <summary>
        /// For example, with 5 pages this is enabled when ViewedPageNumber is 2 through 5 and
        /// disabled on page 1.
        /// </summary>
        private bool CanPreviousPage() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.ViewedPageNumber > 1;

        /// <summary>
        /// The increment has no bounds check of its own. CanNextPage is what stops it from moving
        /// past the last page.
        /// </summary>
        private void OnNextPage()
        {
            ViewModel.ViewedPageIndex++;
        }

        /// <summary>
        /// For example, with 5 pages this is enabled on page numbers 1 through 4 and disabled once
        /// page 5 is viewed.
        /// </summary>
        private bool CanNextPage() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.ViewedPageNumber < ViewModel.PageCount;

        private bool CanExecuteWithBatch2() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch3() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch4() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch5() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// Passes null as the profile action. OnProfileDocumentAction passes a specific action to
        /// the same ProfileDocument helper.
        /// </summary>
        private Task OnProfileDocument() => ProfileDocument(null);
        /// <summary>
        /// Profiling is refused while the Kfi panel is shown, in addition to the usual busy and
        /// batch checks.
        /// </summary>
        private bool CanProfileDocument() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ! ViewModel.ShowKfiPanel;

        private bool CanExecuteWithBatch6() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch7() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// The tool argument is ignored, so every image tool shares the same availability.
        /// </summary>
        private bool CanUseImageTool(ImageTools tool) => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// The four binarise commands all go through BinarisePagesWithPrompts and differ only in
        /// the BinariseOption they pass.
        /// </summary>
        private Task<bool> OnBinariseGreyscale() => BinarisePagesWithPrompts(BinariseOption.Greyscale);

        private bool CanBinariseGreyscale() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private Task<bool> OnBinariseMono() => BinarisePagesWithPrompts(BinariseOption.Mono);

        private bool CanBinariseMono() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private Task<bool> OnBinariseStatusBarcodes() => BinarisePagesWithPrompts(BinariseOption.StatusBarcodes);

        private bool CanBinariseStatusBarcodes() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private Task<bool> OnBinariseOcrText() => BinarisePagesWithPrompts(BinariseOption.OcrText);

        private bool CanBinariseOcrText() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch8() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch9() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch10() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// Builds every page index from zero upward; for example, a batch of 3 pages gives [0, 1,
        /// 2]. An empty batch gives an empty array. The null-forgiving operator relies on the
        /// BatchIsLoaded guard having ensured that _documentBatch is set.
        /// </summary>
        private Task<bool> OnApplyEnhancementsToAllPages() => ApplyEnhancementsToPages(Enumerable.Range(0, _documentBatch!.PageCount()).ToArray());

        private bool CanApplyEnhancementsToAllPages() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// Duplicates only the viewed page, passed as a one-element array. The next command
        /// duplicates the selection through SelectedOrViewedPageIndexes instead.
        /// </summary>
        private Task<bool> OnDuplicateViewedPage() => DuplicatePages(new[] { ViewModel.ViewedPageIndex });

        private bool CanDuplicateViewedPage() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private Task<bool> OnDuplicateSelectedPages() => DuplicatePages(SelectedOrViewedPageIndexes());

        private bool CanDuplicateSelectedPages() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// The pages to copy come from SelectedOrViewedPageIndexes, the same source used by
        /// duplicate-selected and send-to-second-viewer.
        /// </summary>
        private Task<bool> OnCopyPages() => CopyPages(SelectedOrViewedPageIndexes());

        private bool CanCopyPages() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// Pasting "before" inserts at the viewed index itself, and "after" uses the index plus
        /// one. For example, while viewing index 2, before inserts at 2 and after inserts at 3.
        /// </summary>
        private Task<bool> OnPastePagesBefore() => PastePages(ViewModel.ViewedPageIndex);

        /// <summary>
        /// Both paste commands also require HasCopiedPages, so they stay disabled until pages have
        /// been copied.
        /// </summary>
        private bool CanPastePagesBefore() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.HasCopiedPages;

        private Task<bool> OnPastePagesAfter() => PastePages(ViewModel.ViewedPageIndex + 1);

        private bool CanPastePagesAfter() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.HasCopiedPages;

        private bool CanExecuteWithBatch11() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch12() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch13() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch14() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// Deletes only the viewed page, passed as a one-element array. The meaning of the true
        /// argument is decided by DeletePages.
        /// </summary>
        private Task<bool> OnDeleteViewedPage() => DeletePages(new[] { ViewModel.ViewedPageIndex }, true);
        private bool CanDeleteViewedPage() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch15() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch16() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch17() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// Blank-page detection is given the current or default enhance profile, so its settings
        /// follow that profile.
        /// </summary>
        private Task<bool> OnDeleteBlankPages() => DeleteBlankPages(CurrentEnhanceProfileOrDefault());
        private bool CanDeleteBlankPages() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    #region Separators

        /// <summary>
        /// The black separator commands all pass the "Black" label and the "black_def_sep.tif" file
        /// name. "Before" inserts at the viewed index, "After" at the index plus one, and "At End"
        /// at PageCount. "Special" uses the viewed index with the final flag set to true.
        /// </summary>
        private Task<bool> OnInsertBlackSeparatorBefore() => InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.ViewedPageIndex, false);
        /// <summary>
        /// Inserting separators requires two view-model permissions on top of the busy and batch
        /// checks: AllowJobCommands and AllowInsertingSeparators.
        /// </summary>
        private bool CanInsertBlackSeparatorBefore() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands
                              && ViewModel.AllowInsertingSeparators;

        private Task<bool> OnInsertBlackSeparatorAfter() => InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.ViewedPageIndex + 1, false);
        private bool CanInsertBlackSeparatorAfter() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands
                              && ViewModel.AllowInsertingSeparators;

        /// <summary>
        /// PageCount is one past the last valid index, so this places the separator after every
        /// existing page; with 4 pages, for example, it inserts at 4.
        /// </summary>
        private Task<bool> OnInsertBlackSeparatorAtEnd() => InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.PageCount, false);
        private bool CanInsertBlackSeparatorAtEnd() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands
                              && ViewModel.AllowInsertingSeparators;

        /// <summary>
        /// Inserts at the same position as "Before" but passes true as the final argument. That
        /// flag is the only difference, and InsertSeparatorPage interprets it.
        /// </summary>
        private Task<bool> OnInsertBlackSeparatorSpecial() => InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.ViewedPageIndex, true);
        private bool CanInsertBlackSeparatorSpecial() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands
                              && ViewModel.AllowInsertingSeparators;

        /// <summary>
        /// This depends on AllowSeparatorCommands, a different flag from the
        /// AllowInsertingSeparators and AllowInsertingBarcodeSeparators flags used by the insert
        /// and save guards.
        /// </summary>
        private bool CanUseSeparatorCommands() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowSeparatorCommands;

        /// <summary>
        /// The page is fetched with ElementAt(ViewedPageIndex), which throws if the index is
        /// outside the batch's pages. The label and file name match the black insert commands, so
        /// the saved page and inserted separators share the same names.
        /// </summary>
        private Task<bool> OnSaveBlackSeparator() => SavePageAsSeparator(_documentBatch!.Pages().ElementAt(ViewModel.ViewedPageIndex),
                                                         "Black", "black_def_sep.tif");
        private bool CanSaveBlackSeparator() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands
                              && ViewModel.AllowInsertingSeparators;

        /// <summary>
        /// Barcode separators follow the same before/after/at-end positions as the black ones but
        /// use the "Barcode" label and "bcr_def_sep.tif". They are gated by
        /// AllowInsertingBarcodeSeparators instead.
        /// </summary>
        private Task<bool> OnInsertBarcodeSeparatorBefore() => InsertSeparatorPage("Barcode", "bcr_def_sep.tif", ViewModel.ViewedPageIndex, false);
        private bool CanInsertBarcodeSeparatorBefore() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands
                              && ViewModel.AllowInsertingBarcodeSeparators;

        private Task<bool> OnInsertBarcodeSeparatorAfter() => InsertSeparatorPage("Barcode", "bcr_def_sep.tif", ViewModel.ViewedPageIndex + 1, false);
        private bool CanInsertBarcodeSeparatorAfter() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands
                              && ViewModel.AllowInsertingBarcodeSeparators;

        private Task<bool> OnInsertBarcodeSeparatorAtEnd() => InsertSeparatorPage("Barcode", "bcr_def_sep.tif", ViewModel.PageCount, false);
        private bool CanInsertBarcodeSeparatorAtEnd() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands
                              && ViewModel.AllowInsertingBarcodeSeparators;

        /// <summary>
        /// Saves the viewed page under the barcode separator label and file name, paired with the
        /// barcode insert commands above.
        /// </summary>
        private Task<bool> OnSaveBarcodeSeparator() => SavePageAsSeparator(_documentBatch!.Pages().ElementAt(ViewModel.ViewedPageIndex),
                                                         "Barcode", "bcr_def_sep.tif");
        private bool CanSaveBarcodeSeparator() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands
                              && ViewModel.AllowInsertingBarcodeSeparators;

        #endregion

    #region Second Viewer

        /// <summary>
        /// Sends the selected pages, or the viewed page, with Rectangle.Empty as the area.
        /// </summary>
        private Task<bool> OnSendPagesToSecondViewer() => SendPagesTo2ndViewer(Rectangle.Empty, SelectedOrViewedPageIndexes());
        private bool CanSendPagesToSecondViewer() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    #endregion

    #region Zoom

        /// <summary>
        /// Zoom factors are fractions of actual size: 0.25 is 25%, 1 is 100% and 2 is 200%. The
        /// quarter command and its alternate pass the same value and have identical effects.
        /// </summary>
        private Task OnZoomQuarter() => ZoomToPercentage(0.25D);

        private bool CanZoomQuarter() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private Task OnZoomQuarterAlternate() => ZoomToPercentage(0.25D);

        private bool CanZoomQuarterAlternate() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>
        /// This is two thirds as a double, about 66.7%.
        /// </summary>
        private Task OnZoomTwoThirds() => ZoomToPercentage(0.6666666666666666D);

        private bool CanZoomTwoThirds() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private Task OnZoomActualSize() => ZoomToPercentage(1D);

        private bool CanZoomActualSize() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private Task OnZoomDouble() => ZoomToPercentage(2D);

        private bool CanZoomDouble() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch18() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch19() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch20() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch21() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch22() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWithBatch23() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        #endregion

        /// <summary>
        /// The debug and template exports share ExportPages and differ only in the label they pass.
        /// Both also require AllowJobCommands.
        /// </summary>
        private Task<bool> OnExportDebugPages() => ExportPages("Debug");
        private bool CanExportDebugPages() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands;

        private Task<bool> OnExportTemplatePages() => ExportPages("Template");
        private bool CanExportTemplatePages() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands;

        private bool CanExecuteWithBatch24() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        private bool CanExecuteWhenIdle2() => ! ViewModel.IsBusy;

        /// <summary>
        /// The Kfi, upload and routing configuration guards need no loaded batch. Each needs only
        /// idle state and its own enabled flag on the view model.
        /// </summary>
        private bool CanConfigureKfi() => ! ViewModel.IsBusy && ViewModel.KfiEnabled;
        private bool CanConfigureUpload() => ! ViewModel.IsBusy && ViewModel.UploadEnabled;

        private bool CanConfigureRouting() => ! ViewModel.IsBusy && ViewModel.RoutingEnabled;

        /// <summary>
        /// Opening the batch manager is refused while the Kfi panel is shown.
        /// </summary>
        private void OnShowBatchManager()
        {
            ShowBatchManagerForm();
        }

        private bool CanShowBatchManager() => ! ViewModel.IsBusy && ! ViewModel.ShowKfiPanel;

        /// <summary>
        /// Import and export share one form. The true argument selects import here, and the export
        /// handler below passes false.
        /// </summary>
        private void OnShowImportForm()
        {
            ShowImportExportForm(true);
        }

        private bool CanShowImportForm() => ! ViewModel.IsBusy;

        private void OnShowExportForm()
        {
            ShowImportExportForm(false);
        }

        private bool CanShowExportForm() => ! ViewModel.IsBusy;

        private void OnShowConfigManager()
        {
            ShowConfigManager();
        }

        private bool CanShowConfigManager() => ! ViewModel.IsBusy;
        private bool CanExecuteWhenIdle3() => ! ViewModel.IsBusy;
        private bool CanExecuteWhenIdle4() => ! ViewModel.IsBusy;

        /// <summary>
        /// Kfi commands need the Kfi feature enabled but not a loaded batch.
        /// </summary>
        private bool CanUseKfiCommand() => ! ViewModel.IsBusy && ViewModel.KfiEnabled;

        private bool CanExecuteWhenIdle5() => ! ViewModel.IsBusy;
        private bool CanExecuteWhenIdle6() => ! ViewModel.IsBusy;
        private bool CanExecuteWhenIdle7() => ! ViewModel.IsBusy;
        private bool CanExecuteWhenIdle8() => ! ViewModel.IsBusy;
        private bool CanExecuteWhenIdle9() => ! ViewModel.IsBusy;
        private bool CanExecuteWhenIdle10() => ! ViewModel.IsBusy;
        /// <summary>
        /// The dock argument is ignored, so every dock position is allowed whenever the presenter
        /// is idle.
        /// </summary>
        private bool CanDockThumbnailPanel(ThumbnailPanelDock dock) => ! ViewModel.IsBusy;
        /// <summary>
        /// The element argument is ignored, so every element shares the same busy and batch checks.
        /// </summary>
        private bool CanUseImageToolElement(ImageToolElement element) => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;
        private bool CanExecuteWithBatch25() => ! ViewModel.IsBusy && ViewModel.BatchIsLoaded;

        /// <summary>Gets the factory used to create item progress indicators that display in
        /// the view.</summary>
        private IItemProgressFactory GetItemProgressFactory() => ItemProgressFactory;

        /// <summary>
        /// ProfileDocument returns a task that this void handler does not await, so the handler
        /// returns as soon as ProfileDocument hands back its task.
        /// </summary>
        private void OnProfileDocumentAction(IKfiProfileAction profile_action)
        {
            ProfileDocument(profile_action);
        }

        /// <summary>
        /// Builds the print input from the page's source reference, its path and page number, plus
        /// annotation data fetched through OutputPageAnnotationManager with the presenter's logger.
        /// </summary>
        private PrintSourcePage CreatePrintSourcePage(DocumentPage page)
        {
            return new PrintSourcePage
                   {
                       Path              = page.PageReference.Path,
                       PageNumber        = page.PageReference.PageNumber,
                       AnnotationData    = OutputPageAnnotationManager.GetAnnotationData(page, _logger),
                   };
        }

        /// <summary>
        /// Loads the stored state for the batch with the given guid by delegating to
        /// BatchManager.LoadState.
        /// </summary>
        private PrimaryItemContextStorageModel LoadBatchState(Guid batch_guid) => this.BatchManager.LoadState(batch_guid);

        /// <summary>
        /// Maps a batch's InitialSource to a display label. Any value other than File, Folder or
        /// Scan, including enum members added later, falls through to "(unknown)". It is static, so
        /// it needs no presenter instance.
        /// </summary>
        internal static string GetInitialSourceName(BatchStorageModel batch)
        {
            switch (batch.InitialSource)
            {
            case BatchSources.File:
                return "File";
            case BatchSources.Folder:
                return "Folder";
            case BatchSources.Scan:
                return "Scan";
            default:
                return "(unknown)";
            }
        }
    }
}
