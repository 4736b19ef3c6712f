/*
 * Holds the result of showing a record's properties for editing: a TrimActionResult status, plus
 * an error message that stays null unless one is supplied.
 */
namespace PriraTor.Connectors.HPRecordsManager.Library.Models
{
    public class DisplayRecordPropertiesForEditResult
    {
        public TrimActionResult Result { get; set; }
        public string ErrorMessage { get; set; }

        public DisplayRecordPropertiesForEditResult()
        {
        }
        
        public DisplayRecordPropertiesForEditResult(TrimActionResult result,  string error_message = null)
        {
            Result = result;
            ErrorMessage = error_message;
        }
    }
}
