/*
 * Adapts one RIAPage to the display, badge, auto-refresh and document-transform interfaces,
 * reading its properties on every access instead of copying them, so later changes to the page
 * show through. LegacyDisplayConfiguration builds the general, list and process views from the
 * same page, and the general view builds its badge view from it too, so all of them share one
 * RIAPage instance. Only the auto-refresh adapter supplies defaults when values are missing.
 * LegacyFieldColumn wraps a FieldColumn rather than a page.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing;
using System.Collections.Generic;
namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing
{
    internal class LegacyGeneralDisplayConfiguration : IGeneralDisplayConfiguration
    {
        private readonly RIAPage _ria;
        private readonly LegacyBadgeConfiguration _badges;

        public LegacyGeneralDisplayConfiguration(RIAPage ria)
        {
            _ria = ria;
            // The badge view is built once here and reads the same page, so Badges returns the
            // same object on every call.
            _badges = new LegacyBadgeConfiguration(_ria);
        }

        public IBadgeConfiguration Badges => _badges;
        public string PdfViewerZoom => _ria.PdfViewerZoom;
        public string PdfSidebar => _ria.PdfSidebar;
        public bool EditPdfEnabled => _ria.EditPdfEnabled;
        public bool UploadAttachmentEnabled => _ria.UploadAttachmentEnabled;
        public string[] UploadAttachmentFileTypeWhitelist => _ria.UploadAttachmentFileTypeWhitelist;
        public bool SplitEnabled => _ria.SplitEnabled;
        public bool CopyMetadataDefault => _ria.CopyMetadataDefault;
        public bool CopyMetadataUserAccess => _ria.CopyMetadataUserAccess;
        public bool DeleteDocumentPageEnabled => _ria.DeleteDocumentPageEnabled;
        public bool RotateDocumentPageEnabled => _ria.RotateDocumentPageEnabled;
        public bool MovePageEnabled => _ria.MovePageEnabled;
        public bool DownloadDocumentEnabled => _ria.DownloadDocumentEnabled;
        public bool ShowFieldsHeader => _ria.ShowFieldsHeader;
        public bool AllowUploads => _ria.AllowUploads;
        public string[] FileTypeWhitelist => _ria.FileTypeWhitelist;
        public bool UseFullScreenWidth => _ria.UseFullScreenWidth;
        public bool UseFullWidthGrids => _ria.UseFullWidthGrids;
        public string FieldsColWidth => _ria.FieldsColWidth;
        public string GridFieldsHeight => _ria.GridFieldsHeight;
        public string ConfidenceBadgeDisplayLevel => _ria.ConfidenceBadgeDisplayLevel;
    }

    internal class LegacyAutoRefreshConfiguration : IAutoRefreshConfiguration
    {
        private readonly RIAPage _page;

        public LegacyAutoRefreshConfiguration(RIAPage page)
        {
            _page = page;
        }

        /// <summary>
        /// A page with no AutoRefresh section reads as disabled rather than throwing.
        /// </summary>
        public bool Enabled => _page.AutoRefresh?.Enabled ?? false;

        /// <summary>
        /// Falls back to 30 when AutoRefresh is null, and also when its Timeout is null if that
        /// property is nullable; for example, a page without the section yields 30.
        /// </summary>
        public int Timeout => _page.AutoRefresh?.Timeout ?? 30;
    }

    internal class LegacyBadgeConfiguration : IBadgeConfiguration
    {
        private readonly RIAPage _ria;

        public LegacyBadgeConfiguration(RIAPage ria)
        {
            _ria = ria;
        }

        /// <summary>
        /// Badge visibility maps directly to ShowPageBadges; there are no other badge settings
        /// here.
        /// </summary>
        public bool Enabled => _ria.ShowPageBadges;
    }

    internal class LegacyFieldColumn: IMetadataColumn, ICustomColumn
    {
        private readonly FieldColumn _column;

        public LegacyFieldColumn(FieldColumn column)
        {
            _column = column;
        }

        /// <summary>
        /// Exposes the wrapped column's FieldId as the metadata key, which satisfies both
        /// implemented interfaces.
        /// </summary>
        public string Metadata => _column.FieldId;
    }

    internal class LegacyDisplayConfiguration: IDisplayConfiguration
    {
        private readonly RIAPage _ria;
        private readonly LegacyGeneralDisplayConfiguration _general;
        private readonly LegacyListDisplayConfiguration _list;
        private readonly LegacyProcessDisplayConfiguration _process;
   
        /// <summary>
        /// All three sub-views are created once from the same page and handed out unchanged by the
        /// properties below.
        /// </summary>
        public LegacyDisplayConfiguration(RIAPage ria)
        {
            _ria = ria;
            _general = new LegacyGeneralDisplayConfiguration(_ria);
            _list = new LegacyListDisplayConfiguration(_ria);
            _process = new LegacyProcessDisplayConfiguration(_ria);
        }

        public IGeneralDisplayConfiguration General => _general;
        public IListDisplayConfiguration List => _list;
        public IProcessDisplayConfiguration Process => _process;
        public bool ShowInvalidFieldsModal => _ria.ShowInvalidFieldsModal;
    }

    public class LegacyDocumentTransform : IDocumentTransform
    {
        private readonly RIAPage _page;

        public LegacyDocumentTransform(RIAPage page)
        {
            _page = page;
        }

        /// <summary>
        /// Split and Edit read the same page flags as SplitEnabled and EditPdfEnabled in the
        /// general display, so the two views always agree.
        /// </summary>
        public bool Split => _page.SplitEnabled;

        public bool Edit => _page.EditPdfEnabled;

        /// <summary>
        /// Uses DeleteEnabled, which is a different flag from the DeleteDocumentPageEnabled exposed
        /// by the general display.
        /// </summary>
        public bool Delete => _page.DeleteEnabled;

        public bool Merge => _page.MergeEnabled;
    }
}
