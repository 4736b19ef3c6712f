/*
 * Walks a field's placeholder text and integer reference properties to find references that would
 * point forward once fields are renumbered from old to new positions. Each Visit overload pulls
 * references out of its input through the PlaceholderExtractor and hands each one to
 * CheckReference; the update callbacks are never called, so nothing is changed. Findings pile up
 * across calls and are read through HasInvalidReferences and InvalidForwardReferences.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Configuration.Models
{
    internal class FieldReferenceChangeValidatingVisitor : IPlaceholderPropertyVisitor, IIntReferencePropertyVisitor
    {
        public int OldIndex { get; }
        private readonly int _newIndex;
        private readonly int[] _oldToNewIndexMap;
        private readonly PlaceholderExtractor _placeholderExtractor;
        private readonly List<int> _invalidForwardReferences = new List<int>();

        public FieldReferenceChangeValidatingVisitor(int old_index, int[] old_to_new_index_map, PlaceholderExtractor placeholder_extractor)
        {
            OldIndex             = old_index;
            _oldToNewIndexMap    = old_to_new_index_map;
            _placeholderExtractor = placeholder_extractor;
            // The map gives this field's own new position; old_index must lie within the map or
            // this line throws.
            _newIndex            = old_to_new_index_map[old_index];
        }

        public void Visit(string value, Action<string> update_value)
        {
            foreach (var referenced_index in _placeholderExtractor.ExtractReferences(value))
            {
                CheckReference(referenced_index);
            }
        }

        public void Visit(IDictionary<string, string> values)
        {
            foreach (var value in values.Values)
            {
                foreach (var referenced_index in _placeholderExtractor.ExtractReferences(value))
                {
                    CheckReference(referenced_index);
                }
            }
        }

        public void Visit(IList<string> values)
        {
            foreach (var value in values)
            {
                foreach (var referenced_index in _placeholderExtractor.ExtractReferences(value))
                {
                    CheckReference(referenced_index);
                }
            }
        }

        public void VisitCsv(string value, Action<string> update_value, string quote_char, string csv_separator)
        {
            foreach (var referenced_index in _placeholderExtractor.ExtractReferences(value))
            {
                CheckReference(referenced_index);
            }
        }

        public void VisitNumberProperty(int value, Action<int> update_value)
        {
            // Number properties count from 1, so a value of 1 becomes old index 0; a value of 0
            // becomes -1 and is skipped.
            CheckReference(value - 1);
        }

        public void VisitIndexProperty(int value, Action<int> update_value)
        {
            CheckReference(value);
        }

        private void CheckReference(int old_index_reference)
        {
            // A negative index means there is no reference to check.
            if (old_index_reference < 0)
            {
                return;
            }

            // Flags a reference whose target lands after this field. Example: map {0,2,1} with
            // OldIndex 2 gives _newIndex 1; a reference to old field 1 maps to 2 > 1 and is
            // recorded. A self-reference maps to an equal index and is not flagged, and the same
            // reference seen twice is recorded twice.
            if (_oldToNewIndexMap[old_index_reference] > _newIndex)
            {
                _invalidForwardReferences.Add(old_index_reference);
            }
        }

        public bool HasInvalidReferences => _invalidForwardReferences.Count > 0;

        public int[] InvalidForwardReferences()
        {
            return _invalidForwardReferences.ToArray();
        }
    }
}
