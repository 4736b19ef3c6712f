/*
 * Answers the GRIDINPUTDOC placeholder with the input document name given at construction, and
 * returns null for every other placeholder.
 */
using PriraTor.Placeholders;

namespace PriraTor.LineItems.Placeholders
{
    public class LineItemsInputDocumentPlaceholderHandler : IPlaceholderHandler
    {
        private readonly string _inputDocumentName;

        public LineItemsInputDocumentPlaceholderHandler(string input_document_name)
        {
            _inputDocumentName = input_document_name;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // Matching uses only the uppercased text. The stored name is returned unchanged, even
            // when it is null or empty.
            if (uppercase_placeholder_text == "GRIDINPUTDOC")
            {
                return new ReplaceResult
                {
                    Value = _inputDocumentName
                };
            }

            return null;
        }
    }
}
