/*
 * Wraps UploadFieldInternal objects in UploadFieldRow views, with UploadFieldRowCollection holding
 * sibling rows. The links run both ways: a collection points to its owning row, and each row
 * inserted or set points to its collection. UploadFieldRowConverter builds the row tree
 * recursively from a field tree and detaches each group's Fields list once its rows exist. Row
 * properties read and write through to the wrapped field, with setters that enforce lower bounds
 * on SourceField, Mandatory and MaximumLength.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Collections;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PriraTor.Uploads
{
    public class UploadFieldRow
    {
        private readonly UploadFieldInternal _uploadField;
        private UploadFieldRowCollection _childRows;

        internal UploadFieldRow(UploadFieldInternal upload_field)
        {
            _uploadField = upload_field;

            // Each property is assigned to itself so that its setter clamps the initial value; a
            // SystemMandatory field with UserMandatory false, for example, ends up true.
            SourceField = SourceField;
            Mandatory = Mandatory;
            MaximumLength = MaximumLength;
        }

        public UploadFieldRowCollection Parent { get; set; }

        public UploadFieldRowCollection ChildRows
        {
            get => _childRows;
            set
            {
                _childRows = value;

                // Setting ChildRows also points the collection back at this row, which
                // AncestorsAndSelf relies on to climb levels.
                if (_childRows != null)
                {
                    _childRows.Parent = this;
                }
            }
        }

        public int DefaultDisplayIndex { get; }

        public UploadFieldObjectTypes ObjectType => _uploadField.ObjectType;

        public int SourceField
        {
            get => _uploadField.SourceField;
            set
            {
                // Any value below Ignore's numeric value is raised to it, so lower numbers
                // collapse to the ignored source.
                _uploadField.SourceField = Math.Max(value, (int)UploadFieldSources.Ignore);
            }
        }

        public string FieldValue
        {
            get => _uploadField.StaticValue;
            set => _uploadField.StaticValue = value;
        }

        public string TargetField
        {
            get => _uploadField.FieldName;
            set => _uploadField.FieldName = value;
        }

        public string Type
        {
            get => _uploadField.SelectedType;
            set => _uploadField.SelectedType = value;
        }

        public bool Mandatory
        {
            get => _uploadField.UserMandatory;
            // A system-mandatory field stays mandatory whatever is assigned; only other fields can
            // be cleared.
            set => _uploadField.UserMandatory = _uploadField.SystemMandatory || value;
        }

        public int MaximumLength
        {
            get => _uploadField.UserMaxLength;
            // The stored length never falls below SystemMaxLength: with SystemMaxLength 50,
            // assigning 20 stores 50 and assigning 80 stores 80.
            set => _uploadField.UserMaxLength = Math.Max(_uploadField.SystemMaxLength, value);
        }

        public string[] AvailableTypes => _uploadField.AvailableTypes;

        public bool UserCustom => _uploadField.UserCustom;

        public bool StaticLookup => _uploadField.StaticLookup;

        public bool SystemMandatory => _uploadField.SystemMandatory;

        public bool AllowArbitraryFieldNameEntry => _uploadField.AllowArbitraryFieldNameEntry;

        public string TemplateName => _uploadField.TemplateName;

        public IEnumerable<UploadFieldInternal> Templates => _uploadField.Templates;

        public UploadFieldInternal GetUploadField() => _uploadField;

        public IEnumerable<UploadFieldRow> AncestorsAndSelf()
        {
            List<UploadFieldRow> list = [];

            var item = this;

            while (item != null)
            {
                list.Add(item);

                // The loop steps from a row to its collection and then to that collection's owning
                // row. The list therefore runs from this row up to the top-level row, whose
                // collection, or Parent itself, is null.
                item = item?.Parent?.Parent;
            }

            return list;
        }
    }

    public class UploadFieldRowCollection : Collection<UploadFieldRow>
    {
        private readonly ILogger _logger;

        public UploadFieldRowCollection(ILogger logger)
        {
            _logger = logger;
        }

        public UploadFieldRow Parent { get; set; }

        protected override void InsertItem(int index, UploadFieldRow item)
        {
            // Inserting claims the row for this collection and overwrites any earlier Parent;
            // removal is not overridden, so a removed row keeps its old Parent.
            item.Parent = this;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, UploadFieldRow item)
        {
            item.Parent = this;
            base.SetItem(index, item);
        }

        public void Sort(UploadFieldSortMethods sort_method)
        {
            if (Count == 0)
            {
                return;
            }

            try
            {
                IList<UploadFieldRow> new_index = null;

                switch (sort_method)
                {
                    case UploadFieldSortMethods.Default:
                        _logger.LogDebug("Applying default sort to upload field");

                        // Descending order on booleans puts true first. System-mandatory rows come
                        // first, then user-mandatory rows, then rows whose source is above 0, and
                        // ties keep DefaultDisplayIndex order.
                        new_index = this
                            .OrderByDescending(field => field.SystemMandatory)                                     // by mandatory index fields
                            .ThenByDescending(field => !field.SystemMandatory && field.Mandatory)                  // by mandatory user fields
                            .ThenByDescending(field => !field.SystemMandatory && !field.Mandatory && field.SourceField > 0) // by assigned
                            .ThenBy(field => field.DefaultDisplayIndex)                                            // then by original order
                            .ToList();
                        break;
                    case UploadFieldSortMethods.Alphabetically:
                        _logger.LogDebug("Sorting upload fields by target field (natural sort)");

                        NaturalComparer comparer = new(StringComparison.CurrentCulture, true);

                        new_index = this.OrderBy(field => field.TargetField, comparer).ToList();
                        break;
                }

                // An unlisted sort method leaves new_index null and the order unchanged.
                if (new_index is not null)
                {
                    for (var item_index = 0; item_index < Count; item_index++)
                    {
                        // The sorted copy is written back slot by slot through SetItem, which
                        // reasserts each row's Parent.
                        SetItem(item_index, new_index[item_index]);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception during sorting is logged and swallowed, and any slots already
                // rewritten stay rewritten.
                _logger.LogError("{ex}", ex);
            }
        }
    }

    public static class UploadFieldRowConverter
    {
        public static UploadFieldRow ConvertUploadFieldToUploadFieldRow(UploadFieldInternal source_field, ILogger logger)
        {
            // create the upload field row object - use existing defaults like fixed value if defined in extended constructor
            UploadFieldRow field_row = new(source_field);

            // process child nodes only if group
            if (field_row.ObjectType == UploadFieldObjectTypes.Group && source_field.Fields is not null)
            {
                field_row.ChildRows = new UploadFieldRowCollection(logger);

                // create UploadFieldRow for each field
                for (var child = 0; child < source_field.Fields.Count; child++)
                {
                    // Each child is converted recursively before it is added, so nested groups
                    // produce nested collections and Add sets each child's Parent.
                    var child_field_row = ConvertUploadFieldToUploadFieldRow(source_field.Fields.ElementAt(child), logger);

                    field_row.ChildRows.Add(child_field_row);
                }

                // discard fields now - null this list as we don't need it anymore
                source_field.Fields = null;
            }

            return field_row;
        }
    }
}
