/*
 * Records a table's name, its file path and the file's last write time, so callers can compare
 * timestamps to tell whether the file changed.
 */
using System;
using System.IO;

namespace PriraTor.Data.CsvDb
{
    public class CsvDbTableFileInfo
    {
        /// <summary>
        /// Reads the write time from disk at construction, so file_path must be usable here.
        /// </summary>
        public CsvDbTableFileInfo(string file_path, string name) 
            : this(file_path, name, File.GetLastWriteTime(file_path))
        {
        }

        public CsvDbTableFileInfo(string file_path, string name, DateTime time_stamp, bool is_server_table = false)
        {
            FilePath = file_path;
            TimeStamp = time_stamp;
            Name = name;
            IsServerTable = is_server_table;
        }

        public string Name { get; set; }
        public string FilePath { get; set; }
        public DateTime TimeStamp { get; set; }
        public bool IsServerTable { get; set; }
        
        public void Refresh()
        {
            try
            {
                // Re-reads the write time; if reading it throws, a fixed early placeholder date is
                // stored instead.
                TimeStamp = File.GetLastWriteTime(FilePath);
            }
            catch (Exception)
            {
                // file doesn't exist, use old date
                TimeStamp = new DateTime(1900, 1, 1);
            }
        }

        public bool HasChanged()
        {
            try
            {
                // Any error while reading the write time counts as a change.
                return TimeStamp != File.GetLastWriteTime(FilePath);
            }
            catch (Exception)
            {
                return true;
            }
        }
    }
}
