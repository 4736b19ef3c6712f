/*
 * Wraps one Laserfiche RepositoryAccess session, kept in _session, that every repository call here
 * uses, so Connect or ConnectSts has to succeed first. Read methods turn library entries or
 * listing rows into the connector's EntryInfo, either through GetEntryInfo or by reading listing
 * columns. CreateDocument builds a document node, applies template fields, tags and links, and
 * then calls UploadFileToDocument. UploadFileToDocument imports an electronic file or page images
 * and can run OCR on pages that have no text. UploadRevision, ReplaceDocument, AppendDocument and
 * PrependDocument reuse the same upload path with a different DocumentActions value.
 * ValidateFieldValues fills the ValidatedValues that CreateDocument later writes, so it has to run
 * first.
 */
using PriraTor.Connectors.Laserfiche.Library.Extensions;
using PriraTor.Connectors.Laserfiche.Library.Search;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.IO;
using Laserfiche.DocumentServices;
using Laserfiche.RepositoryAccess;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>
    /// Every public member except the state properties goes through the shared session and writes
    /// to Logger.
    /// </summary>
    internal class LaserficheClient : ILaserficheClient, IDisposable
    {
        /// <summary>
        /// Thrown by ValidateFieldValues when a required field has no values at all, and also when
        /// any one of its values is empty.
        /// </summary>
        const string REQUIRED_FIELD_ERROR =
            "One or more required fields in the selected template have not been filled in. " +
            "These fields must have data entered in them before the fields can be updated. " +
            "\n" +
            "One or more template field values supplied are invalid.";

        // Laserfiche session
        global::Laserfiche.RepositoryAccess.Session _session;

        /// <summary>
        /// Every method logs through this without a null check, so it has to be assigned before any
        /// other member is used, including IsConnected.
        /// </summary>
        public ILogger Logger { get; set; }
        /// <summary>
        /// These connection properties are set only after a login succeeds. Disconnect resets them
        /// to null or false.
        /// </summary>
        public string ServerName { get; private set; }
        public string DatabaseName { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public bool UseSsl { get; private set; }
        /// <summary>
        /// Reports false when there is no session, and also when the session check throws; that
        /// exception is logged and not passed to the caller.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                try
                {
                    Logger.LogDebug("Checking connection is alive");

                    return (_session != null) && _session.IsConnected;
                }
                catch (Exception e)
                {
                    Logger.LogWarning(e, e.ToString());
                }

                return false;
            }
        }

        /// <summary>
        /// Set once by Dispose(bool) so that a second Dispose call does nothing; no other method
        /// checks it.
        /// </summary>
        bool _isDisposed;

        public bool IsDisposed => _isDisposed;

        /// <summary>
        /// Connect to Laserfiche repository 
        /// </summary>
        public bool Connect(ConnectionSettings connection_settings, out string error_message)
        {
            // Stays empty when the method returns true.
            error_message = "";

            try
            {
                // Closes any earlier session and clears the properties before the new login, so a
                // failed login leaves the client disconnected rather than still on the old
                // session.
                this.Disconnect();

                try
                {
                    var session = new global::Laserfiche.RepositoryAccess.Session();

                    session.CanShareLicense = true;
                    session.ApplicationName = "PriraTor";
                    // The session's secure flag comes from the settings; the registration below
                    // receives both the plain port and the secure port.
                    session.IsSecure = connection_settings.UseSsl;

                    Logger.LogInformation("Connecting to server '" + connection_settings.Server + "'");

                    var repo = new RepositoryRegistration(
                        connection_settings.Server,
                        connection_settings.Repository,
                        connection_settings.Port,
                        connection_settings.SecurePort);

                    // An empty or null username selects the credential-less LogIn overload, which
                    // the log message describes as Windows authentication.
                    if (String.IsNullOrEmpty(connection_settings.Username))
                    {
                        Logger.LogInformation("Logging in to repository '" + connection_settings.Repository + "' using windows authentication");

                        session.LogIn(repo);
                    }
                    else
                    {
                        Logger.LogInformation("Logging in to repository '" + connection_settings.Repository + "' as user '" + connection_settings.Username + "'");

                        session.LogIn(
                            connection_settings.Username,
                            connection_settings.Password,
                            repo);
                    }

                    // These are assigned only after LogIn has returned, so a failed login leaves
                    // them cleared by the earlier Disconnect.
                    this.ServerName = connection_settings.Server;
                    this.DatabaseName = connection_settings.Repository;
                    this.UserName = connection_settings.Username;
                    this.Password = connection_settings.Password;
                    this.UseSsl = connection_settings.UseSsl;

                    Logger.LogInformation("Login successful. ServerVersion = " + session.ServerVersion);

                    // The session is stored last, so IsConnected stays false until every step
                    // above has succeeded.
                    _session = session;
                    return true;
                }
                catch (Exception e)
                {
                    // The inner catch covers session creation and login and uses the "Login to
                    // Laserfiche failed." prefix; the outer one uses "Connect failed.".
                    Logger.LogWarning(e, e.ToString());

                    error_message = ClientUtils.FormatException("Login to Laserfiche failed.", e);
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());

                error_message = ClientUtils.FormatException("Connect failed.", e);
                return false;
            }
        }

        /// <summary>
        /// Connect to Laserfiche repository using Secure Token Service server
        /// </summary>
        public bool ConnectSts(ConnectionSettings options, out string error_message)
        {
            // Follows the same Disconnect-first, assign-last order as Connect, but authenticates
            // with a ticket rather than a username and password.
            error_message = "";

            try
            {
                this.Disconnect();

                try
                {
                    // The ticket request uses only the SecureTokenService sub-settings; the
                    // top-level server settings are used later for the repository registration.
                    var sts_settings = new global::Laserfiche.SecurityTokenService.TicketRequestSettings()
                    {
                        TicketServer = options.SecureTokenService.TicketServer,
                        IdentityProviderName = options.SecureTokenService.IdentityProviderName,
                        OrganizationName = options.SecureTokenService.OrganisationName,
                        Realm = options.SecureTokenService.Realm,
                        UserName = options.SecureTokenService.Username,
                        Password = options.SecureTokenService.Password,
                        UseSsl = options.SecureTokenService.UseSsl
                    };

                    // The log line includes the ticket server, realm, organization, identity
                    // provider and username, but not the password.
                    Logger.LogInformation($"Requesting ticket from LFDSSTS server '{sts_settings.TicketServer}': IdentityProviderName='{sts_settings.IdentityProviderName}' Realm='{sts_settings.Realm}' Organization='{sts_settings.OrganizationName}' UseSsl={sts_settings.UseSsl} Username='{sts_settings.UserName}'"); ;

                    // Any failure while getting the ticket is caught by the inner handler below
                    // and reported as a login failure.
                    var ticket = global::Laserfiche.SecurityTokenService.TicketFactory.GetTicket(sts_settings);

                    Logger.LogDebug("Ticket received");

                    Logger.LogInformation("Connecting to server '" + options.Server + "'");

                    // Builds the session directly from the registration and the ticket; no LogIn
                    // call is made on this path.
                    var session = global::Laserfiche.RepositoryAccess.Session.Create(
                        new RepositoryRegistration(
                            options.Server,
                            options.Repository,
                            options.Port,
                            options.SecurePort),
                        ticket);

                    this.ServerName = options.Server;
                    this.DatabaseName = options.Repository;
                    // UserName and Password are copied from the top-level options, not from the
                    // token service credentials that were used to get the ticket.
                    this.UserName = options.Username;
                    this.Password = options.Password;
                    this.UseSsl = options.UseSsl;

                    Logger.LogInformation("Login successful. ServerVersion = " + session.ServerVersion);

                    _session = session;
                    return true;
                }
                catch (Exception e)
                {
                    Logger.LogWarning(e, e.ToString());

                    error_message = ClientUtils.FormatException("Login to Laserfiche failed.", e);
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());

                error_message = ClientUtils.FormatException("Connect failed.", e);
                return false;
            }
        }

        /// <summary>
        /// Returns the item list of a List-type template field; this method has no catch, so lookup
        /// failures reach the caller.
        /// </summary>
        public IEnumerable<string> GetFieldListValues(
            string template_name,
            string field_name)
        {
            Logger.LogInformation("Getting template by name: " + template_name);

            // Get template by name
            var template_info = Template.GetInfo(template_name, _session);

            Logger.LogInformation("Getting field by name: " + field_name);

            // Get field by name
            var field_info = template_info[field_name];

            // Any field type other than List is rejected before its items are read.
            if (field_info.FieldType != FieldType.List)
            {
                throw new Exception("Invalid template field specified, field type must be List");
            }

            Logger.LogInformation("Getting list values");

            // ToList builds the whole result before the method returns.
            return field_info.GetItemList().ToList();
        }

        /// <summary>
        /// Returns false on any failure, with export_file_path left empty and document_info_out
        /// left null; the exported file is not deleted here.
        /// </summary>
        public bool ExportFile(string document_path, string export_folder, out string export_file_path, out EntryInfo document_info_out)
        {
            export_file_path = "";
            document_info_out = null;

            try
            {
                Logger.LogInformation("Getting Laserfiche document: " + document_path);

                // The library DocumentInfo is disposed when this block ends; GetEntryInfo copies
                // the values needed into a new connector EntryInfo first.
                using (var document_info = Document.GetDocumentInfo(document_path, _session))
                {
                    ExportFile(document_info, export_folder, out export_file_path);

                    document_info_out = GetEntryInfo(document_info);

                    return true;
                }
            }
            catch(Exception e)
            {
                Logger.LogWarning(e, e.ToString());

                return false;
            }
        }

        /// <summary>
        /// Writes an electronic document's file with its own extension, or else writes all of its
        /// pages as one multi-page TIFF, to a generated path in export_folder. The caller owns that
        /// file.
        /// </summary>
        void ExportFile(DocumentInfo document_info, string export_folder, out string export_file_path)
        {
            if (document_info.IsElectronicDocument)
            {
                Logger.LogInformation("Exporting document electronic file");

                // The extension comes from the document's local name, so a stored "report.docx" is
                // exported to a temp path ending in ".docx".
                var extension = Path.GetExtension(document_info.GetLocalName());
                export_file_path = ClientUtils.GenerateTempFilePath(export_folder, extension);
                 
                var exporter = new DocumentExporter();
                exporter.ExportElecDoc(document_info, export_file_path);
            }
            else
            {
                Logger.LogInformation("Exporting document pages as multi-page tiff");

                export_file_path = ClientUtils.GenerateTempFilePath(export_folder, "tif");

                // The page range runs from 1 through PageCount, so every page is included.
                var page_set = new PageSet(new PageRange(1, document_info.PageCount));

                var exporter = new DocumentExporter();
                exporter.ExportPages(document_info, page_set, export_file_path);
            }
        }

        /// <summary>
        /// Makes sure the path starts with exactly one backslash. For example, "Invoices\Doc1"
        /// becomes "\Invoices\Doc1", "\\Invoices" becomes "\Invoices", and null becomes "\".
        /// </summary>
        static string NormalizePath(string entry_path)
        {
            return @"\" + (entry_path ?? "").TrimStart('\\');
        }

        /// <summary>
        /// Copies ID, name, lock state and path from a library entry. MimeType is filled only for
        /// documents, and stays empty for other types.
        /// </summary>
        static EntryInfo GetEntryInfo(global::Laserfiche.RepositoryAccess.EntryInfo entry)
        {
            var folderContent = new EntryInfo();
            folderContent.ID       = entry.Id;
            folderContent.Title    = entry.Name;
            folderContent.IsLocked = entry.IsLocked;
            folderContent.FullPath = entry.Path;
            folderContent.MimeType = "";

            // Entry types outside these four leave EntryType at its default value, whereas
            // ConvertToEntryType throws for them.
            switch(entry.EntryType)
            {
                case global::Laserfiche.RepositoryAccess.EntryType.Document:
                    folderContent.EntryType = EntryTypes.Document;
                    // A Document entry is cast to DocumentInfo to read its MIME type.
                    folderContent.MimeType = ((DocumentInfo)entry).MimeType;
                    break;
                case global::Laserfiche.RepositoryAccess.EntryType.Shortcut:
                    folderContent.EntryType = EntryTypes.Shortcut;
                    break;
                case global::Laserfiche.RepositoryAccess.EntryType.Folder:
                    folderContent.EntryType = EntryTypes.Folder;
                    break;
                case global::Laserfiche.RepositoryAccess.EntryType.RecordSeries:
                    folderContent.EntryType = EntryTypes.Series;
                    break;
            }

            return folderContent;
        }

        /// <summary>
        /// Only ID, Title and EntryType are filled; an empty root name is replaced with "Root
        /// Folder".
        /// </summary>
        public EntryInfo GetRootFolder()
        {
            Logger.LogInformation("Getting root folder");

            using (var folder_info = global::Laserfiche.RepositoryAccess.Folder.GetRootFolder(_session))
            {
                return new EntryInfo()
                {
                    ID = folder_info.Id,
                    Title = String.IsNullOrEmpty(folder_info.Name) ? "Root Folder" : folder_info.Name,
                    EntryType = EntryTypes.Folder
                };
            }
        }

        /// <summary>
        /// Normalises the path first, so "Invoices\Doc1" is looked up as "\Invoices\Doc1". Library
        /// exceptions are not caught here.
        /// </summary>
        public EntryInfo GetEntryByPath(string entry_path)
        {
            entry_path = NormalizePath(entry_path);

            Logger.LogInformation("Getting entry by path '" + entry_path + "'");

            using (var entry_info = global::Laserfiche.RepositoryAccess.Entry.GetEntryInfo(entry_path, _session))
            {
                return GetEntryInfo(entry_info);
            }
        }

        /// <summary>
        /// If true, then parent folder(s) in path will be created if they don't exist
        /// </summary>
        public EntryInfo GetEntryByPath(string entry_path, bool create_missing_folders = false)
        {
            // Walks the path one folder at a time from the root, creating any missing folder, and
            // returns the last folder reached.
            if (create_missing_folders)
            {
                // The path is split on backslashes with empty parts dropped, so "\A\\B\" yields
                // ["A", "B"] and an empty path yields no parts, which returns the root folder.
                var folder_path_parts = entry_path.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);

                var parent = global::Laserfiche.RepositoryAccess.Folder.GetRootFolder(_session);
                global::Laserfiche.RepositoryAccess.EntryInfo entry = null;

                try
                {
                    foreach (var folder_name in folder_path_parts)
                    {
                        try
                        {
                            // Any exception from this lookup is treated as the folder not
                            // existing.
                            entry = global::Laserfiche.RepositoryAccess.Folder.GetFolderInfo(parent, folder_name, _session);
                        }
                        catch
                        {
                            // Folder doesn't exist, create it
                            if (!CreateFolder(parent.Id, folder_name, false, out int folder_id, out string error_message))
                            {
                                // Creation uses auto_rename false, so a failure to create a folder
                                // with the exact name stops the walk with CreateFolder's error
                                // message.
                                throw new Exception(error_message);
                            }

                            Logger.LogInformation($"Getting new folder by id: {folder_id}");

                            // The new folder is fetched again by the ID that CreateFolder
                            // returned, so that the walk can continue inside it.
                            entry = global::Laserfiche.RepositoryAccess.Entry.GetEntryInfo(folder_id, _session);
                        }

                        // The previous parent is disposed before the new entry becomes the parent,
                        // so only one folder object is held from one step to the next.
                        if (parent != entry)
                        {
                            parent?.Dispose();

                            // The "as" cast gives null when the entry is not a FolderInfo.
                            parent = entry as global::Laserfiche.RepositoryAccess.FolderInfo;
                        }
                    }

                    // After the loop, parent holds the deepest folder; for the path "\A\B" that is
                    // folder B.
                    return GetEntryInfo(parent);
                }
                finally
                {
                    // Note: parent and entry might reference the same LaserficheObject
                    parent?.Dispose();

                    // After a normal loop, entry and parent are the same object, so this check
                    // keeps it from being disposed twice.
                    if (entry != parent)
                    {
                        entry?.Dispose();
                    }
                }
            }

            // With create_missing_folders false, the lookup falls back to the single-argument
            // overload, which normalises the path.
            return GetEntryByPath(entry_path);
        }

        public EntryInfo GetEntryById(int entry_id)
        {
            Logger.LogInformation($"Getting entry by id '{entry_id}'");

            using (var entry_info = global::Laserfiche.RepositoryAccess.Entry.GetEntryInfo(entry_id, _session))
            {
                return GetEntryInfo(entry_info);
            }
        }

        /// <summary>
        /// The parent folder is disposed only after GetChildren has built a complete list, so the
        /// returned rows do not depend on it.
        /// </summary>
        public IEnumerable<EntryInfo> GetFolderContents(string entry_path)
        {
            entry_path = NormalizePath(entry_path);

            Logger.LogInformation("Getting parent entry by path '" + entry_path + "'");

            using (var parent = global::Laserfiche.RepositoryAccess.Folder.GetFolderInfo(entry_path, _session))
            {
                return GetChildren(parent);
            }
        }

        public IEnumerable<EntryInfo> GetFolderContents(int entry_id)
        {
            Logger.LogInformation($"Getting parent entry by id '{entry_id}'");

            using (var parent = global::Laserfiche.RepositoryAccess.Folder.GetFolderInfo(entry_id, _session))
            {
                return GetChildren(parent);
            }
        }

        /// <summary>
        /// Reads every row of the folder listing into a list of connector entries, using only the
        /// columns added to the listing settings.
        /// </summary>
        IEnumerable<EntryInfo> GetChildren(global::Laserfiche.RepositoryAccess.FolderInfo parent)
        {
            var listing_settings = new EntryListingSettings();
            listing_settings.EntryFilter = EntryTypeFilter.Default;
            listing_settings.AddColumn(SystemColumn.EntryId);
            listing_settings.AddColumn(SystemColumn.Path);           
            listing_settings.AddColumn(SystemColumn.EntryType);
            listing_settings.AddColumn(SystemColumn.Name);           
            listing_settings.AddColumn(SystemColumn.IsLocked);
            listing_settings.AddColumn(SystemColumn.MimeType);
         
            using (var folder_listing = parent.OpenFolderListing(listing_settings, 1000))
            {
                var folder_contents = new List<EntryInfo>();

                // Listing rows are numbered from 1, so the loop runs from 1 through RowsCount
                // inclusive.
                for (int i = 1; i <= folder_listing.RowsCount; i++)
                {
                    var folderContent      = new EntryInfo();
                    folderContent.ID       = Convert.ToInt32(folder_listing.GetDatum(i, SystemColumn.EntryId));
                    folderContent.Title    = folder_listing.GetDatumAsString(i, SystemColumn.FullName);
                    // The path column is the parent path. Trailing backslashes are trimmed before
                    // the title is joined, so "\Invoices\" plus "Doc1" gives "\Invoices\Doc1".
                    folderContent.FullPath = folder_listing.GetDatumAsString(i, SystemColumn.Path).TrimEnd('\\') + @"\" + folderContent.Title;
                    // The numeric type column is cast to the library enum and mapped; an unmapped
                    // type throws and ends the whole listing.
                    folderContent.EntryType = ConvertToEntryType((global::Laserfiche.RepositoryAccess.EntryType)Convert.ToInt32(folder_listing.GetDatum(i, SystemColumn.EntryType)));
                    // Any non-zero lock value counts as locked.
                    folderContent.IsLocked = Convert.ToInt32(folder_listing.GetDatum(i, SystemColumn.IsLocked)) != 0;
                    folderContent.MimeType = folder_listing.GetDatumAsString(i, SystemColumn.MimeType);
                    
                    folder_contents.Add(folderContent);
                }

                return folder_contents;
            }
        }

        /// <summary>
        /// TryGetEntryInfo's result is tested for null; a using block with a null resource does not
        /// call Dispose.
        /// </summary>
        public bool ChildEntryExists(int parent_id, string entry_name)
        {
            Logger.LogInformation($"Checking for child entry with name: '{entry_name}', ParentId={parent_id}");

            using (var parent = global::Laserfiche.RepositoryAccess.Folder.GetFolderInfo(parent_id, _session))
            using (var entry_info = global::Laserfiche.RepositoryAccess.Entry.TryGetEntryInfo(parent, entry_name, _session))
            {
                return entry_info != null;
            }
        }

        /// <summary>
        /// Both the parent folder and the child entry are disposed after they are mapped; a missing
        /// child is not caught here.
        /// </summary>
        public EntryInfo GetEntryByName(int parent_id, string entry_name)
        {
            Logger.LogInformation($"Getting parent entry by id: {parent_id}");

            using (var parent = global::Laserfiche.RepositoryAccess.Folder.GetFolderInfo(parent_id, _session))
            {
                using (var entry_info = global::Laserfiche.RepositoryAccess.Entry.GetEntryInfo(parent, entry_name, _session))
                {
                    return GetEntryInfo(entry_info);
                }
            }
        }

        /// <summary>
        /// Search for entries matching the specified search string
        /// </summary>
        /// <param name="max_results">Maximum number of documents to return</param>
        public IEnumerable<EntryInfo> Search(ILFSearchFilter search_filter, int max_results)
        {
            // The search object is disposed when the method returns, after the result list has
            // been built.
            using (var search = new global::Laserfiche.RepositoryAccess.Search(_session))
            {
                // The filter object produces the search command text.
                var command = search_filter.ToSearchString();

                Logger.LogInformation("Search Command = \"" + command + "\"");

                search.Command = command;

                Logger.LogInformation($"Full Text Search Limit = {max_results}");

                // The same limit caps the full-text hits on the server and the rows read below.
                search.FullTextSearchResultLimit = max_results;

                Logger.LogInformation("Starting search");

                search.BeginRun(true);

                var listingSetting = new SearchListingSettings();
                listingSetting.EntryFilter  = EntryTypeFilter.Default;
                // Results are sorted by name in ascending order.
                listingSetting.SortColumn   = new ColumnSpecifier(SystemColumn.Name);
                listingSetting.SortDirection = SortDirection.Ascending;
                listingSetting.AddColumn(SystemColumn.EntryId);
                listingSetting.AddColumn(SystemColumn.Path);
                listingSetting.AddColumn(SystemColumn.EntryType);
                listingSetting.AddColumn(SystemColumn.Name);
                listingSetting.AddColumn(SystemColumn.IsLocked);
                listingSetting.AddColumn(SystemColumn.MimeType);

                using (var result_listing = search.GetResultListing(listingSetting))
                {
                    Logger.LogInformation($"Fetching search results: Count={result_listing.RowsCount}");

                    // Only the smaller of the row count and the limit is read. For example, 250
                    // rows with max_results 100 yields 100 entries, and max_results 0 yields an
                    // empty list.
                    var count = Math.Min(result_listing.RowsCount, max_results);

                    var results = new List<EntryInfo>();

                    for (int i = 1; i <= count; i++)
                    {
                        var folderContent = new EntryInfo();
                        folderContent.ID = Convert.ToInt32( result_listing.GetDatum(i, SystemColumn.EntryId));
                        folderContent.Title = result_listing.GetDatumAsString(i, SystemColumn.FullName);
                        // FullPath is built the same way as in GetChildren, by joining the parent
                        // path to the title.
                        folderContent.FullPath = result_listing.GetDatumAsString(i, SystemColumn.Path).TrimEnd('\\') + @"\" + folderContent.Title;
                        folderContent.EntryType = ConvertToEntryType((global::Laserfiche.RepositoryAccess.EntryType)Convert.ToInt32(result_listing.GetDatum(i, SystemColumn.EntryType)));
                        folderContent.IsLocked = Convert.ToInt32(result_listing.GetDatum(i, SystemColumn.IsLocked)) != 0;
                        folderContent.MimeType = result_listing.GetDatumAsString(i, SystemColumn.MimeType);

                        results.Add(folderContent);
                    }

                    return results;
                }
            }
        }

        /// <summary>
        /// Converts the library entry type for listing rows; any type other than these four throws
        /// ArgumentException.
        /// </summary>
        static EntryTypes ConvertToEntryType(global::Laserfiche.RepositoryAccess.EntryType entry_type)
        {
            switch(entry_type)
            {
                case global::Laserfiche.RepositoryAccess.EntryType.Document:
                    return EntryTypes.Document;
                case global::Laserfiche.RepositoryAccess.EntryType.Shortcut:
                    return EntryTypes.Shortcut;
                case global::Laserfiche.RepositoryAccess.EntryType.Folder:
                    return EntryTypes.Folder;
                case global::Laserfiche.RepositoryAccess.EntryType.RecordSeries:
                    return EntryTypes.Series;
            }

            throw new ArgumentException("Value is not valid", nameof(entry_type));
        }

        /// <summary>
        /// Returns each link type's SourceLabel. SetDocumentLinks matches LinkValue.LinkType
        /// against these same labels.
        /// </summary>
        public IEnumerable<string> GetLinkTypes()
        {
            Logger.LogInformation("Getting link types");

            using(var link_types = EntryLinkType.EnumAll(_session))
            {
                return link_types.Select(t => t.SourceLabel).ToList();
            }
        }

        /// <summary>
        /// Closes and releases the session and clears the connection properties even when no
        /// session exists. Errors are logged, not thrown.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (_session != null)
                {
                    Logger.LogInformation("Terminating connection");

                    // If Close throws, the remaining steps are skipped: _session is kept and the
                    // properties are not cleared.
                    _session.Close();
                    _session = null;
                }

                this.ServerName = null;
                this.DatabaseName = null;
                this.UserName = null;
                this.Password = null;
                this.UseSsl = false;
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());
            }
        }

        /// <summary>
        /// Creates a folder under a Folder or RecordSeries parent. On failure, folder_id stays 0
        /// and error_message holds the exception message.
        /// </summary>
        public bool CreateFolder(
            int parent_id,
            string folder_name, 
            bool auto_rename,
            out int folder_id, 
            out string error_message)
        {
            folder_id = 0;
            error_message = "";

            try
            {
                using (var parent = global::Laserfiche.RepositoryAccess.Folder.GetFolderInfo(parent_id, _session))
                {
                    // Parents of any other entry type are rejected before any create call is made.
                    if ((parent.EntryType != global::Laserfiche.RepositoryAccess.EntryType.Folder) && (parent.EntryType != global::Laserfiche.RepositoryAccess.EntryType.RecordSeries))
                    {
                        throw new Exception("Parent entry type is not supported");
                    }

                    // With auto_rename true the library is asked to rename on a clash; with false
                    // the plain name is used.
                    EntryNameOption naming_opt = auto_rename ? EntryNameOption.AutoRename : EntryNameOption.None;

                    folder_id = global::Laserfiche.RepositoryAccess.Folder.Create(parent, folder_name, naming_opt, _session);

                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());

                error_message = e.Message;
                return false;
            }
        }

        /// <summary>
        /// The enumeration option limits the result to writable volumes.
        /// </summary>
        public IEnumerable<string> GetVolumeNames()
        {
            Logger.LogInformation("Getting writable volumes");

            using (var volumes = global::Laserfiche.RepositoryAccess.Volume.EnumAll(VolumeReaderOptions.IncucdeWriteableVolumesOnly, _session))
            {
                return volumes.Select(v => v.Name).ToList();
            }
        }

        /// <summary>
        /// Tags marked secure are left out of the returned list.
        /// </summary>
        public IEnumerable<TagInfo> GetAllTags()
        {
            Logger.LogInformation("Getting tag definitions");

            using(var tags = Tag.EnumAll(_session))
            {
                return tags.Where(t => !t.IsSecure).Select(t => new TagInfo() { Name = t.Name, Description = t.Description }).ToList();
            }
        }

        public IEnumerable<string> GetTemplateNames()
        {
            Logger.LogInformation("Getting template definitions");

            using(var templates = Template.EnumAll(_session))
            {
                return templates.Select(t => t.Name).ToList();
            }
        }

        /// <summary>
        /// Validate field values against template fields
        /// </summary>
        public void ValidateFieldValues(string template_name, IEnumerable<FieldValue> fields)
        {
            // A null field collection is accepted and nothing is validated.
            if (fields == null)
            {
                return;
            }

            // Get template by name
            var template_info = Template.GetInfo(template_name, _session);

            // Each field's raw strings are converted into typed values in ValidatedValues, which
            // CreateDocument writes to the template. The first invalid value throws, and any
            // fields already processed keep their new ValidatedValues.
            foreach (var field in fields)
            {
                // Unsupported field types in our standard template library
                if (field.Type == TemplateFieldTypes.Data || field.Type == TemplateFieldTypes.Unknown)
                {
                    // Data and Unknown fields get null ValidatedValues; CreateDocument also skips
                    // these two types.
                    Logger.LogWarning($"Ignoring field '{field.Name}'. Type '{field.Type}' is not supported.");

                    field.ValidatedValues = null;
                    
                    continue;
                }

                Logger.LogInformation($"Attempting to validate field '{field.Name}' value(s)");

                // Get field by name
                var field_info = template_info[field.Name];

                // A field with null StringValues is left untouched, so it keeps any
                // ValidatedValues it already had.
                if (field.StringValues != null)
                {
                    // A required field with an empty value list fails at once.
                    if (field_info.IsRequired && field.StringValues.Count() == 0)
                    {
                        throw new Exception(REQUIRED_FIELD_ERROR);
                    }

                    List<Object> final_values = new List<object>();

                    // Validate single and multi-value template fields
                    foreach (var string_value in field.StringValues)
                    {
                        // Validate required field specified
                        if (field_info.IsRequired && String.IsNullOrEmpty(string_value))
                        {
                            throw new Exception(REQUIRED_FIELD_ERROR);
                        }

                        // Only String fields are checked against the template's regex constraint.
                        if (field.Type == TemplateFieldTypes.String)
                        {
                            // Validate string field value using regex if specified
                            ValidateStringUsingRegex(field_info, string_value);
                        }

                        // The raw string is kept when it is empty or null and the type is neither
                        // List nor String. For example, an empty optional Date value stays "" and
                        // is not parsed.
                        object validated_value = string_value;

                        // Non-empty values, and every List or String value, go through
                        // ParseFieldValue. For example, "42" in a Short field becomes a ushort
                        // with the value 42.
                        if (!String.IsNullOrEmpty(string_value) || (field.Type == TemplateFieldTypes.List) || (field.Type == TemplateFieldTypes.String))
                        {
                            // Validate field type by parsing value specified
                            validated_value = ParseFieldValue(field.Name, field.Type, string_value);

                            Logger.LogDebug($"Value after validation: {validated_value}");
                        }

                        final_values.Add(validated_value);
                    }

                    // The typed values replace ValidatedValues in input order.
                    field.ValidatedValues = final_values;
                }
            }
        }

        /// <summary>
        /// Each name is looked up as a tag definition and assigned to the document; an unknown name
        /// makes the lookup fail and stops the loop.
        /// </summary>
        void SetDocumentTags(DocumentInfo document, IEnumerable<string> tag_names)
        {
            foreach (var tag_name in tag_names)
            {
                var tag_info = Tag.GetInfo(tag_name, _session);

                document.AssignTag(tag_info, "");
            }
        }

        /// <summary>
        /// Link types are enumerated once. Each LinkValue is matched to a type by exact SourceLabel
        /// equality, and its LinkTo is opened as a document path.
        /// </summary>
        void SetDocumentLinks(
            DocumentInfo document_info,
            IEnumerable<LinkValue> values)
        {
            using (var link_types = EntryLinkType.EnumAll(_session))
            {
                foreach (var value in values)
                {
                    var link_type = link_types.FirstOrDefault(t => t.SourceLabel == value.LinkType);
                    // A label with no match stops the method, and links already created stay on
                    // the document.
                    if (link_type == null)
                    {
                        throw new Exception("Link type " + value.LinkType + " not found in database!");
                    }

                    using (var link_to = Document.GetDocumentInfo(value.LinkTo, _session))
                    {
                        // The link is created from this document to the target, using the matched
                        // type's Id.
                        document_info.CreateLinkTo(link_to, link_type.Id, "");
                    }
                }
            }
        }

        /// <summary>
        /// An empty or null volume name falls back to the volume of the parent folder.
        /// </summary>
        VolumeInfo GetVolume(string volume_name, FolderInfo folder_info)
        {
            if (String.IsNullOrEmpty(volume_name))
            {
                return Volume.GetInfo(folder_info.VolumeName, _session);
            }
            else
            {
                return Volume.GetInfo(volume_name, _session); 
            }
        }

        /// <summary>
        /// Runs these steps in order: parent folder, volume, new document node, template with Save,
        /// tags, links, file upload. Any exception returns false with the prefix "Upload document
        /// failed: ". Work already done on the server is not rolled back here.
        /// </summary>
        public bool CreateDocument(
            int folder_id,
            string document_path, 
            CreateDocumentOptions create_options, 
            out EntryInfo document_info_out,
            out string error_message)
        {
            error_message = "";
            document_info_out = null;

            try
            {
                Logger.LogInformation($"Getting parent folder by id: {folder_id}");

                using (var parent = global::Laserfiche.RepositoryAccess.Folder.GetFolderInfo(folder_id, _session))
                {
                    Logger.LogInformation("Attempting to create new document");

                    // Find fully qualified volume name
                    var volume_info = GetVolume(create_options.VolumeName, parent);

                    using (var document = new DocumentInfo(_session))
                    {
                        // AutoRename lets the library choose another name when DocumentName is
                        // already taken in the folder.
                        EntryNameOption naming_opt = create_options.AutoRename ? EntryNameOption.AutoRename : EntryNameOption.None;

                        // Create newly-initialized Document Node
                        document.Create(parent, 
                            create_options.DocumentName, 
                            volume_info.Name,
                            naming_opt);

                        // Apply template to entry if specified
                        if (!String.IsNullOrEmpty(create_options.TemplateName)) 
                        {
                            // Field values are written only when a template name is given; without
                            // one, FieldValues are ignored.
                            Logger.LogInformation("Applying template data to document");

                            var field_values = new FieldValueCollection();

                            // ValidatedValues are expected to have been filled by
                            // ValidateFieldValues. A field whose ValidatedValues is null is
                            // written as null here.
                            if (create_options.FieldValues != null)
                            {
                                foreach (var field in create_options.FieldValues)
                                {
                                    // Data and Unknown fields are skipped, in the same way as in
                                    // ValidateFieldValues.
                                    if (field.Type != TemplateFieldTypes.Data && field.Type != TemplateFieldTypes.Unknown)
                                    {
                                        // An empty or null value set writes null for the field.
                                        if (field.ValidatedValues == null || !field.ValidatedValues.Any())
                                        {
                                            field_values.Add(field.Name, null);
                                        }
                                        else if (field.ValidatedValues.Count() == 1)
                                        {
                                            // A single value is added as a scalar.
                                            field_values.Add(field.Name, field.ValidatedValues.ElementAt(0));
                                        }
                                        else
                                        {
                                            // Two or more values are appended as an array; for
                                            // example, ["A", "B"] becomes one multi-value entry
                                            // with two items.
                                            field_values.AppendValues(field.Name, field.ValidatedValues.ToArray());
                                        }
                                    }
                                }
                            }

                            // The template and its values are saved before the tags, links and
                            // file are added.
                            document.SetTemplate(create_options.TemplateName, field_values);

                            document.Save();
                        }

                        // Apply tags to entry if specified
                        if (create_options.TagNames != null)
                        {
                            Logger.LogInformation("Applying tags to document");

                            SetDocumentTags(document, create_options.TagNames);
                        }

                        // Apply link to entry if specified
                        if (create_options.Links != null)
                        {
                            Logger.LogInformation("Applying links to document");

                            SetDocumentLinks(document, create_options.Links);
                        }

                        // Pages are imported with the NewVersion action, which starts at page 1
                        // and overwrites pages.
                        UploadFileToDocument(
                            document_path, 
                            create_options.ImportAsElectronicFile, 
                            create_options.OcrPages,
                            create_options.OcrOptions, 
                            document, DocumentActions.NewVersion);

                        // The connector EntryInfo is built from the document before it is
                        // disposed.
                        document_info_out = GetEntryInfo(document);

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // Unlike the other upload methods, this one puts a prefix on the exception
                // message.
                error_message = "Upload document failed: " + e.Message;
                Logger.LogWarning(e, e.ToString());

                return false;
            }
        }

        /// <summary>
        /// Upload new revision to existing LF document
        /// </summary>
        public bool UploadRevision(
            int document_id, 
            string document_path,
            CreateDocumentOptions create_options,
            out EntryInfo document_info_out,
            out string error_message)
        {
            // Refuses documents checked out by another user, puts the document under version
            // control if needed, uploads the file and saves.
            error_message = "";
            document_info_out = null;

            try
            {
                Logger.LogInformation($"Getting document by id: {document_id}");

                using (var document = global::Laserfiche.RepositoryAccess.Document.GetDocumentInfo(document_id, _session))
                {
                    Logger.LogInformation("Checking document version info");

                    // A checkout by this session's own user does not block the upload.
                    if (document.IsCheckedOut && !document.IsCheckedOutByMe(_session))
                    {
                        throw new Exception("Document is checked out to user: " + document.CheckedOutBy.Value);
                    }

                    // Put document under version control if needed
                    if (!document.IsUnderVersionControl)
                    {
                        Logger.LogInformation("Putting document under version control");

                        // Version control is switched on only when it is not already active.
                        document.PutUnderVersionControl();
                    }

                    // The NewVersion action overwrites pages from page 1 when page images are
                    // imported.
                    UploadFileToDocument(document_path, create_options.ImportAsElectronicFile, create_options.OcrPages, create_options.OcrOptions, document, DocumentActions.NewVersion);

                    document.Save();

                    document_info_out = GetEntryInfo(document);

                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());

                error_message = e.Message;
                // The error message is the exception message, without a prefix.
                return false;
            }
        }

        public bool ReplaceDocument(
            int document_id,
            string document_path,
            CreateDocumentOptions create_options,
            out EntryInfo document_info_out,
            out string error_message)
        {
            document_info_out = null;
            error_message = "";

            try
            {
                Logger.LogInformation($"Getting document by id: {document_id}");

                using (var document = global::Laserfiche.RepositoryAccess.Document.GetDocumentInfo(document_id, _session))
                {
                    Logger.LogInformation("Getting document version control info");

                    // The exclusive lock is taken before the checkout check and the page deletion,
                    // and the finally block below always releases it.
                    document.Lock(LockType.Exclusive);

                    try
                    {
                        if (document.IsCheckedOut && !document.IsCheckedOutByMe(_session))
                        {
                            throw new Exception("Document is checked out to user: " + document.CheckedOutBy.Value);
                        }

                        // Delete doc pages
                        if (document.PageCount > 0)
                        {
                            Logger.LogInformation("Deleting existing document pages on Laserfiche server");

                            var page_range = new PageRange(1, document.PageCount);

                            // All existing pages, 1 through PageCount, are deleted before the new
                            // file is imported.
                            document.DeletePages(page_range);
                        }

                        // Delete edoc if necessary
                        if (document.IsElectronicDocument)
                        {
                            Logger.LogInformation("Deleting existing electronic file on Laserfiche server");

                            // The existing electronic file is also removed, so the document holds
                            // only the uploaded content.
                            document.DeleteEdoc();
                        }

                        // The switch in UploadFileToDocument has no ReplacePages case, so a page
                        // import keeps the importer's default page settings; by this point the
                        // document has no pages left.
                        UploadFileToDocument(document_path, create_options.ImportAsElectronicFile, create_options.OcrPages, create_options.OcrOptions, document, DocumentActions.ReplacePages);

                        document.Save();

                        document_info_out = GetEntryInfo(document);

                        return true;
                    }
                    finally
                    {
                        // The unlock runs whether the upload succeeded or threw; any exception
                        // then reaches the outer catch.
                        document.Unlock();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());

                error_message = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Adds the new file after the existing content, either by merging electronic files locally
        /// or by appending page images.
        /// </summary>
        public bool AppendDocument(
            int document_id,
            string document_path,
            CreateDocumentOptions create_options,
            PriraTor.Connectors.Sdk.IDocumentCombiner document_combiner,
            out EntryInfo document_info_out,
            out string error_message)
        {
            document_info_out = null;
            error_message = "";
            
            try
            {
                Logger.LogInformation($"Getting document by id: {document_id}");

                using (var document = global::Laserfiche.RepositoryAccess.Document.GetDocumentInfo(document_id, _session))
                {
                    Logger.LogInformation("Getting document version control info");

                    // Note: Enforce file locking to avoid PriraTor appending to checked-out documents
                    if (document.IsCheckedOut && !document.IsCheckedOutByMe(_session))
                    {
                        // Appending is refused while another user has the document checked out.
                        throw new Exception("Document is checked out to user: " + document.CheckedOutBy.Value);
                    }

                    if (document.IsElectronicDocument)
                    {
                        // The existing electronic file is exported to a temp file, so the combiner
                        // can merge the new file into it.
                        ExportFile(document, Path.GetTempPath(), out string cached_file_path);

                        try
                        {
                            // EofMerge is used, and the code then uploads cached_file_path, so the
                            // merged result has to end up in that temp file.
                            var success = document_combiner.MergeDocuments(document_path, cached_file_path, Connectors.Sdk.MergeActions.EofMerge);
                            if (!success)
                            {
                                // A false result from the combiner is turned into an exception, so
                                // nothing is uploaded.
                                throw new Exception($"Append pages to file '{cached_file_path}' failed");
                            }

                            UploadFileToDocument(cached_file_path, create_options.ImportAsElectronicFile, create_options.OcrPages, create_options.OcrOptions, document, DocumentActions.AppendPages);

                            document.Save();
                        }
                        finally
                        {
                            // The temp export is deleted whether the merge and upload succeeded or
                            // not.
                            new LoggedSafeFileDeleter(Logger).Delete(cached_file_path);
                        }
                    }
                    else
                    {
                        // For documents that are not electronic, the new file's pages are imported
                        // with the AppendPages settings, without overwriting.
                        UploadFileToDocument(document_path, create_options.ImportAsElectronicFile, create_options.OcrPages, create_options.OcrOptions, document, DocumentActions.AppendPages);

                        document.Save();
                    }

                    document_info_out = GetEntryInfo(document);

                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());

                error_message = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Mirrors AppendDocument, but the new content goes before the existing content.
        /// </summary>
        public bool PrependDocument(
            int document_id,
            string document_path,
            CreateDocumentOptions create_options,
            PriraTor.Connectors.Sdk.IDocumentCombiner document_combiner, 
            out EntryInfo document_info_out,
            out string error_message)
        {
            document_info_out = null;
            error_message = "";

            try
            {
                Logger.LogInformation($"Getting document by id: {document_id}");

                using (var document = global::Laserfiche.RepositoryAccess.Document.GetDocumentInfo(document_id, _session))
                {
                    Logger.LogInformation("Getting document version control info");

                    // Note: Enforce file locking to avoid PriraTor prepending to checked-out documents
                    if (document.IsCheckedOut && !document.IsCheckedOutByMe(_session))
                    {
                        throw new Exception("Document is checked out to user: " + document.CheckedOutBy.Value);
                    }

                    if (document.IsElectronicDocument)
                    {
                        ExportFile(document, Path.GetTempPath(), out string cached_file_path);

                        try
                        {
                            // BofMerge is used here, where AppendDocument uses EofMerge; the
                            // merged file is then uploaded from cached_file_path.
                            var success = document_combiner.MergeDocuments(document_path, cached_file_path, Connectors.Sdk.MergeActions.BofMerge);
                            if (!success)
                            {
                                throw new Exception($"Prepend pages to file '{cached_file_path}' failed");
                            }

                            UploadFileToDocument(cached_file_path, create_options.ImportAsElectronicFile, create_options.OcrPages, create_options.OcrOptions, document, DocumentActions.PrependPages);

                            document.Save();
                        }
                        finally
                        {
                            // The temp export is always deleted, in the same way as in
                            // AppendDocument.
                            new LoggedSafeFileDeleter(Logger).Delete(cached_file_path);
                        }
                    }
                    else
                    {
                        // Page images are imported at page 1 without overwriting, so the existing
                        // pages follow the new ones.
                        UploadFileToDocument(document_path, create_options.ImportAsElectronicFile, create_options.OcrPages, create_options.OcrOptions, document, DocumentActions.PrependPages);

                        document.Save();
                    }

                    document_info_out = GetEntryInfo(document);

                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());

                error_message = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Imports a local file into the document, as an electronic file or as page images placed
        /// according to document_action, and then runs OCR if asked.
        /// </summary>
        void UploadFileToDocument(
            string document_path, 
            bool import_as_electronic_file,
            bool ocr_document,
            OcrOptions ocr_options, 
            DocumentInfo document_info,
            DocumentActions document_action)
        {
            var importer = new DocumentImporter();
            importer.Document = document_info;

            // The extension is lowercased for the PDF check, so "Scan.PDF" gives ".pdf".
            var extension = Path.GetExtension(document_path).ToLower();
            // A PDF is always imported as an electronic file, whatever the option says.
            import_as_electronic_file = import_as_electronic_file || (extension == ".pdf");

            // PDF files and other electronic file formats must be added as electronic files
            if (import_as_electronic_file)
            {
                Logger.LogInformation("Uploading electronic file to Laserfiche server");

                // The MIME type is looked up from the file's extension.
                var mime_type = MimeTypes.GetMimeType(Path.GetExtension(document_path));
                 
                importer.ImportEdoc(mime_type, document_path);

                Logger.LogInformation("Upload electronic file completed");
            }
            else
            {
                // The page position and overwrite settings apply only to image imports; electronic
                // imports ignore document_action.
                switch(document_action)
                {
                    case DocumentActions.NewVersion:
                        Logger.LogInformation("Uploading document pages to Laserfiche server");

                        // NewVersion writes from the first page and overwrites the existing pages.
                        importer.PagePosition = 1;
                        importer.OverwritePages = true;
                        break;
                    case DocumentActions.AppendPages:
                        Logger.LogInformation("Appending document pages to Laserfiche document");

                        // AppendPages does not overwrite existing pages.
                        importer.PagePosition = -1;
                        importer.OverwritePages = false;
                        break;
                    case DocumentActions.PrependPages:
                        Logger.LogInformation("Prepending document pages to Laserfiche document");

                        // PrependPages inserts at page 1 without overwriting, so the existing
                        // pages move after the new ones.
                        importer.PagePosition = 1;
                        importer.OverwritePages = false;
                        break;
                }
                
                // Import document pages
                importer.ImportImages(
                    document_path);

                Logger.LogInformation("Upload document pages completed");
            }

            // Perform OCR on document pages not currently containing text
            if (ocr_document)
            {
                Logger.LogInformation("Performing OCR on document pages");

                // OCR runs after both kinds of import, and only on pages without text.
                OcrDocumentPages(document_info, ocr_options);
            }
        }

        /// <summary>
        /// Collects the pages that have no text and runs the shared OCR engine on that set only.
        /// </summary>
        void OcrDocumentPages(DocumentInfo document_info, OcrOptions ocr_options)
        {
            // Identify document pages to OCR:
            // Must not have any text
            var page_set = new PageSet();

            foreach (PageInfo page in document_info.GetPageInfos())
            {
                if (!page.HasText)
                {
                    Logger.LogDebug($"Marking page {page.PageNumber} for OCR");

                    page_set.AddPage(page.PageNumber);
                }
            }

            // Any pages to OCR?
            if (page_set.GetTotalPageCount() > 0)
            {
                // Engine availability is checked only when there are pages to OCR; a document
                // whose pages all have text never needs the engine.
                if (!OcrEngine.IsOcrEngineAvailable())
                {
                    throw new Exception("OCR engine is unavailable.");
                }

                // The engine wrapper comes from a manager and is released by the using block, even
                // after Terminate has been called.
                using (var engine_wrapper = OcrEngineManager.Acquire(Logger))
                {
                    try
                    {
                        Logger.LogInformation("Configuring OCR options");

                        // Options
                        SetOcrOptions(engine_wrapper.Instance, ocr_options);

                        // OCR document
                        engine_wrapper.Instance.Run(document_info, page_set);
                    }
                    catch (Exception e)
                    {
                        Logger.LogWarning(e, e.ToString());

                        // On failure, the engine instance is terminated before the original error
                        // is rethrown in a new exception; the original exception is logged first.
                        engine_wrapper.Terminate();

                        throw new Exception("Laserfiche OCR document pages failed. Error=" + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Describes every field of a template. Blob fields map to Data, types without a mapping
        /// map to Unknown, and only List fields get ValidValues.
        /// </summary>
        public IEnumerable<TemplateFieldInfo> GetTemplateFields(string template_name)
        {
            Logger.LogInformation("Getting template by name: " + template_name);

            // Get template by name
            var template_info = Template.GetInfo(template_name, _session);

            var fields = new List<TemplateFieldInfo>();

            foreach (FieldInfo field_info in template_info.Fields)
            {
                var field = new TemplateFieldInfo();
                field.Name = field_info.Name;               
                field.Size = field_info.Length;
                field.Required = field_info.IsRequired;
                field.Regex = field_info.Constraint;
                field.RegexError = field_info.ConstraintError;
                // A null default value becomes an empty string.
                field.DefaultValue = (field_info.DefaultValue)?.ToString() ?? "";
                field.MultiValued = field_info.IsMultiValue;
   
                // Convert type
                switch (field_info.FieldType)
                {
                    case FieldType.Blob:
                        field.Type = TemplateFieldTypes.Data;
                        break;
                    case FieldType.Date:
                        field.Type = TemplateFieldTypes.Date;
                        break;
                    case FieldType.DateTime:
                        field.Type = TemplateFieldTypes.DateTime;
                        break;
                    case FieldType.List:
                        field.Type = TemplateFieldTypes.List;
                        break;
                    case FieldType.Long:
                        field.Type = TemplateFieldTypes.Long;
                        break;
                    case FieldType.Number:
                        field.Type = TemplateFieldTypes.Number;
                        break;
                    case FieldType.Short:
                        field.Type = TemplateFieldTypes.Short;
                        break;
                    case FieldType.String:
                        field.Type = TemplateFieldTypes.String;
                        break;
                    case FieldType.Time:
                        field.Type = TemplateFieldTypes.Time;
                        break;
                    default:
                        field.Type = TemplateFieldTypes.Unknown;
                        break;
                }

                if (field_info.FieldType == FieldType.List)
                {
                    field.ValidValues = field_info.GetItemList().ToList();
                }

                fields.Add(field);
            }
             
            return fields;
        }

        /// <summary>
        /// Checks a non-empty value against the field's regex constraint. Regex.IsMatch succeeds
        /// when any part of the value matches, so the constraint "\d+" accepts "ab12" unless the
        /// pattern is anchored.
        /// </summary>
        void ValidateStringUsingRegex(FieldInfo field_info, string value)
        {
            if (!String.IsNullOrEmpty(value) &&
                !String.IsNullOrEmpty(field_info.Constraint))
            {
                if (!Regex.IsMatch(value, field_info.Constraint, RegexOptions.None))
                {
                    // The template's own constraint message is used when it has one; otherwise a
                    // generic message naming the field is thrown.
                    if (String.IsNullOrEmpty(field_info.ConstraintError))
                    {
                        throw new Exception(
                            "Field " + field_info.Name + " has a constraint that must be met before the index card can be assigned to a document. If you do not know what the contraint is, you should contact your Laserfiche administrator.");
                    }
                    else
                    {
                        throw new Exception(field_info.ConstraintError);
                    }
                }
            }
        }

        /// <summary>
        /// Converts a string to the CLR type for the field. The date and time patterns are used
        /// only in error messages; parsing uses the current culture's defaults.
        /// </summary>
        object ParseFieldValue(string field_name, TemplateFieldTypes field_type, string s)
        {
            string date_format = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
            string time_format = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern;

            switch (field_type)
            {
                // Date, DateTime and Time values all parse through DateTime.TryParse.
                case TemplateFieldTypes.Date:
                    DateTime dt;
                    if (!DateTime.TryParse(s, out dt))
                    {
                        throw new Exception("The date entered is invalid.\nThe proper date format is '" + date_format + "', and the field must contain a valid date.");
                    }
                    return dt;
                case TemplateFieldTypes.DateTime:
                    DateTime date;
                    if (!DateTime.TryParse(s, out date))
                    {
                        throw new Exception("The date/time entered is invalid.\nThe proper date/time format is '" + date_format + " " + time_format + "', and the field must contain a valid date/time.");
                    }
                    return date;
                case TemplateFieldTypes.List:
                    return s;
                case TemplateFieldTypes.Long:
                    // Long values parse as uint, so a negative value such as "-5" fails.
                    uint lng;
                    if (!uint.TryParse(s, out lng))
                    {
                        throw new Exception("The Long Integer entered is invalid.\nLong Integer values must be between 0 and 3,999,999,999.");
                    }
                    return lng;
                case TemplateFieldTypes.Number:
                    decimal num;
                    if (!decimal.TryParse(s, out num))
                    {
                        throw new Exception("The number entered is out of range or is too long.");
                    }
                    return num;
                case TemplateFieldTypes.Short:
                    // Short values parse as ushort, so "70000" fails.
                    ushort shrt;
                    if (!ushort.TryParse(s, out shrt))
                    {
                        throw new Exception("The Short Integer entered is invalid.\nShort Integer values must be between 0 and 64,999.");
                    }
                    return shrt;
                case TemplateFieldTypes.String:
                    return s;
                case TemplateFieldTypes.Time:
                    DateTime time;
                    if (!DateTime.TryParse(s, out time))
                    {
                        throw new Exception("The time entered is invalid.\nThe proper time format is '" + time_format + "', and the field must contain a valid time.");
                    }
                    return time;
                // Data and Unknown reach this branch only when a caller passes them directly;
                // ValidateFieldValues skips both.
                default: 
                    throw new ArgumentException($"Template field type '{field_type}' is not supported");
            }
        }

        /// <summary>
        /// A null options object leaves the engine settings unchanged, and so does a Performance
        /// value outside the three handled cases.
        /// </summary>
        void SetOcrOptions(OcrEngine engine, OcrOptions ocr_options)
        {
            if (ocr_options != null)
            {
                engine.Decolumnize = ocr_options.Decolumnise;
               
                switch (ocr_options.Performance)
                {
                    case OcrPerformance.Accuracy:

                        engine.OptimizationMode = OcrOptimizationMode.Accuracy;
                        break;

                    case OcrPerformance.Balanced:

                        engine.OptimizationMode = OcrOptimizationMode.Balanced;
                        break;

                    case OcrPerformance.Speed:

                        engine.OptimizationMode = OcrOptimizationMode.Speed;
                        break;
                }
            }
        }

        #region IDisposable Support
        
        /// <summary>
        /// A disposing call disconnects the session. A second call does nothing, because
        /// _isDisposed is already set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    Disconnect();
                }

                _isDisposed = true;
            }
        }

        /// <summary>
        /// The public Dispose always passes disposing true, so disposing the client closes its
        /// session.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
