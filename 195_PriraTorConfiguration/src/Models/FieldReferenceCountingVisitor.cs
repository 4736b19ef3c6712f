/*
 * Counts how many references in a field's placeholder text and integer reference properties point
 * at one given field index. Every Visit overload extracts references through the
 * PlaceholderExtractor and tallies those equal to that index; the update callbacks go unused.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Configuration.Models
{
    internal class FieldReferenceCountingVisitor : IPlaceholderPropertyVisitor, IIntReferencePropertyVisitor
    {
        /// <summary>
        /// Total of matches seen so far; it starts at zero and keeps growing across Visit calls on
        /// the same instance, with no reset.
        /// </summary>
        public int FieldReferenceCount { get; private set; }

        private readonly int _index;
        private readonly PlaceholderExtractor _placeholderExtractor;

        public FieldReferenceCountingVisitor(int index, PlaceholderExtractor placeholder_extractor)
        {
            _index = index;
            _placeholderExtractor = placeholder_extractor;
        }

        public void Visit(string value, Action<string> update_value)
        {
            foreach (var referenced_index in _placeholderExtractor.ExtractReferences(value))
            {
                CountReferences(referenced_index);
            }
        }

        public void Visit(IDictionary<string, string> values)
        {
            foreach (var value in values.Values)
            {
                foreach (var referenced_index in _placeholderExtractor.ExtractReferences(value))
                {
                    CountReferences(referenced_index);
                }
            }
        }

        public void Visit(IList<string> values)
        {
            foreach (var value in values)
            {
                foreach (var referenced_index in _placeholderExtractor.ExtractReferences(value))
                {
                    CountReferences(referenced_index);
                }
            }
        }

        public void VisitCsv(string value, Action<string> update_value, string quote_char, string csv_separator)
        {
            foreach (var referenced_index in _placeholderExtractor.ExtractReferences(value))
            {
                CountReferences(referenced_index);
            }
        }

        public void VisitNumberProperty(int value, Action<int> update_value)
        {
            // Number properties count from 1, so a value of 3 is tallied against index 2.
            CountReferences(value - 1);
        }

        public void VisitIndexProperty(int value, Action<int> update_value)
        {
            CountReferences(value);
        }

        private void CountReferences(int index_reference)
        {
            // Every matching reference yielded counts separately, so repeats add up; all other
            // indices, negatives included, are ignored.
            if (index_reference == _index)
            {
                FieldReferenceCount++;
            }
        }
    }
}
