/*
 * Appends each CSV record as its own line to a file inside the configured log folder.
 */
using System.IO;

namespace PriraTor.Connectors.Leap.CostRecovery
{
    public class CsvLogger : ICsvLogger
    {
        public string LogFolder { get; }
        public string FilePath { get; }

        public CsvLogger(string log_folder, string file_name)
        {
            LogFolder = log_folder;
            FilePath = Path.Combine(log_folder, file_name);
        }

        public void Log(string csv_record_data)
        {
            // Does nothing if the folder already exists; otherwise it creates it so the append
            // below can open the file.
            Directory.CreateDirectory(LogFolder);
            File.AppendAllLines(FilePath, new[] {csv_record_data});
        }
    }
}
