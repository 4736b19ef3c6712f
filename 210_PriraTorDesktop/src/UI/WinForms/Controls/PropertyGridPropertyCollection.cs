/*
 * Keeps the ordered list of property and category rows that a PropertyGrid displays, backed by a
 * BindingList that is also exposed for binding. The typed Add helpers build each row kind with an
 * object initializer while it has no grid attached, so none of its setters reach a grid. They then
 * pass it to Add, which rejects duplicate ids, resolves the parent, works out the child level and
 * insert position, indents the display name and attaches the grid. Deleting a row also removes
 * every row whose ParentId names it, level by level. Id lookups ignore case using the invariant
 * culture, and misses return PropertyGridPropertyBase.Empty rather than null.
 */
using PriraTor.Core.Common;
using FluentResults;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    internal class PropertyGridPropertyCollection : IEnumerable<IPropertyAndCategory>
    {
        /// <summary>
        /// Logs exceptions caught while deleting and is passed to text properties for errors raised
        /// while browsing.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// List order is display order; Add inserts each child at the end of its parent's block of
        /// rows.
        /// </summary>
        private readonly BindingList<PropertyGridPropertyBase> _propertiesAndCategories;
        private PropertyGrid? _propertyGrid;
        public PropertyGridPropertyCollection(ILogger logger)
        {
            _logger = logger;
            _propertiesAndCategories = [];
        }

        public BindingList<PropertyGridPropertyBase> BindingList
        {
            get { return _propertiesAndCategories; }
        }

        public PropertyGrid? PropertyGrid
        {
            get { return _propertyGrid; }
            set
            {
                // Pushes the grid to every existing row so that their setters start notifying it.
                _propertyGrid = value;
                _propertiesAndCategories.ToList().ForEach(property => property.PropertyGrid = value);
            }
        }

        /// <summary>
        /// When true, Add creates a top-level category for an unknown ParentId instead of rejecting
        /// the row.
        /// </summary>
        public bool AutoAddMissingCategories { get; set; } = false;

        public IPropertyAndCategory this[int property_index]
        {
            get
            {
                // Any index outside the list, negatives included, yields a fresh empty placeholder
                // rather than throwing.
                if (property_index > -1 && property_index < _propertiesAndCategories.Count)
                    return _propertiesAndCategories[property_index];
                return PropertyGridPropertyBase.Empty;
            }
        }

        public IPropertyAndCategory this[string property_id]
        {
            get
            {
                var i = IndexOf(property_id);
                if (i > -1)
                    return _propertiesAndCategories[i];
                return PropertyGridPropertyBase.Empty!;
            }
        }
        public int Count => _propertiesAndCategories.Count;
        /// <summary>
        /// Like every Add helper, returns the row's inserted index, or -1 when the id already
        /// exists or the parent cannot be resolved.
        /// </summary>
        public int AddTextProperty(string property_id, string parent_id, string property_description
                                        , string property_value
                                        , string default_value
                                        , TextBoxValidations validation_type = TextBoxValidations.None
                                        , string display_name = "", bool is_visible = true, bool is_enabled = true)
        {

            // The validation mode is fixed here, and a plain text property never gets a browse
            // button.
            var property = new PropertyGridTextBoxProperty(property_id, parent_id
                                                            , PropertyEditors.TextBox
                                                            , validation_type
                                                            , PropertyBrowseButtons.None,_logger)
            {
                DisplayName = display_name
                , Description = property_description
                , DefaultValue = default_value
                , Value = property_value
                , Locked = false
                , Visible = is_visible
                , Enabled = is_enabled
                , Expanded = true
            };

            return Add(property);
        }

        public int AddPasswordProperty(string property_id, string parent_id, string property_description
                                        , string property_value
                                        , string default_value
                                        , string display_name = "", bool is_visible = true, bool is_enabled = true)
        {

            var property = new PropertyGridTextBoxProperty(property_id, parent_id
                                                            ,PropertyEditors.Password
                                                            , TextBoxValidations.None
                                                            , PropertyBrowseButtons.None, _logger)
            {
                DisplayName = display_name
                , Description = property_description
                , DefaultValue = default_value
                , Value = property_value
                , Locked = false
                , Visible = is_visible
                , Enabled = is_enabled
                , Expanded = true
            };

            return Add(property);
        }

        public int AddBrowsableProperty(string property_id, string parent_id, string property_description
                                        , string property_value
                                        , string default_value
                                        , PropertyBrowseButtons browse_type
                                        , bool is_locked
                                        , string display_name = "", bool is_visible = true, bool is_enabled = true)
        {

            // is_locked ends up as the browse cell's AllowBrowsingOnly setting when the cell is
            // built.
            var property = new PropertyGridTextBoxProperty(property_id, parent_id
                                                            , PropertyEditors.Browsable
                                                            , TextBoxValidations.None
                                                            , browse_type, _logger)
            {
                DisplayName = display_name
                , Description = property_description
                , Value = property_value
                , DefaultValue = default_value
                , Locked = is_locked
                , Visible = is_visible
                , Enabled = is_enabled                   
                , Expanded = true
            };

            return Add(property);
        }

        public int AddButtonProperty(string property_id, string parent_id, string property_description
                                       , string button_text
                                       , string display_name = "", bool is_visible = true, bool is_enabled = true)
        {

            // The button caption is carried in Value, and there is no default value.
            var property = new PropertyGridButtonProperty(property_id, parent_id)
            {
                DisplayName = display_name
                 ,
                Description = property_description
                ,
                Value = button_text
                ,
                DefaultValue = string.Empty
                ,
                Locked = false
                ,
                Visible = is_visible
                ,
                Enabled = is_enabled                  
                ,
                Expanded = true
            };

            return Add(property);
        }

        public int AddLookupProperty(string property_id, string parent_id, string property_description
                                        , string property_value
                                        , IList<string> lookup_values
                                        , string default_value
                                        , bool is_locked
                                        ,string display_name = "", bool is_visible = true, bool is_enabled = true)
        {

            // lookup_values is kept by reference as the property's ValueList.
            var property = new PropertyGridComboBoxProperty(property_id, parent_id)
            {
                DisplayName = display_name
                , Description = property_description
                , ValueList = lookup_values
                , DefaultValue = default_value
                , Value = property_value
                , Locked = is_locked
                , Visible = is_visible
                , Enabled = is_enabled
                , Expanded = true
            };

            return Add(property);
        }

        public int AddLookupProperty(string property_id, string parent_id, string property_description
                                        , object data_source
                                        , string display_member
                                        , string value_member
                                        , string property_value
                                        , string default_value
                                        , bool is_locked
                                        , string display_name = "", bool is_visible = true, bool is_enabled = true)
        {

            // Data-bound variant: choices come from data_source through display_member and
            // value_member instead of a string list.
            var property = new PropertyGridComboBoxProperty(property_id, parent_id)
            {
                DisplayName = display_name
                , Description = property_description
                , DataSource = data_source
                , DisplayMember = display_member
                , ValueMember = value_member
                , DefaultValue = default_value
                , Value = property_value
                , Locked = is_locked
                , Visible = is_visible
                , Enabled = is_enabled
                , Expanded = true
            };

            return Add(property);
        }

        public int AddCheckBoxProperty(string property_id, string parent_id, string property_description
                                        , bool property_value
                                        , bool checked_by_default
                                        , string checked_value = "true"
                                        , string unchecked_value = "false"
                                        , string display_name = "", bool is_visible = true, bool is_enabled = true)
        {

            // The bools become the configured strings here; for example, checked_by_default false
            // with the default arguments gives a DefaultValue of "false". Locked is not set, so it
            // stays false.
            var property = new PropertyGridCheckBoxProperty(property_id, parent_id)
            {
                DisplayName = display_name
                , Description = property_description
                , CheckedValue = checked_value
                , UncheckedValue = unchecked_value
                , DefaultValue = checked_by_default==true ? checked_value : unchecked_value
                , Value = property_value == true ? checked_value : unchecked_value
                , Visible = is_visible
                , Enabled = is_enabled
                , Expanded = true
            };

            return Add(property);

        }

        public int AddCategory(string category_id, string category_description, string display_name = "", bool is_visible = true, bool is_enabled = true)
        {

            // The parent id is forced empty, and Add appends categories at the end of the list.
            var category = new PropertyGridCategory(category_id, string.Empty)
            {
                DisplayName = display_name
                , Description = category_description
                , Visible = is_visible
                , Enabled = is_enabled 
                , Expanded = true
            };

            return Add(category);
        }

        /// <summary>
        /// Inserts a row where its parent dictates and returns that index, or -1 for a duplicate id
        /// or an unresolvable parent. Example with rows [CatA, P1, P2, CatB]: a property under CatA
        /// starts scanning at 1, passes P1 and P2 and stops at CatB, so it lands at 3, the end of
        /// CatA. A property under P1 gets child level 1, starts at 2, stops at P2 because P2's
        /// level 0 is below 1, and lands at 2 with three leading spaces.
        /// </summary>
        private int Add(PropertyGridPropertyBase property)
        {
            int index = -1;
            int parent_index = -1;
            bool mod_parent = false;
            // Starts from the row's own Expanded flag; an expanded non-category parent forces the
            // child to be expanded as well.
            bool expanded = property.Expanded;

            // refresh the collapsed icon in parent rows to stop the flickering
            PropertyGrid?.ReDrawExpandIconsInternal();

            // cannot add the same property/cat twice
            if (!Contains(property.Id))
            {
                int new_child_level = 0;
                bool stop_processing = false;

                // child property will have extra level data
                int parent_loop_index = -1;

                // A row with a parent is placed relative to that parent; a row without one is
                // scanned for from the top of the list.
                if (!string.IsNullOrEmpty(property.ParentId))
                {
                    // The parent is found by id, so it must already be in the collection; with
                    // auto-add on, a missing one is appended as a new category.
                    parent_index = IndexOf(property.ParentId);

                    // automatically add category if parent index not found
                    if (AutoAddMissingCategories && parent_index < 0)
                        parent_index = AddCategory(property.ParentId, string.Empty);

                    if (parent_index > -1)
                    {
                        // The scan for the insert point begins on the row just below the parent.
                        parent_loop_index = parent_index + 1;

                        var parent_property = _propertiesAndCategories[parent_index];

                        // A category parent adds no indent and is never flagged as a parent; only
                        // property parents change level and expansion.
                        if (!parent_property.IsCategory)
                        {
                            // True only for the parent's first child, so the parent row is redrawn
                            // once after the insert.
                            mod_parent = !parent_property.IsParent;

                            // edit parent without causing a redraw.
                            var parent_grid = parent_property.PropertyGrid;
                            // IsParent is set while the parent's grid reference is cleared, and
                            // the finally block restores that reference even if the assignment
                            // fails.
                            try
                            {
                                parent_property.PropertyGrid = null;
                                parent_property.IsParent = true;
                            }
                            finally
                            {
                                parent_property.PropertyGrid = parent_grid;
                            }

                            // One level deeper than the parent; this value drives both the scan
                            // below and the indent.
                            new_child_level = parent_property.ChildLevel + 1;
                            expanded = expanded || parent_property.Expanded;
                        }
                    }
                    else
                        return -1;
                }
                else
                    parent_loop_index = 0;

                // Categories skip the scan. Otherwise the scan stops at the next category or, for
                // a child, at the first row shallower than the new level. For a top-level
                // property, at level 0, only a category stops it, so it lands before the first
                // category, at index 1 in [P1, CatA]. If nothing stops the scan it reaches Count
                // and the row is appended.
                while (parent_loop_index < this.Count && (stop_processing == false && property.IsCategory == false))
                {
                    if (_propertiesAndCategories[parent_loop_index].IsCategory == true)
                        stop_processing = true;
                    else if (new_child_level > 0 && _propertiesAndCategories[parent_loop_index].ChildLevel < new_child_level)
                        stop_processing = true;
                    else
                        parent_loop_index++;
                }

                // found the parent and not adding category, insert child after parent
                if (parent_loop_index > -1 && property.IsCategory == false)
                    index = parent_loop_index;
                else
                    index = this.Count;

                // ensure the property has a DisplayName
                if (string.IsNullOrEmpty(property.DisplayName))
                    property.DisplayName = property.Id;

                // Indent by 3 spaces for each child level
                property.DisplayName = new string(' ', new_child_level * 3) + property.DisplayName;
                // These flags are written before the grid reference is attached below, so their
                // setters do not notify the grid.
                property.Expanded = expanded;
                property.ChildLevel = new_child_level;

                property.PropertyGrid = this.PropertyGrid;
                // The grid is attached before the insert, so the row is fully set up when the
                // BindingList raises its list-changed notification.
                _propertiesAndCategories.Insert(index, property);

                // Redraws the parent row by its index, only when it has just become a parent.
                if (mod_parent == true)
                    PropertyGrid?.RedrawPropertyInternal(parent_index);
            }
            else
                return -1;

            return index;
        }

        public int IndexOf(PropertyGridPropertyBase property)
        {
            return _propertiesAndCategories.IndexOf(property);
        }

        /// <summary>
        /// A linear scan with an invariant-culture, case-insensitive comparison, so ids that differ
        /// only in case count as the same id.
        /// </summary>
        public int IndexOf(string property_id)
        {
            for (int i = 0; i < _propertiesAndCategories.Count; i++)
                if (string.Equals(_propertiesAndCategories[i].Id, property_id, StringComparison.InvariantCultureIgnoreCase))
                    return i;

            return -1;
        }

        public bool Contains(string property_id)
        {
            return IndexOf(property_id) > -1;
        }

        public bool ContainsCategory(string category_id)
        {
            var i = IndexOf(category_id);
            return i > -1 && _propertiesAndCategories[i].IsCategory;
        }

        public bool DeleteProperty(string property_id)
        {
            return DeleteItem(property_id);
        }

        public bool DeleteProperty(int property_index)
        {       
            return DeleteItem(property_index);
        }

        private bool DeleteItem(string id)
        {
            var i = IndexOf(id);
            return i > -1 && DeleteItem(i);
        }

        /// <summary>
        /// Removes the row, then deletes each row whose ParentId named it, and each of those
        /// deletions does the same for its own children, so the whole subtree goes. The child ids
        /// are collected into a list first because the deletions change the BindingList being
        /// queried. Any exception, such as an out-of-range index, is logged and reported as false.
        /// </summary>
        private bool DeleteItem(int property_index)
        {
            try
            {
                var id = _propertiesAndCategories[property_index].Id;
                _propertiesAndCategories.RemoveAt(property_index);

                // remove property if set as the parent for any other property
                // recursively call this method because the child can still be the parent to others
                _propertiesAndCategories
                    .Where(c=>string.Equals(c.ParentId,id,StringComparison.InvariantCultureIgnoreCase))
                    .Select(c=>c.Id)
                    .ToList()
                    .ForEach(c=>DeleteItem(c));
              
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Removes the descendants but keeps the row itself. Returns false only when the id is
        /// unknown or an exception is caught.
        /// </summary>
        public bool DeleteChildrenOf(string property_id)
        {
            var i = IndexOf(property_id);
            return i > -1 && DeleteChildrenOf(i);
        }

        private bool DeleteChildrenOf(int property_index)
        {
            try
            {
                var property = _propertiesAndCategories[property_index];
                // A row that is neither a category nor flagged as a parent has nothing to delete
                // and still reports true.
                if (property.IsCategory || property.IsParent)
                {
                    _propertiesAndCategories
                        .Where(c => string.Equals(c.ParentId, property.Id, StringComparison.InvariantCultureIgnoreCase))
                        .Select(c => c.Id)
                        .ToList()
                        .ForEach(c => DeleteItem(c));

                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Uses the same cascade as DeleteProperty, so the category and every row beneath it are
        /// removed.
        /// </summary>
        public bool DeleteCategory(string category_id)
        {
            return DeleteItem(category_id);
        }

        /// <summary>
        /// Also clears the grid's tooltip when a grid is attached.
        /// </summary>
        public void Clear()
        {
            _propertiesAndCategories.Clear();
            PropertyGrid?.ClearTooltipInternal();
        }

        #region IEnumerable
        /// <summary>
        /// Enumerates the rows in display order, categories included.
        /// </summary>
        public IEnumerator<IPropertyAndCategory> GetEnumerator()
        {
            return _propertiesAndCategories.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _propertiesAndCategories.GetEnumerator();
        }
        #endregion
    }
}
