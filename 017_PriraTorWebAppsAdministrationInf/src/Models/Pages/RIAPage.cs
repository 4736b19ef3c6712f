/*
 * Configuration model for a PageType.RIA page, holding its buttons, queues, exception handling,
 * notifications, upload rights, list display and route limits as settable properties for XML
 * storage. Defaults come from field initializers and the constructor. Anything neither of them
 * sets keeps the language default: false, 0, null, or the first enum member.
 * AccessibleGroupPageMembers is left out of XML. MetadataSettings is computed from
 * ExistingFieldsBasePath on each read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Metadata;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Shared;
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages
{
    [Serializable]
    public class RIAPage : AppPage, IRIAPage
    {
        public RIAPage()
        {
            // When XmlSerializer builds a page, it runs this constructor before applying stored
            // values, so these assignments become the values for any element missing from the
            // stored XML.
            RouteButtonName = "Route";
            ExceptionButtonName = "Exception";
            SubmitButtonName = "Process";
            // Matches the bool default already; set explicitly like RequireImportMetadata below.
            EnableRejectionComments = false;
            // Route, Exception and Submit start enabled, while Delete, Save and Download start
            // disabled with null button names because nothing here sets them.
            RouteEnabled = true;
            ExceptionEnabled = true;
            SubmitEnabled = true;
            PageType = PageType.RIA;
            ExceptionSubFolders = true;
            RequireImportMetadata = false;
        }

        /// <summary>
        /// Whether users, and managers, of the page may delete its items (the indexing page
        /// permission provider grants the delete action by these). Off unless set.
        /// </summary>
        public bool DeleteAllowUsers { get; set; }

        public bool DeleteAllowManagers { get; set; }

        /// <summary>
        /// Initializers run before the constructor body, so a stored page with no
        /// CopyMetadataDefault element still reads true.
        /// </summary>
        public bool CopyMetadataDefault { get; set; } = true;
        public bool CopyMetadataUserAccess { get; set; } = true;
        public bool RotateDocumentPageEnabled { get; set; } = true;
        public bool MovePageEnabled { get; set; } = true;
        public bool ShowFieldsHeader { get; set; } = true;
        public string FieldsColWidth { get; set; } = "3";
        public string GridFieldsHeight { get; set; } = "";
        public string ConfidenceBadgeDisplayLevel { get; set; } = "high";
        public string ListDefaultSort { get; set; } = "timestamp";
        public string AutoOpenNextFileType { get; set; } = "oldest";
        /// <summary>
        /// Starts as an empty list, so a new page has no queues until some are added or loaded.
        /// </summary>
        public List<QueueBase> Queues { get; set; } = new List<QueueBase>();
        public bool ShowPageBadges { get; set; } = true;
        public string PdfViewerZoom { get; set; } = "auto";
        public string PdfSidebar { get; set; } = "thumbs";


        /// <summary>
        /// PreProcessing, the custom columns, AutoRefresh and BulkActions are created with the
        /// page, so they are not null on a freshly constructed instance.
        /// </summary>
        public PreProcessing PreProcessing { get; set; } = new PreProcessing();

        public bool EnableRejectionComments { get; set; }

        public string PendingDirectory { get; set; }

        private static List<QueueBase> getDefaultQueues()
        {
            return new List<QueueBase>
            {
                new PersonalQueue
                {
                    Id = Guid.NewGuid(),
                    Deleted = false,
                    Name = "My Queue",
                    WatchDirectory = null,
                    Default = true
                }
            };
        }

        public string DefaultListView { get; set; } = "content";

        public bool ListContentEnabled { get; set; } = true;

        public List<CustomColumn> ListDetailCustomColumns { get; set; } = new List<CustomColumn>();

        public AutoRefreshConfiguration AutoRefresh { get; set; } = new AutoRefreshConfiguration();
        public ListDetailBulkActions BulkActions { get; set; } = new ListDetailBulkActions();

        public enum IndexingDestinations
        {
            /// <summary>
            /// Directory is the zero value, so a page that never sets ExceptionDestination uses
            /// Directory.
            /// </summary>
            Directory,
            DirectoryThenEmailAddress,
            DirectoryThenDelete
        }

        public IndexingDestinations ExceptionDestination { get; set; }
        public string ExceptionDirectory { get; set; }
        public bool ExceptionSubFolders { get; set; }
        public string ExceptionEmailAddress { get; set; }
        /// <summary>
        /// These counts default to 0 because neither an initializer nor the constructor sets them.
        /// </summary>
        public int ExceptionEmailMaxFileSize { get; set; }
        public int ExceptionDeleteFileDays { get; set; }
        public int ReminderNotificationDays { get; set; }
        public string ReminderNotificationAddress { get; set; }
        public int ManagerNotificationDays { get; set; }
        public string ManagerNotificationAddress { get; set; }
        public bool EnforceFolderSecurity { get; set; }
        public string ExistingFieldsBasePath { get; set; }
        /// <summary>
        /// Defaults to an empty array rather than null, so a new page can enumerate Imports without
        /// a null check.
        /// </summary>
        public Indexing.Imports.ImportConfiguration[] Imports { get; set; } = Array.Empty<Indexing.Imports.ImportConfiguration>();
        public bool SubmitAutomaticallyFail { get; set; } = true;
        public bool ExceptionAutomaticallyFail { get; set; } = true;

        public bool RequireImportMetadata { get; set; }
        public bool AutoOpenNextFile { get; set; }
        public bool KeepFileNameOnOutput { get; set; }
        public bool ShowInvalidFieldsModal { get; set; }

        /// <summary>
        /// Excluded from XML, so it is null after deserialization until other code fills it.
        /// </summary>
        [XmlIgnore]
        public List<RIAPage> AccessibleGroupPageMembers { get; set; }

        public string SubmitButtonName { get; set; }
        public bool SubmitEnabled { get; set; }
        public bool ExceptionEnabled { get; set; }
        public string ExceptionButtonName { get; set; }
        public bool ExceptionCommentsMandatory { get; set; }
        public bool RouteEnabled { get; set; }
        public string RouteButtonName { get; set; }
        public bool RouteCommentsMandatory { get; set; }
        public string DeleteButtonName { get; set; }
        public bool DeleteEnabled { get; set; }
        public string SaveButtonName { get; set; }
        public bool SaveEnabled { get; set; }
        public string DownloadButtonName { get; set; }
        public bool DownloadEnabled { get; set; }
        public bool EditPdfEnabled { get; set; }
        public bool UploadAttachmentEnabled { get; set; }
        /// <summary>
        /// Unlike Imports and Queues, these arrays and lists start null, so readers must allow for
        /// null.
        /// </summary>
        public string[] UploadAttachmentFileTypeWhitelist { get; set; }
        public bool SplitEnabled { get; set; }
        public int ColumnCount { get; set; } = 4;
        public bool DeleteDocumentPageEnabled { get; set; }
        public bool DownloadDocumentEnabled { get; set; }
        public bool UseFullScreenWidth { get; set; }
        public bool UseFullWidthGrids { get; set; }
        public SubmitConfiguration SubmitConfiguration { get; set; }
        public bool ShowSummaryByDefault { get; set; }
        public bool ListShowHistory { get; set; }
        public bool CustomMetaDataSelection { get; set; }
        public string[] HiddenFields { get; set; }
        public List<Guid> ScanProfiles { get; set; }
        public bool EnableSummary { get; set; }

        //notification
        public bool NotificationsEnabled { get; set; }
        /// <summary>
        /// Nullable, so an unset value stays distinct from an explicit false.
        /// </summary>
        public bool? EnableAddedNotification { get; set; }
        public bool? EnableRoutedNotification { get; set; }
        public bool? EnableReactivatedNotification { get; set; }

        //Upload Folder Config
        public bool AllowUploads { get; set; }
        public List<Permission> UploadUsers { get; set; }

        //Exceptions Page Config
        public SubmitConfiguration ExceptionConfiguration { get; set; }

        public bool ListDetailEnabled { get; set; }
        public bool ListDetailCustomColumnsEnabled { get; set; }
        public bool ListDetailShowThumbnailsEnabled { get; set; }
        public int DefaultListCount { get; set; } = 25;
        public string[] CaptureFields { get; set; }
        public ListDetailThumbnailSize ListContentThumbnailSize { get; set; }
        /// <summary>
        /// Each of these ids is null unless assigned.
        /// </summary>
        public Guid? SubmitId { get; set; }
        public Guid? RouteId { get; set; }
        public Guid? SaveId { get; set; }
        public Guid? DownloadId { get; set; }
        public Guid? ExceptionId { get; set; }
        public Guid? DeleteId { get; set; }
        public CustomAction[] Actions { get; set; }
        public List<Field> Fields { get; set; }

        //Route settings for module
        public string DefaultRoutePage { get; set; }
        public bool UserSelectablePageRoute { get; set; }
        public bool RestrictRouteToGroup { get; set; }
        public bool RestrictRouteToPageList { get; set; }
        public string[] RestrictedPageIds { get; set; }

        /// <summary>
        /// Marked obsolete as an error, so any call fails to compile; reaching it by other means
        /// throws InvalidOperationException.
        /// </summary>
        [Obsolete("Use service, as need to break dependency on static startup", true)]
        public ICollection<AppPage> GetAvailableDestinationPages()
        {
            throw new InvalidOperationException();
        }

        public bool ShowExport { get; set; }

        public ListNoteConfiguration ListNoteDisplay { get; set; }
        
        /// <summary>
        /// Builds a new settings object on every read, so edits to the result are not kept. Because
        /// the property is get-only, XmlSerializer does not store it.
        /// </summary>
        public IMetadataSettings MetadataSettings => GetMetadataConfiguration();

        public string[] FileTypeWhitelist { get; set; }
        public bool MergeEnabled { get; set; }

        /// <summary>
        /// Only MetadataPath is filled, taken from ExistingFieldsBasePath; the other members of
        /// XmlMetadataSettings keep their own defaults.
        /// </summary>
        private IMetadataSettings GetMetadataConfiguration()
        {
            return new XmlMetadataSettings
            {
                MetadataPath = ExistingFieldsBasePath
            };
        }
    }
}
