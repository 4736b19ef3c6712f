/*
 * A logger that discards every record, shared through one static instance because its constructor
 * is private.
 */
namespace PriraTor.Connectors.Leap.CostRecovery
{
    public class NullCsvLogger : ICsvLogger
    {
        public static NullCsvLogger Instance { get; } = new NullCsvLogger();
        
        private NullCsvLogger()
        {
            
        }
        
        public void Log(string csv_record_data)
        {
            
        }
    }
}
