/*
 * Holds the shared state of one grid row, property or category, as plain values plus an optional
 * reference to the owning PropertyGrid. Setters for display name, value, expansion, visibility,
 * lock and enablement store the new state and then, only when a grid is attached, ask the grid to
 * refresh that part of the row. Subclasses set Editor and override the cell, caret, key-press and
 * tooltip hooks. The base versions of those hooks do nothing or return neutral values.
 */
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    internal class PropertyGridPropertyBase
        : IPropertyAndCategory
    {
        private bool _expanded;
        private bool _visible;
        private bool _locked;
        private bool _enabled;

        private string _displayName = string.Empty;
        private string _value = string.Empty;

        public string Id { get; } = string.Empty;
        public string ParentId { get; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public string DefaultValue { get; set; } = string.Empty;
        public virtual IList<string> ValueList { get; set; } = [];

        /// <summary>
        /// Used only by Empty, producing a placeholder whose Id and ParentId are empty.
        /// </summary>
        private PropertyGridPropertyBase()
        { }

        protected PropertyGridPropertyBase(string id, string parent_id)
        {
            this.Id = id;
            // A null parent is stored as empty, which the collection treats as a top-level row.
            this.ParentId = parent_id ?? string.Empty;
        }

        public PropertyGrid? PropertyGrid { get; set; }

        public string DisplayName
        {
            get{ return _displayName;}
            set
            {
                _displayName = value;
                PropertyGrid?.SetPropertyRowDisplayName(this);
            }
        }

        public string Value
        {
            get { return _value; }
            set
            {
                SetValueInternal(value, true);
            }
        }

        /// <summary>
        /// With commit false the value is stored without notifying the grid. Subclasses override
        /// this to adjust the value before it is stored.
        /// </summary>
        protected virtual void SetValueInternal(string value, bool commit = true)
        {
            _value = value;

            if (PropertyGrid is not null && commit==true)
                PropertyGrid.SetPropertyRowValue(this);
        }
        public PropertyEditors Editor { get; protected set; }
        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                _expanded = value;
                if(PropertyGrid is not null)
                    PropertyGrid.SetPropertyRowExpanded(this);
            }
        }

        public bool Visible 
        {
            get { return _visible; }
            set
            {
                _visible = value;
                if (PropertyGrid is not null)
                    PropertyGrid.SetPropertyRowVisible(this);
            }
        }

        /// <summary>
        /// ChildLevel and IsParent are plain properties that the collection sets while adding rows;
        /// changing them does not notify the grid.
        /// </summary>
        public int ChildLevel { get; set; }
        public bool IsParent { get; set; }

        public bool IsCategory { get; protected set; }

        public bool Locked 
        {
            get { return _locked; }
            set 
            {
                _locked = value;
                if (PropertyGrid is not null)
                    PropertyGrid.SetPropertyRowLocked(this);
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                if (PropertyGrid is not null)
                    PropertyGrid.SetPropertyRowEnabled(this);
            }
        }

        public virtual bool Checked { get; set; }

        /// <summary>
        /// The base version leaves the passed cell unchanged; subclasses replace it through the ref
        /// parameter.
        /// </summary>
        internal virtual void ApplyValuesToCell(ref DataGridViewCell cell) { }

        internal virtual int GetEditingControlCursorPosition(object editing_control)
        {
            return 0;
        }

        internal virtual void OnEditorKeyPress(object sender, KeyPressEventArgs e) { }

        internal virtual string GetValueTooltip()
        {
            return Value is not null ? Value : string.Empty;
        }

        /// <summary>
        /// Builds a new blank instance on every access, so a caller that changes the result does
        /// not affect later lookups; the collection's indexers return it when nothing is found.
        /// </summary>
        internal static PropertyGridPropertyBase Empty
        {
            get { return new PropertyGridPropertyBase(); }
        }
    }
}
