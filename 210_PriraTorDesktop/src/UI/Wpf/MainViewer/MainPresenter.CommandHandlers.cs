/*
 * Routes the main viewer's menu and toolbar commands to the presenter's worker methods, each
 * command paired with a can-execute predicate that decides whether it is offered. Most handlers
 * are one line long: they choose the arguments, such as an enhancement list, page indexes, a
 * separator kind and image name, a zoom ratio or a rectangle, and pass them to a shared worker
 * like EnhanceTargetPages, InsertSeparatorPage, PastePages or ZoomToPercentage. The predicates
 * read state from the ViewModel, and every one refuses while IsBusy is set. Most also require
 * BatchIsLoaded, and some add feature or permission flags.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Imaging.Annotations;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Imaging;
using PriraTor.Core.Printing;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Documents;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Kfis.ViewManagers;
using PriraTor.UI.Wpf.Framework;
using UserControl = System.Windows.Controls.UserControl;
using Rectangle = System.Drawing.Rectangle;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, UserControl>,
    IActiveDocumentViewManager,
    IScanViewManager, IJobViewManager, ISearchAndRedactProvider,
    IOdbcImageViewer, IAnnotationViewer,
    IJobProfileViewManager, IKfiUserPrompts,
    IScannerSelectionViewManager, IColourAndBrightnessListener
{
    #region KfiViewerControls


    /// <summary>
    /// Builds a one-element enhancement list whose deskew step comes from the DeskewType of the
    /// current enhance profile or its default, so the deskew method follows the active profile; the
    /// despeckle, negate and mirror commands below use a fixed enhancement instead.
    /// </summary>
    private Task<bool> CommandBase_DeskewFromManualBase(TargetPages t)
    {
        return EnhanceTargetPages("Deskew Pages", t, new ImageEnhancement[] {
                ImageEnhancements.DeskewEnhancementFromType(CurrentEnhanceProfileOrDefault().DeskewType, _logger)
            });
    }

    /// <summary>
    /// Page-image commands are offered only when no operation is running and a batch is loaded; the
    /// TargetPages argument is not read, so every target choice for a command is enabled or
    /// disabled together.
    /// </summary>
    private bool CanCommandBase_DeskewFromManualBase(TargetPages pages) => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// Wraps one fine despeckle step with AlwaysEnhanceCondition.Instance so EnhanceTargetPages
    /// applies it to every targeted page with no per-page test; the first string is the operation
    /// title passed to that worker.
    /// </summary>
    private Task<bool> CommandBase_DespeckleFine(TargetPages t)
    {
        return EnhanceTargetPages("Despeckle Pages (Fine)", t, new ImageEnhancement[] {
            new ImageEnhancement
            {
                Enhancement =  new DespeckleFineEnhancement(),
                Condition = AlwaysEnhanceCondition.Instance
            }
        });
    }

    private bool CanCommandBase_DespeckleFine(TargetPages pages) => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// Same shape as the fine variant; only the enhancement object and the title differ, and a new
    /// enhancement object is created on each call.
    /// </summary>
    private Task<bool> CommandBase_DespeckleRough(TargetPages t)
    {
        return EnhanceTargetPages("Despeckle Pages (Rough)", t, new ImageEnhancement[] {
            new ImageEnhancement
            {
                Enhancement =  new DespeckleRoughEnhancement(),
                Condition = AlwaysEnhanceCondition.Instance
            }
        });
    }

    private bool CanCommandBase_DespeckleRough(TargetPages pages) => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// Negate and mirror below follow the same single-step, always-apply pattern, so adding another
    /// fixed enhancement means copying this shape with a new title and enhancement type.
    /// </summary>
    private Task<bool> CommandBase_Negate(TargetPages t)
    {
        return EnhanceTargetPages("Negate Pages", t, new ImageEnhancement[] {
            new ImageEnhancement
            {
                Enhancement =  new NegateEnhancement(),
                Condition = AlwaysEnhanceCondition.Instance
            }
        });
    }

    private bool CanCommandBase_Negate(TargetPages pages) => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private Task<bool> CommandBase_Mirror(TargetPages t)
    {
        return EnhanceTargetPages("Mirror Pages", t, new ImageEnhancement[] {
            new ImageEnhancement
            {
                Enhancement =  new MirrorEnhancement(),
                Condition = AlwaysEnhanceCondition.Instance
            }
        });
    }

    private bool CanCommandBase_Mirror(TargetPages pages) => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private Task<bool> CopyImageCommandBase_CopyNOT_Zoomed()
    {
        // we are not copying any selected screen area, so empty rectangle
        // will inform routine to copy whole image
        return CopyViewedImageToClipboard(Rectangle.Empty);
    }

    private bool CanCopyImageCommandBase_CopyNOT_Zoomed() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private Task<bool> CopyImageCommandBase_CopyZoomed()
    {
        // only copy the area of the image displayed on screen
        // use the image coords (not screen coords) as the screen
        // image may have been reduced to fit on screen
        return CopyViewedImageToClipboard(ViewModel.ImageDisplayRectangle);
    }

    private bool CanCopyImageCommandBase_CopyZoomed() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanHelpAboutCommandBase_HelpAbout() => !ViewModel.IsBusy;

    /// <summary>
    /// Plain undo and redo call the shared Undo and Redo workers with their default arguments; the
    /// restore-original commands further down call the same workers with restore_original set to
    /// true.
    /// </summary>
    private Task<bool> EditCommandBase_Undo() => Undo();

    /// <summary>
    /// Besides needing CanUndo, undo is refused while ShowKfiPanel is true, so the edit history
    /// cannot change while that panel is shown.
    /// </summary>
    private bool CanEditCommandBase_Undo() => !ViewModel.IsBusy && ViewModel.CanUndo && ViewModel.ShowKfiPanel == false;

    private Task<bool> EditCommandBase_Redo() => Redo();

    private bool CanEditCommandBase_Redo() => !ViewModel.IsBusy && ViewModel.CanRedo && ViewModel.ShowKfiPanel == false;

    /// <summary>
    /// Uses the same guard as the plain undo, so both undo menu entries always enable and disable
    /// together.
    /// </summary>
    private Task<bool> EditCommandBase_Undo_RestoreOriginal() => Undo(restore_original: true);

    private bool CanEditCommandBase_Undo_RestoreOriginal() => !ViewModel.IsBusy && ViewModel.CanUndo && ViewModel.ShowKfiPanel == false;

    private Task<bool> EditCommandBase_Redo_RestoreOriginal() => Redo(restore_original: true);

    private bool CanEditCommandBase_Redo_RestoreOriginal() => !ViewModel.IsBusy && ViewModel.CanRedo && ViewModel.ShowKfiPanel == false;

    private bool CanActiveDocumentCommandBase_CloseActiveDocument() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private void GoToNextSeparatorCommandBase_GoToPreviousPage()
    {
        // Only the guard below keeps this decrement in range; the handler itself does no bounds
        // check.
        ViewModel.ViewedPageIndex--;
    }

    /// <summary>
    /// The guard tests ViewedPageNumber while the handler changes ViewedPageIndex, so any change to
    /// how either property counts pages must keep the two in step.
    /// </summary>
    private bool CanGoToNextSeparatorCommandBase_GoToPreviousPage() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.ViewedPageNumber > 1;

    private void GoToNextSeparatorCommandBase_GoToNextPage()
    {
        ViewModel.ViewedPageIndex++;
    }

    /// <summary>
    /// With PageCount 5 this enables "next" while ViewedPageNumber is 1 to 4 and disables it on 5.
    /// </summary>
    private bool CanGoToNextSeparatorCommandBase_GoToNextPage() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.ViewedPageNumber < ViewModel.PageCount;

    private void GoToNextSeparatorCommandBase_GoToFirstPage()
    {
        ViewModel.ViewedPageIndex = 0;
    }

    /// <summary>
    /// Disabled only when the viewed page number is already 1; the handler sets the index directly
    /// rather than stepping.
    /// </summary>
    private bool CanGoToNextSeparatorCommandBase_GoToFirstPage() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.ViewedPageNumber != 1;

    private void GoToNextSeparatorCommandBase_GoToLastPage()
    {
        // The last page's index is PageCount − 1; for a 5-page batch this sets ViewedPageIndex to
        // 4.
        ViewModel.ViewedPageIndex = ViewModel.PageCount - 1;
    }

    /// <summary>
    /// Uses the same test as the next-page guard, so "last" and "next" enable and disable together.
    /// </summary>
    private bool CanGoToNextSeparatorCommandBase_GoToLastPage() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.ViewedPageNumber < ViewModel.PageCount;

    private bool CanIndexCollectionCommandBase_ViewIndexCollection() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanIndexCollectionCommandBase_IndexImage() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanPollCollectionCommandBase_StartPollImages() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanPollCollectionCommandBase_PollSingleImage() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// ProfileDocument is called with null for the profile action here, while
    /// CommandBase_MultiProfiles passes the action it receives to the same worker.
    /// </summary>
    private Task KfiLocalOfflineCommandBase_LocalOfflineAccess() => ProfileDocument(null);

    /// <summary>
    /// Refused while ShowKfiPanel is true, in addition to the usual busy and batch checks.
    /// </summary>
    private bool CanKfiLocalOfflineCommandBase_LocalOfflineAccess() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && !ViewModel.ShowKfiPanel;

    private bool CanPrintCommandBase_Print() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanPrintCommandBase_QuickPrint() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanImageAdjustCommandBase_AutoImageAdjust(ImageTools tool) => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// The four binarise commands differ only in the BinariseOption handed to
    /// BinarisePagesWithPrompts, and all four use the same busy-and-loaded guard.
    /// </summary>
    private Task<bool> CommandBase_Binarise_From_Selected() => BinarisePagesWithPrompts(BinariseOption.UsePages);

    private bool CanCommandBase_Binarise_From_Selected() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private Task<bool> CommandBase_Binarise_All() => BinarisePagesWithPrompts(BinariseOption.UseAll);

    private bool CanCommandBase_Binarise_All() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private Task<bool> CommandBase_Binarise_From_File() => BinarisePagesWithPrompts(BinariseOption.UseFile);

    private bool CanCommandBase_Binarise_From_File() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private Task<bool> CommandBase_Binarise_From_Surrounding() => BinarisePagesWithPrompts(BinariseOption.UseSurrounding);

    private bool CanCommandBase_Binarise_From_Surrounding() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanImageEnhanceCommandBase_DownloadEnhanceProfile(TargetPages pages) => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanImageEnhanceCommandBase_ShowEnhanceProfiles() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanImageEnhanceCommandBase_ApplyEnhanceProfile() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// Builds every page index in the batch: for PageCount 3, Enumerable.Range(0, 3) yields [0, 1,
    /// 2]; a batch with no pages gives an empty array.
    /// </summary>
    private Task<bool> CommandBase_ApplyAllEnhancements()
    {
        return ApplyEnhancementsToPages(Enumerable.Range(0, _documentBatch.PageCount()).ToArray());
    }

    private bool CanCommandBase_ApplyAllEnhancements() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// Duplicates only the viewed page by wrapping its index in a one-element array; the
    /// selected-pages variant below sends SelectedOrViewedPageIndexes to the same DuplicatePages
    /// worker.
    /// </summary>
    private Task<bool> CommandBase_DuplicatePages()
    {
        return DuplicatePages(new int[] { ViewModel.ViewedPageIndex });
    }

    private bool CanCommandBase_DuplicatePages() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private Task<bool> CommandBase_DupSelectedPages()
    {
        return DuplicatePages(SelectedOrViewedPageIndexes());
    }

    private bool CanCommandBase_DupSelectedPages() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// Copying records pages for a later paste; the paste guards below depend on HasCopiedPages.
    /// </summary>
    private Task<bool> CommandBase_CopySelectedPages()
    {
        return CopyPages(SelectedOrViewedPageIndexes());
    }

    private bool CanCommandBase_CopySelectedPages() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// "Here" inserts at the viewed index and "after" at index + 1; viewing index 2, this passes 2
    /// and the after-variant passes 3.
    /// </summary>
    private Task<bool> CommandBase_PastePagesHere()
    {
        return PastePages(ViewModel.ViewedPageIndex);
    }

    /// <summary>
    /// Paste is offered only once HasCopiedPages is true, so it stays disabled until pages have
    /// been copied.
    /// </summary>
    private bool CanCommandBase_PastePagesHere() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.HasCopiedPages;

    private Task<bool> CommandBase_PastePagesAfter()
    {
        return PastePages(ViewModel.ViewedPageIndex + 1);
    }

    private bool CanCommandBase_PastePagesAfter() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.HasCopiedPages;

    private bool CanSelectColorSpaceCommandBase_SetColourSpaceBNW() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanSelectColorSpaceCommandBase_SetColourSpaceGrayscale() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanSelectColorSpaceCommandBase_SetColourSpaceColour() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanSettingsCommandBase_OfficeEmailOverrideSettings() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanImageSelectionCommandBase_SelectAll() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanImageSelectionCommandBase_SelectNone() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanImageSelectionCommandBase_SelectInvert() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanImageSelectionCommandBase_SelectSingle() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// Blank-page detection uses the same current-or-default enhance profile as the profile-based
    /// deskew.
    /// </summary>
    private Task<bool> CommandBase_DeleteBlankPages()
    {
        return DeleteBlankPages(CurrentEnhanceProfileOrDefault());
    }

    private bool CanCommandBase_DeleteBlankPages() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// Separator inserts pass a kind name, a separator image file name and a position: before is
    /// the viewed index, after is index + 1, and at end is PageCount, one past the last index.
    /// Viewing index 2 of 5 pages gives 2, 3 and 5.
    /// </summary>
    private Task<bool> CommandBase_InsertBlackSeparator()
    {
        return InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.ViewedPageIndex);
    }

    /// <summary>
    /// Black separator inserts need both AllowJobCommands and AllowInsertingSeparators; the barcode
    /// separator commands test AllowInsertingBarcodeSeparators instead.
    /// </summary>
    private bool CanCommandBase_InsertBlackSeparator() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingSeparators;

    private Task<bool> CommandBase_InsertBlackSeparatorAfter()
    {
        return InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.ViewedPageIndex + 1);
    }

    private bool CanCommandBase_InsertBlackSeparatorAfter() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingSeparators;

    private Task<bool> CommandBase_InsertBlackSeparatorAtEnd()
    {
        return InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.PageCount);
    }

    private bool CanCommandBase_InsertBlackSeparatorAtEnd() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingSeparators;

    private Task<bool> CommandBase_InsertBlackSeparatorAlternate()
    {
        // The alternate variant passes true as the fourth argument of InsertSeparatorPage at the
        // viewed index; the other black variants omit that argument and get its default.
        return InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.ViewedPageIndex, true);
    }

    private bool CanCommandBase_InsertBlackSeparatorAlternate() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingSeparators;

    /// <summary>
    /// Unlike the insert guards, this checks AllowSeparatorCommands and does not require
    /// AllowJobCommands.
    /// </summary>
    private bool CanCommandBase_SeparatorCommands() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowSeparatorCommands;

    /// <summary>
    /// Takes the viewed page from the batch by position with ElementAt and hands it to
    /// SavePageAsSeparator with the black kind and black image name; its guard checks
    /// AllowInsertingSeparators.
    /// </summary>
    private Task<bool> CommandBase_InsertBarcodeSeparator()
    {
        return SavePageAsSeparator(_documentBatch.Pages().ElementAt(ViewModel.ViewedPageIndex), "Black", "black_def_sep.tif");
    }

    private bool CanCommandBase_InsertBarcodeSeparator() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingSeparators;

    private Task<bool> CommandBase_BarcodeSeparatorBefore()
    {
        return InsertSeparatorPage("Barcode", "bcr_def_sep.tif", ViewModel.ViewedPageIndex);
    }

    private bool CanCommandBase_BarcodeSeparatorBefore() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingBarcodeSeparators;

    private Task<bool> CommandBase_BarcodeSeparatorAfter()
    {
        return InsertSeparatorPage("Barcode", "bcr_def_sep.tif", ViewModel.ViewedPageIndex + 1);
    }

    private bool CanCommandBase_BarcodeSeparatorAfter() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingBarcodeSeparators;

    private Task<bool> CommandBase_BarcodeSeparatorAtEnd()
    {
        return InsertSeparatorPage("Barcode", "bcr_def_sep.tif", ViewModel.PageCount);
    }

    private bool CanCommandBase_BarcodeSeparatorAtEnd() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingBarcodeSeparators;

    /// <summary>
    /// Same call as the one above, but with the barcode kind and image name, and guarded by
    /// AllowInsertingBarcodeSeparators.
    /// </summary>
    private Task<bool> CommandBase_Extract_BarcodeSeparatorPage()
    {
        return SavePageAsSeparator(_documentBatch.Pages().ElementAt(ViewModel.ViewedPageIndex), "Barcode", "bcr_def_sep.tif");
    }

    private bool CanCommandBase_Extract_BarcodeSeparatorPage() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingBarcodeSeparators;

    private Task<bool> CommandBase_ViewSelectedPages2ndWindow()
    {
        // no restriction on the screen area being viewed here
        // "Empty" rectangle means don't restrict the screen area
        return SendPagesTo2ndViewer(Rectangle.Empty, SelectedOrViewedPageIndexes());
    }

    /// <summary>
    /// Uses SelectedOrViewedPageIndexes, so the second window gets the selected pages or, by that
    /// helper's name, the viewed page.
    /// </summary>
    private bool CanCommandBase_ViewSelectedPages2ndWindow() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// Each zoom command passes a ratio of actual size: .25 is a quarter, 2.0/3.0 is about 0.667,
    /// 1.0 is actual size and 2.0 is double. These handlers return a plain Task rather than
    /// Task&lt;bool&gt;.
    /// </summary>
    private Task SolleVikCommandBase_ZoomQuarter()
    {
        return ZoomToPercentage(actual_size_ratio: .25);
    }

    private bool CanSolleVikCommandBase_ZoomQuarter() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private Task SolleVikCommandBase_ZoomHalf()
    {
        return ZoomToPercentage(actual_size_ratio: .5);
    }

    private bool CanSolleVikCommandBase_ZoomHalf() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private Task SolleVikCommandBase_ZoomTwoThirds()
    {
        return ZoomToPercentage(actual_size_ratio: (2.0 / 3.0));
    }

    private bool CanSolleVikCommandBase_ZoomTwoThirds() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private Task SolleVikCommandBase_ZoomActual()
    {
        return ZoomToPercentage(actual_size_ratio: 1.0);
    }

    private bool CanSolleVikCommandBase_ZoomActual() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private Task SolleVikCommandBase_ZoomDouble()
    {
        return ZoomToPercentage(actual_size_ratio: (2.0));
    }

    private bool CanSolleVikCommandBase_ZoomDouble() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanDesktopFileViewerCommandBase_ShowRotatePagesDialog() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanDesktopFileViewerCommandBase_ShowMovePagesDialog() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanDesktopFileViewerCommandBase_ShowDocSplitMergeDialog() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanDesktopFileViewerCommandBase_ShowRedactPagesDialog() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanDesktopFileViewerCommandBase_ShowDeletePagesDialog() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanDesktopFileViewerCommandBase_ShowInsertPagesDialog() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// The two export commands differ only in the string passed to ExportPages, and both require
    /// AllowJobCommands as well as a loaded batch.
    /// </summary>
    private Task<bool> CommandBase_ExportAllPages()
    {
        return ExportPages("Debug");
    }

    private bool CanCommandBase_ExportAllPages() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands;

    private Task<bool> BindingMenuActions_TemplatePath()
    {
        return ExportPages("Template");
    }

    private bool CanBindingMenuActions_TemplatePath() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands;

    private bool CanCommandBase_ExportPageCoding() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanSettingsCommandBase_AppSettings() => !ViewModel.IsBusy;

    /// <summary>
    /// Settings entries are gated by feature flags (KfiEnabled, UploadEnabled and RoutingEnabled)
    /// and do not need a loaded batch.
    /// </summary>
    private bool CanSettingsCommandBase_KofaxKfiSettings() => !ViewModel.IsBusy && ViewModel.KfiEnabled;

    private bool CanSettingsCommandBase_UploadSettings() => !ViewModel.IsBusy && ViewModel.UploadEnabled;

    private bool CanSettingsCommandBase_RoutingSettings() => !ViewModel.IsBusy && ViewModel.RoutingEnabled;

    private Task CommandBase_ViewBatchProperties()
    {
        return ShowBatchManagerForm();
    }

    /// <summary>
    /// Batch properties need no loaded batch but are refused while ShowKfiPanel is true.
    /// </summary>
    private bool CanCommandBase_ViewBatchProperties() => !ViewModel.IsBusy && !ViewModel.ShowKfiPanel;

    /// <summary>
    /// Export and import share ShowImportExportForm; the isExportForm flag alone chooses the
    /// direction.
    /// </summary>
    private void CommandBase_ExportBatchProfile()
    {
        ShowImportExportForm(isExportForm: true);
    }

    private bool CanCommandBase_ExportBatchProfile() => !ViewModel.IsBusy;

    private void CommandBase_ImportBatchProfile()
    {
        ShowImportExportForm(isExportForm: false);
    }

    private bool CanCommandBase_ImportBatchProfile() => !ViewModel.IsBusy;

    private void CommandBase_ShowManageProfilesForm()
    {
        ShowConfigManager();
    }

    private bool CanCommandBase_ShowManageProfilesForm() => !ViewModel.IsBusy;

    private bool CanLogTailCommandBase_LogTail() => !ViewModel.IsBusy;

    /// <summary>
    /// Despite its handler-style name, this returns the same busy check as the guards around it.
    /// </summary>
    private bool IndexCollectionMenuActions_Profile_Clicked() => !ViewModel.IsBusy;

    private bool CanSearchCommandBase_Search() => !ViewModel.IsBusy;

    private bool CanIndexCollectionCommandBase_IndexCollection() => !ViewModel.IsBusy && ViewModel.KfiEnabled;

    private bool CanKfiCourierCommandBase_KfiCourier() => !ViewModel.IsBusy;

    private bool CanKfiCourierCommandBase_KfiCourierESP() => !ViewModel.IsBusy;

    private bool CanKfiCourierCommandBase_KfiCourier2() => !ViewModel.IsBusy;

    private bool CanSettingsCommandBase_AppSettings_Restart() => !ViewModel.IsBusy;

    private bool CanCommandBase_ReloadBatch() => !ViewModel.IsBusy;

    /// <summary>
    /// The dock argument is not read, so every panel toggle is enabled or disabled together.
    /// </summary>
    private bool CanCommandBase_TogglePanel(ThumbnailPanelDock dock) => !ViewModel.IsBusy;

    private bool CanCommandBase_ToggleImageTool(ImageToolElement element) => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    private bool CanCommandBase_ToggleImageToolbar() => !ViewModel.IsBusy && ViewModel.BatchIsLoaded;

    /// <summary>
    /// Returns the presenter's ItemProgressFactory through a command-named accessor.
    /// </summary>
    private IItemProgressFactory CommandBase_ItemProgressFactory()
    {
        return ItemProgressFactory;
    }

    private void CommandBase_MultiProfiles(IKfiProfileAction profile_action)
    {
        // The Task from ProfileDocument is not returned here, unlike in the local-offline handler,
        // so callers of this void method cannot await it.
        ProfileDocument(profile_action);
    }

    /// <summary>
    /// Maps a document page to a print source: the file path and page number come from its
    /// PageReference, and the annotation data is read through OutputPageAnnotationManager with the
    /// presenter's logger, so the print source holds the page's annotations alongside its location.
    /// </summary>
    private PrintSourcePage ConvertToPrintSourcePage(DocumentPage page)
    {
        return new PrintSourcePage
        {
            Path = page.PageReference.Path,
            PageNumber = page.PageReference.PageNumber,
            AnnotationData = OutputPageAnnotationManager.GetAnnotationData(page, _logger)
        };
    }

    /// <summary>
    /// Reads the stored state for one batch, keyed by its Guid, through BatchRepository.LoadState.
    /// </summary>
    private PrimaryItemContextStorageModel LoadPrimaryItemContext(Guid batch_guid)
    {
        return BatchRepository.LoadState(batch_guid);
    }

    /// <summary>
    /// Maps a batch's InitialSource to a short label: Import gives "File", Folder gives "Folder",
    /// Scanner gives "Scan", and any other value gives "(unknown)". Because it is static and
    /// internal, it needs no presenter instance.
    /// </summary>
    internal static string BatchSourceToName(BatchStorageModel batch)
    {
        switch (batch.InitialSource)
        {
            case BatchSources.Import:
                return "File";
            case BatchSources.Folder:
                return "Folder";
            case BatchSources.Scanner:
                return "Scan";
            default:
                return "(unknown)";
        }
    }

    /// <summary>
    /// Returns the diagonal of the item's area by Pythagoras; for a width of 3 and a height of 4 it
    /// is √(9 + 16) = 5.
    /// </summary>
    private static double Line_Length(ref MeasuredLine line)
    {
        return Math.Sqrt(Math.Pow(line.item.Area.Width, 2) + Math.Pow(line.item.Area.Height, 2));
    }

    #endregion
}
