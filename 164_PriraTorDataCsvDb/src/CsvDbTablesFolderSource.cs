/*
 * Stores each table as one text file in a single folder, named after the table plus the extension,
 * and carries out CsvDatabase's reads, writes, renames and deletes on those files. Tables are
 * written through CsvDbTableSerialiser. They are read back through DataTableTextConverter as
 * comma-separated UTF-8 text, with quotes removed and column types detected. Without a lock
 * factory, the dummy factory is used, so its locks only set a flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Data.CsvDb
{
    public class CsvDbTablesFolderSource : CsvDbTablesSource
    {
        protected readonly string _folderPath;
        protected readonly string _extension;
        protected readonly ILogger _logger;
        protected readonly LoggedSafeFileDeleter _fileDeleter;
        
        public CsvDbTablesFolderSource(string id, string folder_path,
            ILogger logger, string extension = ".txt", ICsvDbTableLockFactory lock_factory = null)
            : this(id, folder_path, extension, logger, lock_factory)
        { }
        
        public CsvDbTablesFolderSource(string id, string folder_path, string extension = ".txt",
            ICsvDbTableLockFactory lock_factory = null)
            : this(id, folder_path, extension, NullLogger.Instance, lock_factory)
        { }
        
        public CsvDbTablesFolderSource(string id, string folder_path, string extension,
            ILogger logger, ICsvDbTableLockFactory lock_factory) : base(id, lock_factory ?? new CsvDbDummyLockFactory())
        {
            _logger = logger;
            _fileDeleter = new LoggedSafeFileDeleter(logger);
            _folderPath = folder_path;
            
            // The extension is normalised to start with a dot, so "csv" and ".csv" both give files
            // ending in ".csv".
            if (extension.StartsWith("."))
            {
                _extension = extension;
            }
            else
            {
                _extension = "." + extension;
            }
        }
        
        public override CsvDbTableFileInfo AddTable(string name, DataTable data)
        {
            // The file info is built before the file is written, so its timestamp is stale until
            // SaveTable refreshes it.
            var file_info = new CsvDbTableFileInfo(PathFromName(name), name);
            SaveTable(file_info, data);
            return file_info;
        }
        
        private string PathFromName(string name) => PathUtil.Combine(_folderPath, name + _extension);
        
        public override void SaveTable(CsvDbTableFileInfo table, DataTable data)
        {
            File.WriteAllLines(table.FilePath, CsvDbTableSerialiser.ToText(data));
            // Refreshing after the write stores the new write time in the same file info object
            // CsvDatabase holds, so its next rescan sees an unchanged timestamp and does not
            // reload a table it just saved.
            table.Refresh();
        }

        public override FluentResults.Result<DataTable> LoadTable(CsvDbTableFileInfo table)
        {
            return new DataTableTextConverter(_logger)
                .LoadFromText(File.ReadAllText(table.FilePath, Encoding.UTF8), ",", remove_quotes: true, only_strings_are_quoted: true, determine_column_types: true, allow_nulls: true);
        }

        public override void DropTable(CsvDbTableFileInfo table)
        {
            _fileDeleter.Delete(table.FilePath);
        }

        public override IEnumerable<CsvDbTableFileInfo> AvailableTables()
        {
            // Only the top folder is searched, and each matching file becomes a table named after
            // its file name without the extension.
            var files = Directory.GetFiles(_folderPath, "*" + _extension,  SearchOption.TopDirectoryOnly);

            // Each file info reads its write time as it is created, and CsvDatabase compares that
            // time to spot changed files.
            return files.Select(path => new CsvDbTableFileInfo(path, Path.GetFileNameWithoutExtension(path)));
        }

        public override CsvDbTableFileInfo RenameTable(CsvDbTableFileInfo table, string new_name)
        {
            string new_path = PathFromName(new_name);

            bool names_differ_only_in_case = string.Equals(table.Name, new_name, StringComparison.CurrentCultureIgnoreCase);
            if (names_differ_only_in_case)
            {
                // this happens if you try to 'capitalise' a lookup. So far nlog and SQLite want that to look like a different table so 
                // we take the steps here to rename it twice in the event that the file-system is case insensitive too
                // SQLite also renames indexes since they carry the name of the table in the index, causing a collision with the original index name 
                // should the table be dropped and re-imported.
                string temp_path = PathUtil.GenerateTempFilePath(_folderPath, "tmp");
                File.Move(table.FilePath, temp_path);
                File.Move(temp_path, new_path);
            }
            else
            {
                File.Move(table.FilePath, new_path);
            }
            
            // A new file info is returned, with its write time read from the moved file.
            return new CsvDbTableFileInfo(new_path, new_name);
        }

        public override void ExportTextTable(CsvDbTableFileInfo table, string target_path)
        {
            // Copies the raw file and overwrites any file already at target_path.
            File.Copy(table.FilePath, target_path, true);
        }

        public override void ImportTextTable(string source_path)
        {
            // The table name comes from the imported file's name and its extension is replaced
            // with this source's, so an existing table of that name is overwritten.
            File.Copy(source_path, PathFromName(Path.GetFileNameWithoutExtension(source_path)), true);
        }
    }
}
