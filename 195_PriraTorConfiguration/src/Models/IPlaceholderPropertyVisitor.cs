using System.Collections.Generic;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Visits string properties that may hold placeholders. Single values are written back through
    /// update_value; dictionaries and lists are passed by reference.
    /// </summary>
    internal interface IPlaceholderPropertyVisitor
    {
        void Visit(string value, System.Action<string> update_value );

        /// <summary>
        /// Receives the dictionary itself, not a copy, so edits made by the visitor apply to the
        /// model.
        /// </summary>
        void Visit(IDictionary<string, string> values);

        void Visit(IList<string> values);

        /// <summary>
        /// Called by the processing code to visit a string property which is in CSV (Comma Separated Values) format. The string
        /// contains delimited values like "Paid in full","Price" and the call includes the delimiter like '"' and ',' which are
        /// accessible as 'quote_char' and 'csv_separator' parameters.
        /// </summary>
        void VisitCsv(string value, System.Action<string> update_value, string quote_char, string csv_separator);
    }
}
