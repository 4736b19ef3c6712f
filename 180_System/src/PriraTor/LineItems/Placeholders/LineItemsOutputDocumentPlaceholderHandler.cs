/*
 * Answers the GRIDOUTPUTDOC placeholder with the output document name given at construction, and
 * returns null for every other placeholder.
 */
using PriraTor.Placeholders;

namespace PriraTor.LineItems.Placeholders
{
    public class LineItemsOutputDocumentPlaceholderHandler : IPlaceholderHandler
    {
        private readonly string _outputDocumentName;

        public LineItemsOutputDocumentPlaceholderHandler(string output_document_name)
        {
            _outputDocumentName = output_document_name;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // Only an exact match of the uppercased text counts; the original-case
            // placeholder_text is not consulted.
            if (uppercase_placeholder_text == "GRIDOUTPUTDOC")
            {
                return new ReplaceResult
                {
                    Value = _outputDocumentName
                };
            }

            return null;
        }
    }
}
