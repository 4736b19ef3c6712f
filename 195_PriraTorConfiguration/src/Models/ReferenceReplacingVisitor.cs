/*
 * Adapts a PlaceholderReferenceReplacer to the placeholder and int-reference visitor interfaces,
 * so a walk over properties can rewrite each visited value. For single values, the current value
 * goes to the replacer and the result is written back through the caller's update callback.
 * Dictionaries and lists are passed whole, so the replacer changes them directly. CSV values use
 * the variant that also drops deleted references, parsing with the given quote character and
 * separator.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Configuration.Models
{
    class ReferenceReplacingVisitor : IPlaceholderPropertyVisitor, IIntReferencePropertyVisitor
    {
        private readonly PlaceholderReferenceReplacer _replacer;

        public ReferenceReplacingVisitor(PlaceholderReferenceReplacer replacer)
        {
            _replacer = replacer;
        }

        public void Visit(string value, Action<string> update_value)
        {
            update_value(_replacer.ReplacePlaceholderReferences(value));
        }

        public void VisitNumberProperty(int value, Action<int> update_value)
        {
            update_value(_replacer.ReplaceNumberReference(value));
        }

        public void VisitIndexProperty(int value, Action<int> update_value)
        {
            update_value(_replacer.ReplaceIndexReference(value));
        }

        public void Visit(IDictionary<string, string> values)
        {
            _replacer.ReplacePlaceholderReferences(values);
        }

        public void Visit(IList<string> values)
        {
            _replacer.ReplacePlaceholderReferences(values);
        }

        public void VisitCsv(string value, Action<string> update_value, string quote_char, string csv_separator)
        {
            update_value(_replacer.ReplacePlaceholderReferencesRemovingDeleted(value, quote_char, csv_separator));
        }
    }
}
