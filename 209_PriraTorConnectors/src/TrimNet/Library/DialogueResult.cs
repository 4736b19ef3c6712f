/*
 * Pairs a TrimActionResult with an optional error message. The parameterless constructor leaves
 * both at their defaults; the other leaves the message null unless one is given.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
    public class DisplayRecordPropertiesForEditResult
    {
        public TrimActionResult Result { get; set; }

        public string ErrorMessage { get; set; }

        public DisplayRecordPropertiesForEditResult()
        {

        }

        public DisplayRecordPropertiesForEditResult(TrimActionResult result, string error_message = null)
        {
            this.Result = result;
            this.ErrorMessage = error_message;
        }
    }
}
