/*
 * Keeps tables from several registered sources mirrored into a backing database, keyed by table
 * name without regard to case. Load, and every Names or Contains call, scans each source for its
 * available table files. New or changed files are queued in _unbackedTables, and files that have
 * vanished are dropped from both the map and the backing. Load then reads each queued file through
 * its source and adds it to the backing. CopyLookup, RenameLookup and CreateEmptyTable write the
 * file through the owning source first and then back only that table, while Save writes the
 * backing copy of a table back out through its source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Data.CsvDb
{
    public class CsvDatabase : IDisposable
    {
        protected readonly ILogger _logger;
        
        public CsvDatabaseBacking BackingDatabase { get; private set; }
        
        /// <summary>
        /// Newest source first, because RegisterSource inserts at the front; this order decides
        /// which source's file is stored first when two sources offer the same table name.
        /// </summary>
        private List<CsvDbTablesSource> _sources;
        /// <summary>
        /// One link per table name, compared with the current culture ignoring case, so "Rates" and
        /// "rates" are the same table.
        /// </summary>
        private readonly Dictionary<string, CsvDbTableSourceInfoLink> _tables;
        /// <summary>
        /// Links found or created but not yet loaded into the backing; RefreshTableBackings empties
        /// it as it goes.
        /// </summary>
        private readonly List<CsvDbTableSourceInfoLink> _unbackedTables;
        /// <summary>
        /// Time after which Load rescans the sources even when it is not forced.
        /// </summary>
        private DateTime _nextRefresh;

        public CsvDatabase(CsvDatabaseBacking backing_database) : this(backing_database, NullLogger.Instance)
        {
        }

        public CsvDatabase(CsvDatabaseBacking backing_database, ILogger logger)
        {
            _logger = logger;
            BackingDatabase = backing_database;
            _tables = new Dictionary<string, CsvDbTableSourceInfoLink>(StringComparer.CurrentCultureIgnoreCase);
            _sources = new List<CsvDbTablesSource>();
            _unbackedTables = new List<CsvDbTableSourceInfoLink>();
            _nextRefresh = DateTime.UtcNow;
        }
        
        /// <summary>
        /// Returns the database itself so registrations can be chained.
        /// </summary>
        public CsvDatabase RegisterSource(CsvDbTablesSource source)
        {
            _sources.Insert(0, source);
            return this;
        }
        
        public bool ContainsSource(string source_id)
        {
            // Ids are compared ordinally and with case, unlike table names.
            return _sources.Any(s => string.Equals(s.Id, source_id));
        }
        
        public void RemoveSource(string id)
        {
            // Throws ArgumentException for an unknown id before anything is removed.
            var source = SourceById(id);
            // remove all backed table for the source.
            foreach (var link in _tables.Values.Where(t => t.Source == source).ToArray())
            {
                BackingDatabase.RemoveTable(link.Name);
                _tables.Remove(link.Name);
            }
            
            _sources.Remove(source);
            // dispose it
            (source as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Seconds that Load waits before rescanning; at the default of zero every Load call
        /// rescans. Example: with 30, a Load made 10 s after a refresh returns the cached tables.
        /// </summary>
        public int IgnoreRefreshPeriod { get; set; }
        
        public bool Load(bool force_refresh = false)
        {
            try
            {
                if (IsLoaded == false || force_refresh || DateTime.UtcNow >= _nextRefresh)
                {
                    _logger.LogDebug("Refreshing Tables");
                    RefreshTableInfo();
                    RefreshTableBackings();
                    IsLoaded = true;
                    _nextRefresh = DateTime.UtcNow.AddSeconds(IgnoreRefreshPeriod);
                }
                else
                {
                    _logger.LogDebug("Using cached Tables");
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning("Full Error: " + e);
                _logger.LogError(e, e.Message);
                // Any failure, including one from a single table's file, marks the whole database
                // as not loaded, so the next Load refreshes regardless of the period.
                IsLoaded = false;
            }
            
            return IsLoaded;
        }

        private void RefreshTableInfo()
        {
            // Each source's available files are paired with that source, so a name offered by two
            // sources appears twice here.
            var current_tables = _sources.SelectMany(s => s
                .AvailableTables()
                .Select(t => new CsvDbTableSourceInfoLink{ Source = s, FileInfo = t})).ToArray();
            
            // add new or updated tables
            foreach (var t in current_tables)
            {
                // A stored name is only replaced when the same source reports a different
                // timestamp, and another source's file with that name is ignored. On first load
                // the newest-registered source therefore wins.
                if (TableIsNewOrUpdated(t))
                {
                    _tables[t.Name] = t;
                    _unbackedTables.Add(t);
                }
            }

            var seen_tables = new HashSet<string>(current_tables.Select(t => t.Name), StringComparer.CurrentCultureIgnoreCase);

            // remove any tables we haven't seen.
            foreach (var k in _tables.Keys.Where(k => seen_tables.Contains(k) == false).ToArray())
            {
                BackingDatabase.RemoveTable(k);
                _tables.Remove(k);
            }

            // Drops pending tables that were removed or replaced, so only current tables get backed.
            _unbackedTables.RemoveAll(l => _tables.TryGetValue(l.Name, out var current) == false || current != l);
        }

        private bool TableIsNewOrUpdated(CsvDbTableSourceInfoLink table)
        {
            return _tables.TryGetValue(table.Name, out var stored_table) == false || TableIsUpdated(table, stored_table);
        }

        private static bool TableIsUpdated(CsvDbTableSourceInfoLink table, CsvDbTableSourceInfoLink stored_table)
        {
            // Any difference in timestamp counts, whether earlier or later.
            return table.Source == stored_table.Source && table.FileInfo.TimeStamp != stored_table.FileInfo.TimeStamp;
        }

        private void RefreshTableBackings()
        {
            // Iterates a copy because each processed link is removed from the list inside the
            // loop.
            foreach (var link in _unbackedTables.ToArray())
            {
                _logger.LogInformation($"Loading table '{link.Name}'");
                var result = link.Source.LoadTable(link.FileInfo);
                if (result.IsSuccess)
                {
                    var add_result = BackingDatabase.AddTable(result.Value, link.Name);
                    link.Valid = add_result.IsSuccess;
                    link.Errors = add_result.IsFailed ? add_result.Errors : null;
                }
                else
                {
                    // On either failure path the link stays in _tables with Valid false, so
                    // InvalidTables reports it with these errors.
                    link.Valid = false;
                    link.Errors = result.Errors;
                }
                // A link leaves the queue whether or not it loaded, so a failing file is not
                // retried until its timestamp changes and a new link replaces it. If LoadTable
                // throws instead, the loop stops and the rest of the queue waits for the next
                // refresh.
                _unbackedTables.Remove(link);
            }
        }
        
        public bool IsLoaded { get; private set; }
        
        public IEnumerable<string> Names
        {
            get
            {
                // The rescan picks up new or removed files, but newly found tables are only
                // queued, not backed, until the next Load.
                RefreshTableInfo();
                return _tables.Values.Select(t => t.Name);
            }
        }
        
        public bool Contains(string name)
        {
            RefreshTableInfo();
            return _tables.ContainsKey(name);
        }

        /// <summary>
        /// Valid starts false on a new link, so tables found by a rescan but not yet backed are
        /// listed here too, with null errors.
        /// </summary>
        public IEnumerable<InvalidTableInfo> InvalidTables => _tables.Values.Where(t => t.Valid == false)
            .Select(t => new InvalidTableInfo
            {
                FilePath = t.FileInfo.FilePath, 
                Errors = t.Errors
            });

        public bool Save(string name)
        {
            try
            {
                // An unknown name throws KeyNotFoundException here, which is caught and turned
                // into false.
                var stored_info = _tables[name];
                // The data comes from the backing rather than the file, so edits made through the
                // backing are what gets written.
                stored_info.Source.SaveTable(stored_info.FileInfo, BackingDatabase.LoadTable(stored_info.Name));
                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.Message);
                return false;
            }
        }

        public bool DeleteTable(string name)
        {
            try
            {
                if (_tables.TryGetValue(name, out var info))
                {
                    // The file is dropped first; if that throws, the backing and the map keep the
                    // table and the call returns false.
                    info.Source.DropTable(info.FileInfo);
                    BackingDatabase.RemoveTable(info.Name);
                    _tables.Remove(name);
                    return true;
                } 
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.Message); 
            }
            return false;
        }

        public bool CopyLookup(string new_name, string copy_lookup, string target_source_id)
        {
            try
            {
                if (_tables.ContainsKey(new_name))
                {
                    throw new ArgumentException($"Table name '{new_name}' is already in use");
                }

                if (_tables.TryGetValue(copy_lookup, out var info))
                {
                    var target = SourceById(target_source_id);

                    // The copy is read from the source file, not the backing, so it holds the last
                    // saved contents.
                    var result = info.Source.LoadTable(info.FileInfo);

                    if (result.IsFailed)
                    {
                        return false;
                    }

                    var new_table = result.Value;
                    new_table.TableName = new_name;

                    var file_info = target.AddTable(new_name, new_table);
                    var new_lookup = new CsvDbTableSourceInfoLink { FileInfo = file_info, Source = target};
                    _tables[new_name] = new_lookup;
                    // Backing at once makes the copy queryable without waiting for Load.
                    BackTable(new_lookup);
                }
                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.Message);
            }
            return false;
        }

        public bool CreateEmptyTable(string name, string source_id)
        {
            try
            {
                var target = SourceById(source_id);
                var new_table = new System.Data.DataTable(name);
                // The new file starts with one string column named Column1 and no rows.
                new_table.Columns.Add(
                    new System.Data.DataColumn("Column1", typeof(System.String))); // set first column
            
                var file_info = target.AddTable(name, new_table);
                var link = new CsvDbTableSourceInfoLink {FileInfo = file_info, Source = target};
                _tables[name] = link;
                BackTable(link);
                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.Message);
            }
            return false;
        }

        private CsvDbTablesSource SourceById(string source_id)
        {
            // The first source in the list with a matching id is used, which is the one registered
            // most recently.
            var source = _sources.FirstOrDefault(s => string.Equals(s.Id, source_id));

            if (source == null)
            {
                throw new ArgumentException($"There is no source available with id '{source_id}'");
            }

            return source;
        }

        public bool RenameLookup(string old_name, string new_name)
        {
            try
            {                
                // Example: renaming "rates" to "Rates" is allowed even though the map already
                // holds that name under either spelling.
                bool names_differ_only_in_case = string.Equals(old_name, new_name, StringComparison.CurrentCultureIgnoreCase);

                if (_tables.TryGetValue(old_name, out var table_info))
                {
                    if (!names_differ_only_in_case && _tables.ContainsKey(new_name))
                    {
                        throw new ArgumentException($"Table name '{new_name}' is already in use");
                    }

                    // The file is renamed before the backing table is dropped, so a failed move
                    // leaves everything as it was and returns false.
                    var file_info = table_info.Source.RenameTable(table_info.FileInfo, new_name);
                    BackingDatabase.RemoveTable(old_name);
                    _tables.Remove(old_name);
                    // A fresh link is built because the link's file info is init-only and the
                    // source returns a new one.
                    var new_lookup = new CsvDbTableSourceInfoLink() { FileInfo = file_info, Source = table_info.Source};
                    _tables[new_name] = new_lookup;
                    BackTable(new_lookup);
                    return true;
                }

            }
            catch (Exception e)
            {
                _logger.LogError(e, e.Message);
            }

            return false;
        }

        public CsvDbTableLocks LockTables(IList<string> names)
        {
            // Every name must already be in the map, or the indexer throws KeyNotFoundException,
            // which is not caught here. Links are grouped by source so each source's own lock
            // factory makes the locks for its tables.
            var  locks = names.Select(n => _tables[n])
                .GroupBy(l => l.Source)
                .SelectMany(s => s.Key.LockFactory.CreateLocks(s.Select(l => l.Name)));
            
            // The locks are returned unlocked; callers lock them through CsvDbTableLocks.
            return new CsvDbTableLocks(locks.ToArray());
        }

        public IEnumerable<string> ExtractTableNamesFromQuery(string query)
        {
            var sqlTables = new SqlTable(_logger);
            // Only names matching a known table are kept; each check rescans the sources, and the
            // filter runs again on every enumeration.
            return sqlTables.GetTableNamesFromQuery(query)
                .Where(n => Contains(n));
        }

        private void BackTable(CsvDbTableSourceInfoLink table)
        {
            // Any other links still queued are backed in the same pass.
            _unbackedTables.Add(table);
            RefreshTableBackings();
        }

        public void ExportTable(string name, string target_path)
        {
            // An unknown name is silently ignored.
            if (_tables.TryGetValue(name, out var info))
            {
                info.Source.ExportTextTable(info.FileInfo, target_path);
            }
        }

        public void ImportTable(string source_id, string file_name)
        {
            _logger.LogInformation($"Importing lookup '{System.IO.Path.GetFileNameWithoutExtension(file_name)}' to '{source_id}' source");
            // An unknown source id throws here, before anything is copied.
            SourceById(source_id).ImportTextTable(file_name);
            // A forced Load rescans every source, so the copied file is found and backed at once.
            Load(true);
        }
        
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed_)
            {
                if (disposing)
                {
                    BackingDatabase?.Clear();
                    BackingDatabase = null;

                    // Only sources that implement IDisposable are disposed.
                    foreach (var source in _sources)
                    {
                        (source as IDisposable)?.Dispose();
                    }
                    _sources.Clear();
                }

                // Later calls do nothing because of this flag.
                disposed_ = true;
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
        }

        private bool disposed_;
    }
}
