/*
 * Converts line-item placeholders between short codes (GI n, GO n, GT n, GL) and long labels that
 * add a column name, using one input and one output document of a field. GetLongName matches the
 * uppercased short code exactly, while GetShortName rebuilds each long label and compares it
 * case-insensitively. With the same document indices and unchanged column names, a label from
 * GetLongName maps back to its short code. If two columns give the same label, the lower-numbered
 * column wins in both directions.
 */
using System;
using PriraTor.Configuration.Models;

namespace PriraTor.LineItems.Placeholders
{
    public class LineItemsPlaceholderNames
    {
        /// <summary>
        /// Column numbers in codes are 1-based. For example, if output column 2 is named Amount,
        /// "GO2" gives "GO2:Amount" and "GT2" gives "GTotal2:Amount". An index outside the field's
        /// document list skips that section without error. GL is answered whatever the documents
        /// hold, and any other text, such as "GI5" against a three-column input document, returns
        /// null.
        /// </summary>
        public static string GetLongName(string placeholder_text, string uppercase_placeholder_text, KfiFieldConfiguration field, int input_document_index = 0, int output_document_index = 0)
        {
            /// check for grid input placeholders
            if (input_document_index >= 0 && input_document_index < field.GridInputDocuments.Count)
            {
                var input_doc = field.GridInputDocuments[input_document_index];
                // Loop index i is 0-based, so "GI1" matches column index 0.
                for (var i = 0; i < input_doc.Columns.Count; i++)
                {
                    if (uppercase_placeholder_text.Equals(String.Format("GI{0}", i+1)))
                    {
                        // Input labels use the document's ColumnDisplayName, while output labels
                        // below use Columns[i].Name.
                        return String.Format("GI{0}:{1}", i+1, input_doc.ColumnDisplayName(i));
                    }
                }
            }

            // check for output placeholders
            if (output_document_index >= 0 && output_document_index < field.GridOutputDocuments.Count) {
                var output_doc = field.GridOutputDocuments[output_document_index];
                for (var i = 0; i < output_doc.Columns.Count; i++)
                {
                    if (uppercase_placeholder_text.Equals(String.Format("GO{0}", i+1)))
                    {
                        return String.Format("GO{0}:{1}", i+1, output_doc.Columns[i].Name);
                    }

                    // The short code is GT, but the long label is spelled GTotal.
                    if (uppercase_placeholder_text.Equals(String.Format("GT{0}", i+1)))
                    {
                        return String.Format("GTotal{0}:{1}", i+1, output_doc.Columns[i].Name);
                    }
                }
            }

            if (uppercase_placeholder_text.Equals("GL"))
            {
                return "GL:Line Number";
            }
            return null;
        }

        /// <summary>
        /// Compares the whole placeholder text against each rebuilt long label, ignoring case under
        /// the current culture; "go2:amount" gives "GO2" when output column 2 is Amount. Returns
        /// null when no label matches.
        /// </summary>
        public static string GetShortName(string placeholder_text, string uppercase_placeholder_text, KfiFieldConfiguration field, int input_document_index = 0, int output_document_index = 0)
        {
            /// check for grid input placeholders
            if (input_document_index >= 0 && input_document_index < field.GridInputDocuments.Count)
            {
                var input_doc = field.GridInputDocuments[input_document_index];
                for (var i = 0; i < input_doc.Columns.Count; i++)
                {
                    if (placeholder_text.Equals(String.Format("GI{0}:{1}", i + 1, input_doc.ColumnDisplayName(i)), StringComparison.CurrentCultureIgnoreCase))
                    {
                        return String.Format("GI{0}", i + 1);
                    }
                }
            }

            // check for output placeholders
            if (output_document_index >= 0 && output_document_index < field.GridOutputDocuments.Count) {
                var output_doc = field.GridOutputDocuments[output_document_index];
                for (var i = 0; i < output_doc.Columns.Count; i++)
                {
                    if (placeholder_text.Equals(String.Format("GO{0}:{1}", i+1, output_doc.Columns[i].Name), StringComparison.CurrentCultureIgnoreCase))
                    {
                        return String.Format("GO{0}", i+1);
                    }

                    if (placeholder_text.Equals(String.Format("GTotal{0}:{1}", i+1, output_doc.Columns[i].Name), StringComparison.CurrentCultureIgnoreCase))
                    {
                        return String.Format("GT{0}", i+1);
                    }
                }
            }

            // GL is matched on the uppercased text the caller supplies, not on placeholder_text.
            if (uppercase_placeholder_text.Equals("GL:LINE NUMBER"))
            {
                return "GL";
            }
            return null;
        }
    }
}
