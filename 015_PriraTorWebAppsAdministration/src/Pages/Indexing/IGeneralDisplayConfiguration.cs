/*
 * Holds the general display switches of an indexing page: badges, uploads and their allowed file
 * types, the PDF viewer's zoom and sidebar, the page edits users may make such as splitting,
 * rotating, deleting and moving pages, metadata copying, and layout sizes. Zoom, sidebar, widths,
 * heights and the confidence badge level are held as strings.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IGeneralDisplayConfiguration
    {
        IBadgeConfiguration Badges { get; }

        bool AllowUploads { get; }

        string PdfViewerZoom { get; }

        string PdfSidebar { get; }

        bool EditPdfEnabled { get; }

        bool UploadAttachmentEnabled { get; }

        string[] UploadAttachmentFileTypeWhitelist { get; }

        bool SplitEnabled { get; }

        bool CopyMetadataDefault { get; }

        bool CopyMetadataUserAccess { get; }

        bool DeleteDocumentPageEnabled { get; }

        bool RotateDocumentPageEnabled { get; }

        bool MovePageEnabled { get; }

        bool DownloadDocumentEnabled { get; }

        bool ShowFieldsHeader { get; }

        bool UseFullScreenWidth { get; }

        bool UseFullWidthGrids { get; }

        string FieldsColWidth { get; }

        string GridFieldsHeight { get; }

        string ConfidenceBadgeDisplayLevel { get; }

        string[] FileTypeWhitelist { get; }


    }
}
