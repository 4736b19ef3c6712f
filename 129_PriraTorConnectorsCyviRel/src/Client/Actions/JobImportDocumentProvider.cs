/*
 * Lets a user find a vault document through a search dialog, downloads the chosen file into the
 * target folder and reports references that identify it. ImportDocument gets a ClientWrapper from
 * the shared Connector and shows Search_Form with SearchVaultObjects as its search callback. The
 * dialog hands back an ObjectFileItem that wraps one file of one object version. The file content
 * is streamed to disk, the document is optionally checked out, and object, version, file and name
 * references are added for the caller. A dialog closed without OK yields Cancel; an exception in
 * the flow is logged, shown to the user and turned into Fail.
 */
using PriraTor.Connectors.CyviRel.Lib;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using CyviRel.WebApi.Models;
using System.Windows.Forms;
using IFileSystemService = PriraTor.Connectors.Sdk.Client.IFileSystemService;

namespace PriraTor.Connectors.CyviRel.Client.Actions;

internal class JobImportDocumentProvider : PriraTor.Connectors.Sdk.Client.Actions.IJobImportDocument
{
    /// <summary>
    /// Shared connector; its CreateClient may hand back a client built on a cached session.
    /// </summary>
    private readonly Connector _connector;

    public JobImportDocumentProvider(Connector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// Setting id defined in SettingDefinitions and read back in ImportDocument to decide whether
    /// to check out.
    /// </summary>
    private const string CHECKOUT_DOCUMENT = "CheckOutDocument";
    /// <summary>
    /// Object type id passed to both DownloadFileContent and CheckOut for the selected item.
    /// </summary>
    private const int DOCUMENT_OBJECT_TYPE_ID = 0;

    public bool SettingDefinitions(IContext context, ISettings import_document_settings)
    {
        import_document_settings.AddCheckBoxSetting(id: CHECKOUT_DOCUMENT, display_name: "Check-Out Document", tooltip: "Also check-out the selected document when importing", checked_value: "true", unchecked_value: "false", checked_by_default: true);
        return true;
    }

    public ActionResult ImportDocument(IContext context, PriraTor.Connectors.Sdk.Client.ISettings connection_settings, ISettings import_document_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path, IDocumentReferenceCollection document_references)
    {
        // Every return path, including Cancel and Fail, must assign the out parameter; it holds a
        // real path only once a file has been selected.
        returned_document_path = null!;

        try
        {
            // CreateClient already shows its failure message to the user, so only Fail is returned
            // here.
            if (!_connector.CreateClient(context, connection_settings, out var client_wrapper))
            {
                return ActionResult.Fail;
            }

            // Disposes the client when the method ends, whichever path returns.
            using var clientWrapper = client_wrapper;
            using (var form = new Search_Form())
            {
                // The second value of each binding matches an ObjectFileItem property name: Title,
                // Class and DateModified.
                var columnBindings = new List<Search_Form.ColumnBinding>();
                columnBindings.Add(new Search_Form.ColumnBinding("Name", "Title"));
                columnBindings.Add(new Search_Form.ColumnBinding("Class", "Class"));
                columnBindings.Add(new Search_Form.ColumnBinding("Date Modified", "DateModified"));

                // The callback captures context and client_wrapper, so searches run on the same
                // client that later downloads and checks out the selection.
                Search_Form.SearchDelegate search = (search_text) => SearchVaultObjects(context, client_wrapper, search_text);
                
                if (form.ShowDialog(context, null, "Find Document to Import", columnBindings, search, context.OwnerWindowHandle, false, out ObjectFileItem selectedVersion) == System.Windows.Forms.DialogResult.OK)
                {
                    context.Logger.LogInformation("User selected file: ObjectId={ObjectId} FileId={FileId} Version={Version} FileName={FileName}", selectedVersion.ObjectId, selectedVersion.FileId, selectedVersion.Version, selectedVersion.FileName);
                    // CombineInFolder throws if the file name would resolve outside the target
                    // folder; the outer catch turns that into Fail.
                    returned_document_path = CombineInFolder(target_folder, selectedVersion.FileName);

                    // Create truncates an existing file, so no trailing bytes remain beyond the
                    // copied content.
                    using (var fileStream = new FileStream(returned_document_path, FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None, bufferSize: 4096, System.IO.FileOptions.None))
                    {
                        try
                        {
                            context.Logger.LogInformation("Downloading file {FileId} v{Version} to '{Filename}'", selectedVersion.FileId, selectedVersion.Version, returned_document_path);
                            // The selection's Version is passed as text, e.g. 3 becomes "3"; the
                            // response stream is disposed right after copying.
                            using var s = client_wrapper.DownloadFileContent(DOCUMENT_OBJECT_TYPE_ID, selectedVersion.ObjectId, selectedVersion.Version.ToString(), selectedVersion.FileId);
                            s.CopyTo(fileStream);
                        }
                        catch
                        {
                            // On a failed download the file stream is passed to StreamHelper's
                            // SetStreamToBeDeletedOnClose before the exception is rethrown to the
                            // outer catch.
                            new StreamHelper(context.Logger).SetStreamToBeDeletedOnClose(fileStream);
                            throw;
                        }
                    }

                    string version;
                    // Check-out runs only after the file is written, so a check-out failure
                    // returns Fail with the downloaded file already on disk.
                    if (import_document_settings[CHECKOUT_DOCUMENT].Checked)
                    {
                        try
                        {
                            var checkedOut = client_wrapper.CheckOut(DOCUMENT_OBJECT_TYPE_ID, selectedVersion.ObjectId, selectedVersion.Version.ToString());
                            // The version from the check-out result replaces the selected one, so
                            // the Version reference reflects what the server returned.
                            version = checkedOut.ObjVer.Version.ToString();
                            context.Logger.LogInformation("Version = {Version}", version);
                        }
                        catch (Exception ex)
                        {
                            context.Logger.LogWarning(ex, ex.ToString());
                            context.LogUserErrorMessage("Check-out document error - " + ex.Message);
                            return ActionResult.Fail;
                        }
                    }
                    else
                    {
                        version = selectedVersion.Version.ToString();
                    }

                    // ObjectId is added as Hidden; the other three references are added without a
                    // type. Each call repeats the same string for its three value arguments.
                    document_references.Add("ObjectId", "Document ID", selectedVersion.ObjectId.ToString(), selectedVersion.ObjectId.ToString(), selectedVersion.ObjectId.ToString(), DocumentReferenceTypes.Hidden);
                    document_references.Add("Version", "Version", version, version, version);
                    document_references.Add("FileId", "File ID", selectedVersion.FileId.ToString(), selectedVersion.FileId.ToString(), selectedVersion.FileId.ToString());
                    document_references.Add("FileName", "File Name", selectedVersion.FileName, selectedVersion.FileName, selectedVersion.FileName);

                    return ActionResult.Success;
                }
            }

            // Reached when the dialog closes with anything other than OK.
            return ActionResult.Cancel;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("Import Document failed - " + ex.Message);
            return ActionResult.Fail;
        }
    }

    private static string CombineInFolder(string folder, string file_name)
    {
        // A null or empty folder is taken as the current directory, so the containment check
        // always has an absolute base.
        var basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        var fullPath = Path.GetFullPath(Path.Combine(basePath, file_name));
        // The trailing separator keeps a sibling folder from passing: with base C:\out,
        // C:\outside\a.txt does not start with C:\out\.
        var prefix = Path.EndsInDirectorySeparator(basePath) ? basePath : basePath + Path.DirectorySeparatorChar;
        // Example: folder C:\out and name ..\x.txt resolve to C:\x.txt, which lacks the prefix and
        // throws; the comparison ignores case.
        if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
        {
            throw new InvalidOperationException("File name is not valid: " + file_name);
        }

        return Path.Combine(folder, file_name);
    }

    /// <summary>
    /// Row object for the search grid: wraps one file of one object version plus the class list, so
    /// each column value is read from a property.
    /// </summary>
    public class ObjectFileItem
    {
        private readonly global::CyviRel.WebApi.Models.ObjectVersion _objectVersion;
        private readonly global::CyviRel.WebApi.Models.ObjectFile _objectFile;
        private readonly IEnumerable<global::CyviRel.WebApi.Models.ObjectClass> _classes;

        public ObjectFileItem(global::CyviRel.WebApi.Models.ObjectVersion object_version, global::CyviRel.WebApi.Models.ObjectFile object_file, IEnumerable<global::CyviRel.WebApi.Models.ObjectClass> classes)
        {
            _objectVersion = object_version;
            _objectFile = object_file;
            _classes = classes;
        }

        public int ObjectId => _objectVersion.ObjVer.ID;
        public int FileId => _objectFile.ID;
        public int Version => _objectFile.Version;
        /// <summary>
        /// Looks up the class name by the version's Class id in the list fetched once per search.
        /// </summary>
        public string Class => _classes.FirstOrDefault(c => c.ID == _objectVersion.Class)!.Name;
        public string Title => _objectFile.Name;
        /// <summary>
        /// Joins name and extension, e.g. Report and pdf give Report.pdf; this is also the name the
        /// file is written under.
        /// </summary>
        public string FileName => $"{_objectFile.Name}.{_objectFile.Extension}";
        /// <summary>
        /// Null when the file has no change time; otherwise the UTC value is converted to local
        /// time and formatted with the current culture.
        /// </summary>
        public string? DateModified => _objectFile.ChangeTimeUtcDate?.ToLocalTime().ToString();
    }

    /// <summary>
    /// Returns null for blank or whitespace text and when a server call throws, so errors here are
    /// only logged. Otherwise each returned object version yields one row per file: two versions
    /// with three and one files give four rows.
    /// </summary>
    private static List<object>? SearchVaultObjects(IContext context, ClientWrapper client, string search_text)
    {
        if (string.IsNullOrWhiteSpace(search_text))
        {
            return null;
        }

        try
        {
            // Classes are fetched once per search and shared by every row built below.
            var classes = client.GetObjectClasses();

            context.Logger.LogInformation($"Searching vault objects for: {search_text}");
            var condition = new QuickSearchCondition(SearchOperator.Contains, search_text);
            return client.GetObjects(0, condition)
                .SelectMany(version => version.Files.Cast<ObjectFile>()
                    .Select(file => new ObjectFileItem(version, file, classes)))
                .Cast<object>()
                .ToList();
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return null;
        }
    }
}
