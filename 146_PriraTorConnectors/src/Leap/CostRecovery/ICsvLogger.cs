namespace PriraTor.Connectors.Leap.CostRecovery
{
    /// <summary>
    /// Writes one CSV record per call (CsvLogger to a file, NullCsvLogger nowhere).
    /// </summary>
    public interface ICsvLogger
    {
        void Log(string csv_record_data);
    }
}
