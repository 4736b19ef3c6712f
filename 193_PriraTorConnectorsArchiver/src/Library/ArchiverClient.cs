/*
 * Manages a local archive: a directory holding an XML index file and one or more document folders.
 * The constructor fixes the path and calls InitArchive, which either opens an existing index or
 * creates an empty directory and defers building the archive. Building happens in the first
 * AddDocument call, using that call's settings and field names. Each AddDocument validates its
 * input, reloads the index if something else rewrote it, picks a document folder, copies the
 * files, appends a record and saves the index. The running byte total in _archiveSizeInBytes is
 * written to the index on every save and read back on open. _indexModTime holds the index's write
 * time as this client last read or wrote it.
 */
using PriraTor.Connectors.Archiver.Library.Models;
using PriraTor.Connectors.Archiver.Library.Utility;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.Archiver.Library
{
    /// <summary>
    /// Client to manage a local archive
    /// </summary>
    public class ArchiverClient : IArchiverClient
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Version stamped into newly built settings and into indexes upgraded from format 1.0 by
        /// MigrateArchive.
        /// </summary>
        private const string ARCHIVE_VERSION = "1.5.0";
        

        /// <summary>
        /// In-memory copy of the index file: settings, field structure and records. It is replaced
        /// wholesale whenever OpenArchive runs.
        /// </summary>
        private Models.Store _store;

        private string _archivePath;
        /// <summary>
        /// Gets or sets the archive location.
        /// </summary>
        public string ArchivePath {
            get { return _archivePath; }
            // The path is write-once: the first assignment, made by the constructor, succeeds and
            // any later one throws.
            private set
            {
                if(_archivePath == null)
                {
                    _archivePath = value;
                }
                else
                {
                    throw new ArgumentException("Can't set the archive path once it's already been set.");
                }
            }
        }

        /// <summary>
        /// Selects the document folder: 0 means the unnumbered folder, and n &gt; 0 means the
        /// numbered folder n. SetDocumentFolderPath sets it.
        /// </summary>
        private int _documentFolderIndex;
        /// <summary>
        /// Running total of archive bytes: copied search files, the serialized index, and each
        /// document, index file and record. ValidateMaxArchiveSize checks it against the size
        /// limit.
        /// </summary>
        private long _archiveSizeInBytes;

        /// <summary>
        /// True when InitArchive succeeded. A fresh directory with no index yet also counts as
        /// initialised.
        /// </summary>
        private bool _archiveInitialised;
        /// <summary>
        /// True while the directory exists but no index has been written. The next AddDocument then
        /// builds the archive instead of validating fields.
        /// </summary>
        private bool _archiveNeedsCreating;
        /// <summary>
        /// Check if the archive was initialised and ready for use
        /// </summary>
        public bool Initialised
        {
            get { return _archiveInitialised; }
        }

        private List<string> _fieldNames;

        /// <summary>
        /// UTC write time of the index as last read or written here. ReloadArchiveIfIndexChanged
        /// uses it to detect writes by others.
        /// </summary>
        private DateTime _indexModTime;

        private DateTime _lastUpload;
        private uint _lastUploadIndex;


        public string IndexPath { get { return Path.Combine(ArchivePath, ArchiverConstants.INDEX_FILENAME); } }

        /// <summary>
        /// With _documentFolderIndex 0 this is the plain folder name; otherwise the index is
        /// formatted into the numbered folder name.
        /// </summary>
        public string DocumentFolderName { get { return _documentFolderIndex == 0 ? ArchiverConstants.DOCUMENT_FOLDER : string.Format(ArchiverConstants.DOCUMENT_FOLDER_FORMAT, _documentFolderIndex); } }

        public string DocumentFolderPath { get { return Path.Combine(ArchivePath, DocumentFolderName); } }

        /// <summary>
        /// Gets the field names of the archive. Throws ArchiveNotInitialisedException when not initialised.
        /// </summary>
        public List<string> Fieldnames { get { if (_archiveNeedsCreating) throw new ArchiveNotInitialisedException(); return _fieldNames; } }

        /// <summary>
        /// Record number returned by the most recent successful AddDocument. It stays 0 until then.
        /// </summary>
        public uint LastUploadIndex { get { return _lastUploadIndex; } }

        /// <summary>
        /// Creates a new client and opens the archive (or creates one if missing)
        /// </summary>
        /// <param name="archive_path"></param>
        /// <param name="logger"></param>
        public ArchiverClient(string archive_path, ILogger logger)
        {
            // The logger is assigned first because InitArchive logs. ArchivePath must be set
            // before InitArchive, since every path it builds derives from it.
            _logger = logger;
            ArchivePath = archive_path;

            // Failures are not thrown. They only leave Initialised false, and the error text is
            // discarded.
            var init = InitArchive();
            _archiveInitialised = init.Success;
        }

        /// <summary>
        /// Serializes an object into XML and writes it to the specified file path
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="file_path"></param>
        public static void SerializeObject<T>(T obj, string file_path)
        {
            // CloseOutput makes disposing the writer also close the file stream, which the outer
            // using then disposes again harmlessly.
            var settings = new XmlWriterSettings
            {
                CloseOutput = true,
                Encoding = Encoding.UTF8,
                Indent = true,
            };
            // FileMode.Create truncates an existing file, so the index is always rewritten in full
            // rather than patched.
            using (var fs = new FileStream(file_path, FileMode.Create, FileAccess.ReadWrite))
            {
                using (var writer = XmlWriter.Create(fs, settings))
                {
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace stops the serializer from
                    // adding its default xsi and xsd namespace declarations.
                    ns.Add("", "");
                    var serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(writer, obj, ns);
                }
            }
        }

        /// <summary>
        /// Gets the size of the XML file in bytes as it would be written by the serializer
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="include_xml_declaration"></param>
        /// <returns></returns>
        private long XmlBytes<T>(T obj, bool include_xml_declaration = true)
        {
            // Measures serialized size by writing to memory with the same settings SerializeObject
            // uses, so the figure matches what would land on disk.
            long length = 0;
            var settings = new XmlWriterSettings
            {
                CloseOutput = true,
                Encoding = Encoding.UTF8,
                Indent = true,
                OmitXmlDeclaration = !include_xml_declaration
            };
            using (var ms = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(ms, settings))
                {
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    ns.Add("", "");
                    var serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(writer, obj, ns);
                    // Flush before reading the length: the writer buffers output, and an unflushed
                    // stream would report too few bytes.
                    writer.Flush();
                    length = ms.Length;
                }
            }
            return length;
        }

        /// <summary>
        /// Deserialises a XML stream into an object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static T DeserialiseObject<T>(Stream stream)
        {
            // Disposing the StreamReader also disposes the stream passed in, so callers must not
            // use it afterwards.
            using (var sr = new StreamReader(stream))
            {
                return DeserialiseObject<T>(sr);
            }
        }

        /// <summary>
        /// Deserialises a XML StreamReader into an object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="stream_reader"></param>
        /// <returns></returns>
        public static T DeserialiseObject<T>(StreamReader stream_reader)
        {
            // Reading goes through CustomXmlTextReader rather than a plain XmlReader, so any
            // special handling it applies covers every index load.
            using (var reader = new CustomXmlTextReader(stream_reader))
            {
                var serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Get the directory path of the current assembly
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentConnectorDirectory()
        {
            // CodeBase is a file URI. Its path part is percent-escaped, so spaces appear as %20
            // until UnescapeDataString restores them.
            var path = Assembly.GetExecutingAssembly().CodeBase;
            var uri = new UriBuilder(path);
            var decoded = Uri.UnescapeDataString(uri.Path);
            return Path.GetDirectoryName(decoded);
        }

        /// <summary>
        /// Copies a directory tree depth-first and returns the summed length of the copied files;
        /// directories themselves add nothing. FileInfo.CopyTo without overwrite throws if a target
        /// file already exists, which aborts the copy midway.
        /// </summary>
        public static long CopyRecursively(DirectoryInfo source, DirectoryInfo target)
        {
            long size = 0;
            // Copy subdirectories and their contents to new location.
            foreach (DirectoryInfo sub_dir_info in source.GetDirectories())
            {
                // CreateSubdirectory returns the existing folder if it is already there, so
                // merging into an existing target tree works for folders.
                size += CopyRecursively(sub_dir_info, target.CreateSubdirectory(sub_dir_info.Name));
            }

            // Copy all files
            foreach (FileInfo file_info in source.GetFiles())
            {
                file_info.CopyTo(Path.Combine(target.FullName, file_info.Name));
                size += file_info.Length;
            }

            return size;
        }

        /// <summary>
        /// Upload a document and an optional index file into the archive
        /// </summary>
        /// <param name="document_path"></param>
        /// <param name="index_file_path"></param>
        /// <param name="fields"></param>
        /// <param name="settings">The archive settings</param>
        /// <returns></returns>
        public ClientResult<uint> AddDocument(string document_path, string index_file_path, Dictionary<string, string> fields, ArchiveSettings settings)
        {
            // Collects destination paths as each copy succeeds, so Rollback deletes only files
            // this call actually wrote.
            List<string> copied_files = new List<string>();
            // If archive doesn't exist, create it before adding a document
            if (_archiveNeedsCreating)
            {
                // On first upload the supplied fields define the archive's structure, so they are
                // not validated against anything.
                var create_result = CreateArchive(settings, fields);
                if (!create_result.Success)
                {
                    return ClientResult<uint>.Error(create_result);
                }
            }
            else
            {
                // Only Success matters here. The Value, which says whether any field is non-blank,
                // is ignored, so an all-blank upload is still accepted.
                var fields_result = ValidateFields(fields);
                if (!fields_result.Success)
                {
                    return ClientResult<uint>.Error(fields_result);
                }
            }

            // Runs after any creation, when the stored settings were just built from this same
            // object, so the fixed-setting checks pass on first upload.
            var settings_result = ValidateSettings(settings);
            if (!settings_result.Success)
            {
                return ClientResult<uint>.Error(settings_result);
            }

            var document_file_info = new FileInfo(document_path);
            FileInfo index_file_info = null;

            if(!string.IsNullOrEmpty(index_file_path))
            {
                index_file_info = new FileInfo(index_file_path);
            }

            if (!document_file_info.Exists)
            {
                return ClientResult<uint>.Error("Archiver cannot find document file: " + document_path);
            }

            // An index file is required only when the archive stores indexes; otherwise
            // index_file_path may be null or empty.
            if (_store?.Settings?.StoreIndexes == true && (index_file_info == null || !index_file_info.Exists))
            {
                return ClientResult<uint>.Error("Archiver cannot find KFI index file: " + index_file_path);
            }

            long document_size = document_file_info.Length;
            long index_size = _store?.Settings?.StoreIndexes == true ? index_file_info.Length : 0;

            // The reload happens before the size check, so the size limit is tested against the
            // byte total saved by any other writer.
            var reload_result = ReloadArchiveIfIndexChanged();
            if (!reload_result.Success)
            {
                return ClientResult<uint>.Error(reload_result);
            }

            var size_result = ValidateMaxArchiveSize(document_size, index_size);
            if (!size_result.Success)
            {
                return ClientResult<uint>.Error(size_result);
            }

            // Chosen per upload, so a full numbered folder is replaced by the next number before
            // copying.
            var folder_result = SetDocumentFolderPath();
            if(!folder_result.Success)
            {
                return ClientResult<uint>.Error(folder_result);
            }

            string save_path = DocumentFolderPath;
            if (!Directory.Exists(save_path))
            {
                Directory.CreateDirectory(save_path);
            }

            // Example: records numbered 3 and 7 give record 8, and without original names scan.pdf
            // is stored as 8.pdf.
            uint record_index = GetNextRecordID();

            string document_filename = (_store?.Settings?.UseOriginalFilenames == true) ? document_file_info.Name : $"{record_index}{document_file_info.Extension}";
            string index_filename = "";
            if (_store?.Settings?.StoreIndexes == true)
            {
                index_filename = (_store?.Settings?.UseOriginalFilenames == true) ? index_file_info.Name :  $"{record_index}{index_file_info.Extension}";
            }

            _logger.LogDebug($"Using document filename '{document_filename}', index filename '{index_filename}'");

            string document_destination = Path.Combine(save_path, document_filename);
            // Existing files are never overwritten. With original filenames, two uploads of the
            // same name into one folder fail here.
            if (File.Exists(document_destination))
            {
                return ClientResult<uint>.Error("The document file '" + document_filename + "' already exists in the archive document directory");
            }

            if (_store?.Settings?.StoreIndexes == true && File.Exists(Path.Combine(save_path, index_filename)))
            {
                return ClientResult<uint>.Error("The index file '" + index_filename + "' already exists in the archive document directory");
            }

            // Copy files to the archive document directory ...
            try
            {
                string destination_path = Path.Combine(save_path, document_filename);
                File.Copy(document_path, destination_path);
                copied_files.Add(destination_path);
                // Each file's size is added only after its copy succeeds. A failed copy does not
                // subtract it again; a failed index save below does.
                _archiveSizeInBytes += document_file_info.Length;

                if (_store?.Settings?.StoreIndexes == true)
                {
                    destination_path = Path.Combine(save_path, index_filename);
                    File.Copy(index_file_path, destination_path);
                    copied_files.Add(destination_path);
                    _archiveSizeInBytes += index_file_info.Length;
                }
            }
            catch (Exception ex)
            {
                // Deletes only the files copied so far. The bytes already added to
                // _archiveSizeInBytes for them stay counted, as the comment above notes.
                Rollback(copied_files);
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<uint>.Error("Failed to copy a file into the archive document directory");
            }

            // Save archive index:

            ArchiveRecord record = new ArchiveRecord();

            // Record paths are relative to the archive root and always joined with '/', regardless
            // of the platform separator.
            var document_relative_path = DocumentFolderName + '/' + document_filename;
            // This path is only stored when indexes are kept; otherwise the value built here is
            // unused.
            var index_relative_path = DocumentFolderName + '/' + index_filename;

            record.Index = record_index;
            record.Path = document_relative_path;
            if (_store?.Settings?.StoreIndexes == true)
            {
                record.IndexPath = index_relative_path;
            }

            var xml_doc = new XmlDocument();

            // Each field becomes a child element named by its cleaned name and holding the raw
            // value. For example, "Invoice No" = "17" becomes an Invoice_No element with text 17.
            if (fields?.Keys?.Any() ?? false)
            {
                foreach (var item in fields.Keys)
                {
                    XmlElement xml_element = xml_doc.CreateElement(CleanFieldname(item));
                    xml_element.InnerText = fields[item];
                    record.Any.Add(xml_element);
                }
            }

            if(_store.Records == null)
            {
                _store.Records = new List<ArchiveRecord>();
            }
            _store.Records.Add(record);

            // The record is measured without an XML declaration because it sits inside the index,
            // not at the top of a file.
            long record_bytes = XmlBytes(record, false);
            _archiveSizeInBytes += record_bytes;

            // Update archive
            var save_result = SaveArchive();
            if(!save_result.Success)
            {
                Rollback(copied_files);
                _store.Records.Remove(record);
                _archiveSizeInBytes -= record_bytes + document_size + index_size;
                return ClientResult<uint>.Error(save_result);
            }

            _logger.LogInformation($"Uploaded record {record_index} to archive {ArchivePath}");

            _lastUploadIndex = record_index;

            // Set here but not read anywhere in this class.
            _lastUpload = DateTime.Now;

            return ClientResult<uint>.Ok(record_index);
        }

        /// <summary>
        /// Deletes in copy order. File.Delete does nothing for a missing file, but any other
        /// failure throws out of this method and leaves later files in place.
        /// </summary>
        private void Rollback(List<string> copied_files)
        {
            foreach(var file in copied_files)
            {
                string name = Path.GetFileName(file);
                _logger.LogInformation("Rolling back " + name);
                File.Delete(file);
            }
        }

        /// <summary>
        /// UseOriginalFilenames and StoreIndexes are fixed once the archive exists, because stored
        /// names and index files depend on them. The two limits may change. New limits are written
        /// only to the in-memory settings and reach disk at the next successful save.
        /// </summary>
        private ClientResult ValidateSettings(ArchiveSettings settings)
        {

            if(_store?.Settings?.UseOriginalFilenames != settings.UseOriginalFilenames)
            {
                return ClientResult.Error($"The archive setting 'Use original filenames' cannot be changed after archive creation, please set it back to {settings.UseOriginalFilenames}");
            }

            if (_store?.Settings?.StoreIndexes != settings.StoreIndexes)
            {
                return ClientResult.Error($"The archive setting 'Store indexes' cannot be changed after archive creation, please set it back to {settings.StoreIndexes}");
            }

            if(_store?.Settings?.MaxArchiveSize != settings.MaxArchiveSize)
            {
                // A limit of 0 means unlimited, both here and in the checks that use it.
                string oldSize = _store?.Settings?.MaxArchiveSize == 0 ? "unlimited" : $"{_store?.Settings?.MaxArchiveSize}";
                string newSize = settings.MaxArchiveSize == 0 ? "unlimited" : $"{settings.MaxArchiveSize}";
                _logger.LogInformation($"Changing max archive size setting from {oldSize} to {newSize}");
                _store.Settings.MaxArchiveSize = settings.MaxArchiveSize;
            }

            if (_store?.Settings?.MaxFileCount != settings.MaxFileCount)
            {
                string oldSize = _store?.Settings?.MaxFileCount == 0 ? "unlimited" : $"{_store?.Settings?.MaxFileCount}";
                string newSize = settings.MaxFileCount == 0 ? "unlimited" : $"{settings.MaxFileCount}";
                _logger.LogInformation($"Changing max file count setting from {oldSize} to {newSize}");
                _store.Settings.MaxFileCount = settings.MaxFileCount;
            }

            return ClientResult.Ok();
        }

        private ClientResult ValidateMaxArchiveSize(long document_size, long index_size)
        {
            // Validate maximum archive size:
            if (_store.Settings.MaxArchiveSize > 0 && (ulong)_store.Settings.MaxArchiveSize * 1024 * 1024 <= (ulong)_archiveSizeInBytes + (ulong)document_size + (ulong)index_size)
            {
                return ClientResult.Error($"Maximum archive size of {_store.Settings.MaxArchiveSize}MB has been reached. Please start a new archive to upload this document.");
            }
            return ClientResult.Ok();
        }


        /// <summary>
        /// Reloads the archive if the index file was modified since it was last read
        /// </summary>
        private ClientResult ReloadArchiveIfIndexChanged()
        {
            var file_info = new FileInfo(IndexPath);
            // Any difference, earlier or later, triggers a full reopen, which replaces _store and
            // the byte total from disk. SaveArchive refreshes this time after each own write, so
            // only foreign writes land here.
            if (_indexModTime != file_info.LastWriteTimeUtc)
            {
                _logger.LogWarning("Archive index has been modified, reloading the archive...");
                var open_result = OpenArchive();
                return open_result;
            }
            return ClientResult.Ok();
        }

        /// <summary>
        /// Checks if a path is an archive
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public ClientResult<bool> IsExistingArchive(string path)
        {
            try
            {
                var exists = false;
                if (Directory.Exists(path))
                {
                    // A path counts as an archive only if it contains the index file plus either
                    // the unnumbered document folder or numbered folder 1. A directory lacking
                    // either is treated as new.
                    exists = (
                        Directory.Exists(Path.Combine(path, ArchiverConstants.DOCUMENT_FOLDER)) ||
                        Directory.Exists(Path.Combine(path, string.Format(ArchiverConstants.DOCUMENT_FOLDER_FORMAT, 1))))
                        &&
                        File.Exists(Path.Combine(path, ArchiverConstants.INDEX_FILENAME));
                }

                return ClientResult<bool>.Ok(exists);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<bool>.Error("Error accessing archive path: " + path);
            }
        }

        /// <summary>
        /// Creates a new archive or opens an existing one
        /// </summary>
        private ClientResult InitArchive()
        {
            // A failed check counts the same as no archive, so creation is then attempted.
            var archive_check = IsExistingArchive(ArchivePath);
            if (archive_check.Success && archive_check.Value)
            {
                _logger.LogInformation("Archive already exists at '" + ArchivePath + "'");
                _archiveNeedsCreating = false;
                return OpenArchive();
            }

            try
            {
                // CreateDirectory does nothing for an existing directory. An existing folder that
                // lacks an index is therefore reused and built on first upload.
                Directory.CreateDirectory(ArchivePath);
                _archiveNeedsCreating = true;
                return ClientResult.Ok();
            }
            catch (UnauthorizedAccessException ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error("Not allowed to create archive directory at '" + ArchivePath + "'.\r\nPlease see the log for details.");
            }
            catch (PathTooLongException ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error("Could not create archive directory, path is too long: '" + ArchivePath + "'.\r\nPlease see the log for details.");
            }
            catch (DirectoryNotFoundException ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error("Could not create archive directory because the parent directory was inaccessible: '" + ArchivePath + "'.\r\nPlease see the log for details.");
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error("Could not create archive directory at '" + ArchivePath + "'.\r\nPlease see the log for details.");
            }
        }

        /// <summary>
        /// Opens an existing archive
        /// </summary>
        private ClientResult OpenArchive()
        {
            _logger.LogInformation("Opening existing archive");
            try
            {
                // Deserialisation replaces the whole in-memory store. Unsaved in-memory changes,
                // such as limits updated by ValidateSettings, are lost on reload.
                using (var stream = new FileStream(IndexPath, FileMode.Open, FileAccess.Read))
                {
                    _store = DeserialiseObject<Store>(stream);
                }
                // The saved total becomes the running total. A missing settings block or size
                // gives 0.
                _archiveSizeInBytes = (long)(_store?.Settings?.SizeInBytes ?? 0);

                // The write time is taken before migration, which only changes memory. The
                // upgraded version is persisted at the next save without triggering a reload here.
                _indexModTime = new FileInfo(IndexPath).LastWriteTimeUtc;

                var upgrade_result = MigrateArchive();
                if (!upgrade_result.Success)
                {
                    return upgrade_result;
                }

                // Field names come from the stored structure in stored order. If the structure or
                // its field list is missing, the result is null, and ValidateFields then rejects
                // every upload.
                _fieldNames = _store.Structure?.Fields?.Select(x => x.Name)?.ToList();

                _logger.LogDebug("Archive opened");
                return ClientResult.Ok();
            }
            catch (FileNotFoundException ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error("Archive index file not found (is another process working with the file?) " + IndexPath);
            }
            catch (NullReferenceException ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error("Error reading archive settings. Please see the log file for more details.");
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error("Failed loading archive structure " + ArchivePath);
            }
        }

        private ClientResult MigrateArchive()
        {
            try
            {
                // Without a settings block there is nothing to stamp, so migration is skipped.
                if (_store?.Settings == null)
                    return ClientResult.Ok();

                // A missing Version is read as format 1.0. Only that format is upgraded; other
                // versions pass through untouched.
                string old_version = "1.0";
                if (_store.Settings.Version != null)
                {
                    old_version = _store.Settings.Version;
                }


                if (old_version == "1.0")
                {
                    _logger.LogInformation("Upgrading archive format from version " + old_version);
                    _store.Settings.Version = ARCHIVE_VERSION;
                    _store.Settings.SizeInBytes = 0;

                    string usage_file = Path.Combine(ArchivePath, ArchiverConstants.USAGE_FILENAME);
                    // TryParse writes straight into the running total. If the usage file exists,
                    // its parsed number replaces the total, or 0 if parsing fails. Without the
                    // file, the total keeps the value read from SizeInBytes. The file is deleted
                    // only when parsing succeeds.
                    if (File.Exists(usage_file) && long.TryParse(File.ReadAllText(usage_file).Trim(), out _archiveSizeInBytes))
                    {
                        File.Delete(usage_file);
                        _logger.LogInformation("Upgraded archive format to version " + ARCHIVE_VERSION);
                    }
                }
                return ClientResult.Ok();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error("Failed when migrating archive to newer index format. See log file for details.");
            }
        }

        /// <summary>
        /// Fills in settings only when the store has none; existing settings are never overwritten.
        /// With a null argument, the limits become 0 (unlimited) and both flags become false.
        /// </summary>
        public ClientResult EnsureSettings(ArchiveSettings archive_settings = null)
        {
            try
            {
                if (_store != null)
                {
                    if (_store.Settings == null)
                    {
                        _store.Settings = new ArchiveSettings
                        {
                            ActualPath = ArchivePath,
                            CustomSearchPath = archive_settings?.CustomSearchPath,
                            DiscPath = ArchivePath,
                            MaxArchiveSize = archive_settings?.MaxArchiveSize ?? 0,
                            MaxFileCount = archive_settings?.MaxFileCount ?? 0,
                            SizeInBytes = 0,
                            StoreIndexes = archive_settings?.StoreIndexes ?? false,
                            UseOriginalFilenames = archive_settings?.UseOriginalFilenames ?? false,
                            Version = ARCHIVE_VERSION
                        };
                    }
                }
                return ClientResult.Ok();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error(ex.Message);
            }

        }

        private ClientResult CreateArchive(ArchiveSettings settings, Dictionary<string, string> fields)
        {
            try
            {
                // The total restarts at zero and is rebuilt from the copied search files plus the
                // serialized index, before any document is counted.
                _archiveSizeInBytes = 0;
                // Its result is ignored here. AddDocument chooses the folder again before copying.
                SetDocumentFolderPath();

                // By default the search files come from a folder beside the running assembly. A
                // custom path replaces it, but must already exist or creation stops.
                string copies_from_path = Path.Combine(GetCurrentConnectorDirectory(), ArchiverConstants.HTML_SOURCE_FOLDER);
                if (!string.IsNullOrEmpty(settings.CustomSearchPath))
                {
                    if (Directory.Exists(settings.CustomSearchPath))
                    {
                        copies_from_path = settings.CustomSearchPath;
                        _logger.LogInformation("Using custom search files path: '" + settings.CustomSearchPath + "'");
                        
                    }
                    else
                    {
                        return ClientResult.Error("Custom search files path does not exist: '" + settings.CustomSearchPath + "'");
                    }
                    
                }

                DirectoryInfo copy_files_dir = new DirectoryInfo(copies_from_path);
                // The search files are copied into the archive root itself, so their names sit
                // alongside the index and document folders.
                _archiveSizeInBytes += CopyRecursively(copy_files_dir, new DirectoryInfo(ArchivePath));

                _store = _store ?? new Store();
                // Clearing the settings forces EnsureSettings to build fresh ones from this call's
                // settings instead of keeping stale ones.
                _store.Settings = null;
                EnsureSettings(settings);

                // Field positions follow dictionary enumeration order. Example: keys "Invoice No"
                // and "Date" give Invoice_No at index 0 and Date at index 1.
                _fieldNames = fields?.Keys?.Select(n => CleanFieldname(n))?.ToList() ?? new List<string>();
                foreach (var item in _fieldNames?.Select((f, i) => new { Fieldname = f, Index = i }))
                {
                    _store.Structure.Fields.Add(new ArchiveField()
                    {
                        Index = (uint)item.Index,
                        Name = item.Fieldname,
                    });
                }

                // The store is measured with its XML declaration because it is the whole index
                // file.
                _archiveSizeInBytes += XmlBytes(_store);

                var save_result = SaveArchive();
                if (!save_result.Success)
                {
                    return ClientResult.Error(save_result);
                }

                // Cleared only after the index is saved, so a failed creation is attempted again
                // on the next upload.
                _archiveNeedsCreating = false;

                return ClientResult.Ok();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error("Failed to create new archive. See log file for details.");
            }
        }

        /// <summary>
        /// Spaces become underscores, then characters that are not valid in XML names are escaped
        /// as _xHHHH_. Example: "Invoice No" becomes "Invoice_No", and "1st" becomes "_x0031_st"
        /// because a name cannot start with a digit.
        /// </summary>
        private string CleanFieldname(string field_name)
        {
            field_name = field_name.Replace(' ', '_');
            return XmlConvert.EncodeLocalName(field_name);
        }

        /// <summary>
        /// Save the changes to the archive (and update size)
        /// </summary>
        private ClientResult SaveArchive()
        {
            try
            {
                // The running total is written into the settings first, so the saved index carries
                // it for the next OpenArchive.
                _store.Settings.SizeInBytes = (ulong)_archiveSizeInBytes;
                SerializeObject(_store, IndexPath);
                // Recorded after writing, so this client's own save is not mistaken for a foreign
                // change on the next upload.
                _indexModTime = new FileInfo(IndexPath).LastWriteTimeUtc;
                return ClientResult.Ok();
            }
            catch (UnauthorizedAccessException ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error("Could not write to the archive index file. See log file for details.");
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error("Failed when saving the archive. See log file for details.");
            }
        }

        /// <summary>
        /// Checks that the fieldnames passed in fields is valid. Returns false if fields are empty.
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        private ClientResult<bool> ValidateFields(Dictionary<string, string> fields)
        {
            if (fields == null || _fieldNames == null)
            {
                return ClientResult<bool>.Error("Fields are null");
            }

            // Counts must match exactly, so missing or extra fields both fail even if every
            // supplied name is known.
            if (fields.Count != _fieldNames.Count)
            {
                return ClientResult<bool>.Error("The fields defined in the upload do not match the fields defined in the archive.");
            }

            int format_count = 0;
            foreach (string f in fields.Keys)
            {
                // A key matches if it equals a stored name either as given or after cleaning.
                // "Invoice No" and "Invoice_No" both match the stored Invoice_No.
                if (!_fieldNames.Contains(f) && !_fieldNames.Contains(CleanFieldname(f)))
                {
                    return ClientResult<bool>.Error("The fields defined in the upload do not match the fields defined in the archive.");
                }
                if (fields[f]?.Trim() != "")
                {
                    format_count++;
                }
            }

            return ClientResult<bool>.Ok(format_count > 0);
        }

        /// <summary>
        /// Next record number is the highest existing index plus one. With no record list at all,
        /// this gives 1.
        /// </summary>
        private uint GetNextRecordID()
        {
            try
            {
                // Gracefully handles when there are no records;
                return (_store?.Records?.Max(x => x.Index) ?? 0) + 1;
            }
            catch (InvalidOperationException)
            {
                return 0;
            }
        }

        private ClientResult SetDocumentFolderPath()
        {
            try
            {
                // Numbered folders are used when a file limit is set or numbered folder 1 already
                // exists. Otherwise all documents go into the unnumbered folder.
                if (_store?.Settings?.MaxFileCount > 0 || Directory.Exists(Path.Combine(ArchivePath, string.Format(ArchiverConstants.DOCUMENT_FOLDER_FORMAT, 1))))
                {
                    int index = 1;
                    // Finds the first folder number that does not exist yet. Example: with folders
                    // 1 and 2 present, the loop stops at 3.
                    for (; Directory.Exists(Path.Combine(ArchivePath, string.Format(ArchiverConstants.DOCUMENT_FOLDER_FORMAT, index))); index++) ;

                    // We may have just created a new document folder so we need to check the count of the previous one.
                    if (index > 1)
                    {
                        // Directory.GetFiles counts every file, so with stored indexes each upload
                        // adds two files toward the limit. Example: limit 5 and folder 2 holding 4
                        // files means folder 2 is reused; holding 5 means folder 3 is chosen.
                        var count = Directory.GetFiles(Path.Combine(ArchivePath, string.Format(ArchiverConstants.DOCUMENT_FOLDER_FORMAT, index - 1))).Length;
                        if (count < _store.Settings.MaxFileCount)
                        {
                            index--;
                        }
                    }

                    // Only the number is stored here. AddDocument creates the chosen folder when
                    // it does not yet exist.
                    _documentFolderIndex = index;
                }
                else
                {
                    _documentFolderIndex = 0;
                }
                _logger.LogInformation($"Using documents folder: {DocumentFolderPath}");
                return ClientResult.Ok();
            }
            catch(Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error("Could not set document folder path. Please see the log file for details.");
            }
        }
    }
}
