/*
 * Copies the display section member by member onto the flat stored page and rebuilds it from those
 * members on read. toStoredDisplay runs from the write map's AfterMap once Actions has been
 * replaced, because it sets bulk flags on page.Actions; toModelDisplay supplies the read map's
 * Display member. The two directions are not a plain copy: custom columns need per-kind
 * conversion, auto-open is translated between an enum and a word, and absent stored values are
 * replaced by defaults on read.
 */
using System.Text.Json;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing;
using Stored = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

/// <summary>
/// An indexing page's display section to and from the RIAPage members that 017's Legacy display
/// configurations read. Auto-open is stored as AutoOpenNextFile and the word AutoOpenNextFileType
/// holds (newest, oldest, size, alphabetical, position); bulk actions are the actions marked BulkAction;
/// stored columns of a kind the model has none for (field, item history) are kept on update.
/// </summary>
internal partial class AdministrationIndexingPageProfile
{
    /// <summary>
    /// Writes in place onto the given page and returns nothing; it expects General, List with its
    /// Detail, Content, AutoRefresh and BulkActions groups, and Process all to be present.
    /// </summary>
    private static void toStoredDisplay(IndexingDisplay display, RIAPage page)
    {
        var general = display.General;
        page.ShowPageBadges = general.ShowBadges;
        page.PdfViewerZoom = general.PdfViewerZoom;
        page.EditPdfEnabled = general.EditPdfEnabled;
        page.UploadAttachmentEnabled = general.UploadAttachmentEnabled;
        page.UploadAttachmentFileTypeWhitelist = general.UploadAttachmentFileTypeWhitelist;
        page.SplitEnabled = general.SplitEnabled;
        page.CopyMetadataDefault = general.CopyMetadataDefault;
        page.CopyMetadataUserAccess = general.CopyMetadataUserAccess;
        page.DeleteDocumentPageEnabled = general.DeleteDocumentPageEnabled;
        page.RotateDocumentPageEnabled = general.RotateDocumentPageEnabled;
        page.DownloadDocumentEnabled = general.DownloadDocumentEnabled;
        page.MovePageEnabled = general.MovePageEnabled;
        page.ShowFieldsHeader = general.ShowFieldsHeader;
        page.PdfSidebar = general.PdfSidebar;
        page.UseFullScreenWidth = general.UseFullScreenWidth;
        page.UseFullWidthGrids = general.UseFullWidthGrids;
        page.FieldsColWidth = general.FieldsColWidth;
        page.GridFieldsHeight = general.GridFieldsHeight;
        page.ConfidenceBadgeDisplayLevel = general.ConfidenceBadgeDisplayLevel;

        var list = display.List;
        page.DefaultListView = list.DefaultView;
        page.DefaultListCount = list.DefaultListCount;
        page.ShowExport = list.ShowExport;
        // Enum-to-enum casts keep the numeric value, so ListNoteConfigurationModel and
        // ListNoteConfiguration, and likewise the two thumbnail size enums further down, must give
        // matching members the same numbers.
        page.ListNoteDisplay = (ListNoteConfiguration)list.ListNoteDisplay;
        page.AutoRefresh = new AutoRefreshConfiguration { Enabled = list.AutoRefresh.Enabled, Timeout = list.AutoRefresh.Timeout };

        page.ListDetailEnabled = list.Detail.Enabled;
        page.ListDetailCustomColumnsEnabled = list.Detail.EnableCustomColumns;
        page.MergeEnabled = list.Detail.EnableMerge;
        page.ListDetailShowThumbnailsEnabled = list.Detail.ShowThumbnails;
        // Converts each model column to its stored twin and drops any kind this switch does not
        // know. It then appends the stored field and item history columns, which the model cannot
        // express, so those always move to the end: stored [Status, Field, Action] with request
        // [Action, Status] becomes [Action, Status, Field]. File information types are stored as
        // the camelCase enum name, so FileInformationType.Name is stored as "name".
        page.ListDetailCustomColumns = list.Detail.CustomColumns.Select(column => column switch
            {
                ActionColumn action => new Stored.ActionColumn { Action = action.Action },
                StatusColumn => new Stored.StatusColumn(),
                ThumbnailColumn => new Stored.ThumbnailColumn(),
                FileInformationColumn file => new Stored.FileInformationColumn { InformationType = JsonNamingPolicy.CamelCase.ConvertName(file.Information.ToString()) },
                _ => (Stored.CustomColumn?)null
            })
            .OfType<Stored.CustomColumn>()
            .Concat((page.ListDetailCustomColumns ?? []).Where(column => column is FieldColumn or ItemHistoryColumn))
            .ToList();
        // Only sets the flag, and only on actions whose Id the request lists.
        foreach (var action in (page.Actions ?? []).Where(action => list.Detail.BulkActions.Actions.Contains(action.Id)))
        {
            action.BulkAction = true;
        }

        page.ListContentEnabled = list.Content.Enabled;
        page.EnableSummary = list.Content.EnableMetadata;
        page.ShowSummaryByDefault = list.Content.ShowMetadata;
        page.ListContentThumbnailSize = (ListDetailThumbnailSize)list.Content.ThumbnailSize;
        page.ListShowHistory = list.Content.ListShowHistory;
        page.ListDefaultSort = list.Content.ListDefaultSort;
        page.CustomMetaDataSelection = list.Content.CustomMetaDataSelection;
        page.HiddenFields = list.Content.HiddenFields;

        var process = display.Process;
        // AutoOpenType.None is stored as the flag being false; the type word is then left as it
        // was, and the read side ignores the word while the flag is off.
        page.AutoOpenNextFile = process.AutoOpenType != AutoOpenType.None;
        // Example: Position stores "position"; a type not named in this switch stores a date
        // direction, Ascending giving "oldest" and any other order "newest".
        page.AutoOpenNextFileType = process.AutoOpenType switch
        {
            AutoOpenType.None => page.AutoOpenNextFileType,
            AutoOpenType.Size => "size",
            AutoOpenType.Name or AutoOpenType.Alphabetical => "alphabetical",
            AutoOpenType.Position => "position",
            // Created and FileModified: by the file's date.
            _ => process.AutoOpenOrder == AutoOpenOrder.Ascending ? "oldest" : "newest"
        };
    }

    /// <summary>
    /// Builds a new display model for the read map. Missing stored values fall back: no AutoRefresh
    /// gives disabled with a timeout of 30, and no columns or actions give empty arrays. Only the
    /// four convertible column kinds are returned, which is why the write side re-appends field and
    /// history columns. InformationType parses ignoring case, so "name" gives Name, and an
    /// unparsable value also gives Name. With the flag off, Process is None whatever the word;
    /// "newest" becomes FileModified Descending, and an unknown word becomes a default
    /// ProcessDisplay.
    /// </summary>
    private static IndexingDisplay toModelDisplay(RIAPage page) => new()
    {
        General = new GeneralDisplay
        {
            ShowBadges = page.ShowPageBadges,
            PdfViewerZoom = page.PdfViewerZoom,
            EditPdfEnabled = page.EditPdfEnabled,
            UploadAttachmentEnabled = page.UploadAttachmentEnabled,
            UploadAttachmentFileTypeWhitelist = page.UploadAttachmentFileTypeWhitelist,
            SplitEnabled = page.SplitEnabled,
            CopyMetadataDefault = page.CopyMetadataDefault,
            CopyMetadataUserAccess = page.CopyMetadataUserAccess,
            DeleteDocumentPageEnabled = page.DeleteDocumentPageEnabled,
            RotateDocumentPageEnabled = page.RotateDocumentPageEnabled,
            DownloadDocumentEnabled = page.DownloadDocumentEnabled,
            MovePageEnabled = page.MovePageEnabled,
            ShowFieldsHeader = page.ShowFieldsHeader,
            PdfSidebar = page.PdfSidebar,
            UseFullScreenWidth = page.UseFullScreenWidth,
            UseFullWidthGrids = page.UseFullWidthGrids,
            FieldsColWidth = page.FieldsColWidth,
            GridFieldsHeight = page.GridFieldsHeight,
            ConfidenceBadgeDisplayLevel = page.ConfidenceBadgeDisplayLevel
        },
        List = new ListDisplay
        {
            DefaultView = page.DefaultListView,
            DefaultListCount = page.DefaultListCount,
            ShowExport = page.ShowExport,
            ListNoteDisplay = (ListNoteConfigurationModel)page.ListNoteDisplay,
            AutoRefresh = new AutoRefreshOptions { Enabled = page.AutoRefresh?.Enabled ?? false, Timeout = page.AutoRefresh?.Timeout ?? 30 },
            Detail = new DetailDisplayOptions
            {
                Enabled = page.ListDetailEnabled,
                EnableCustomColumns = page.ListDetailCustomColumnsEnabled,
                EnableMerge = page.MergeEnabled,
                ShowThumbnails = page.ListDetailShowThumbnailsEnabled,
                CustomColumns = (page.ListDetailCustomColumns ?? []).Select(column => column switch
                    {
                        Stored.ActionColumn action => new ActionColumn { Action = action.Action },
                        Stored.StatusColumn => new StatusColumn(),
                        Stored.ThumbnailColumn => new ThumbnailColumn(),
                        Stored.FileInformationColumn file => new FileInformationColumn
                        {
                            Information = Enum.TryParse<FileInformationType>(file.InformationType, true, out var information) ? information : FileInformationType.Name
                        },
                        _ => (CustomColumn?)null
                    })
                    .OfType<CustomColumn>()
                    .ToArray(),
                BulkActions = new BulkActions { Actions = (page.Actions ?? []).Where(action => action.BulkAction).Select(action => action.Id).ToArray() }
            },
            Content = new ContentDisplayOptions
            {
                Enabled = page.ListContentEnabled,
                EnableMetadata = page.EnableSummary,
                ShowMetadata = page.ShowSummaryByDefault,
                ThumbnailSize = (DetailThumbnailSize)page.ListContentThumbnailSize,
                ListShowHistory = page.ListShowHistory,
                ListDefaultSort = page.ListDefaultSort,
                CustomMetaDataSelection = page.CustomMetaDataSelection,
                HiddenFields = page.HiddenFields
            }
        },
        Process = !page.AutoOpenNextFile ? new ProcessDisplay { AutoOpenType = AutoOpenType.None } : page.AutoOpenNextFileType switch
        {
            "newest" => new ProcessDisplay { AutoOpenType = AutoOpenType.FileModified, AutoOpenOrder = AutoOpenOrder.Descending },
            "oldest" => new ProcessDisplay { AutoOpenType = AutoOpenType.FileModified, AutoOpenOrder = AutoOpenOrder.Ascending },
            "size" => new ProcessDisplay { AutoOpenType = AutoOpenType.FileSize },
            "alphabetical" => new ProcessDisplay { AutoOpenType = AutoOpenType.FileName, AutoOpenOrder = AutoOpenOrder.Ascending },
            "position" => new ProcessDisplay { AutoOpenType = AutoOpenType.Position },
            _ => new ProcessDisplay()
        }
    };
}
