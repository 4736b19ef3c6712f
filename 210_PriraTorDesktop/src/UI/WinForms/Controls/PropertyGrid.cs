/*
 * A WinForms user control that shows a categorised list of editable properties as a three-column
 * grid (expand icon, name, value) above a label holding the current row's description. The grid is
 * data-bound to the BindingList of a PropertyGridPropertyCollection, and the code treats a row
 * index and a collection index as the same item throughout. As rows are added, and when the
 * internal SetPropertyRow… methods are called, RedrawProperty sets each row's visibility, expand
 * icon, read-only state and normal or bold style; category headings are painted by hand in the
 * Paint handler. A user edit goes through CellValueChanged, which raises PropertyChanging (the
 * handler can cancel it or rewrite the value), stores the value on the property with its
 * back-reference detached, then raises PropertyChanged. The _redrawingProperty and _addingRows
 * flags and the suspend counter keep the grid's own cell writes from being reported as edits.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using PriraTor.Core;
using PriraTor.Core.Common;
using PriraTor.Core.Logging;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using LoggerFactory = PriraTor.Core.Logging.LoggerFactory;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    /// <summary>
    /// Holds Property_GridView and Tooltip_Label and keeps them stacked through the Resize handler;
    /// the collection's PropertyGrid back-reference points at this instance while it is bound.
    /// </summary>
    internal class PropertyGrid : UserControl
    {
        /// <summary>
        /// These are public, writable static fields; the constructor copies them into instance
        /// fields, so changing one affects only grids constructed afterwards.
        /// </summary>
        public static Color GRID_LINES_COLOR_DEFAULT = Color.FromArgb(241, 239, 226);
        public static Color HEADING_BACKCOLOR_DEFAULT = Color.FromArgb(241, 239, 226);
        public static Color HEADING_FORECOLOR_DEFAULT = Color.FromArgb(113, 111, 100);
        public static Color HEADING_DISABLED_FORECOLOR_DEFAULT = Color.FromArgb(128, 128, 128);
        public static Color DISABLED_FORECOLOR_DEFAULT = Color.FromArgb(128, 128, 128);

        /// <summary>
        /// current_value and cancel_change are passed by ref, so a handler can supply the browsed
        /// value or veto it; CustomBrowse_Click and the Lookup click path both raise this.
        /// </summary>
        internal delegate void PropertyBrowsingHandler(string property_id, ref string current_value, ref bool cancel_change);

        internal delegate void PropertyChangedHandler(string property_id, string new_value);

        /// <summary>
        /// new_value is passed by ref so a handler can rewrite it before it is stored; setting
        /// cancel_change makes the cell go back to previous_value.
        /// </summary>
        internal delegate void PropertyChangingHandler(string property_id, ref string new_value, string previous_value, ref bool cancel_change);

        /// <summary>
        /// cursor_position is what the current property's GetEditingControlCursorPosition reports
        /// for the editing control that raised the key event.
        /// </summary>
        internal delegate void PropertyKeyDownHandler(object sender, KeyEventArgs e, string property_id, int cursor_position);

        internal delegate void PropertyKeyPressHandler(object sender, KeyPressEventArgs e, string property_id, int cursor_position);

        internal delegate void PropertyKeyUpHandler(object sender, KeyEventArgs e, string property_id, int cursor_position);

        public event PropertyBrowsingHandler PropertyBrowsing;
        public event PropertyChangingHandler PropertyChanging;
        public event PropertyChangedHandler PropertyChanged;
        public event PropertyKeyDownHandler PropertyKeyDown;
        public event PropertyKeyPressHandler PropertyKeyPress;
        public event PropertyKeyUpHandler PropertyKeyUp;

        /// <summary>
        /// The icon column is inserted at 0 and then Name and Value are added, so these resolve to
        /// 0, 1 and 2; the fields are readonly, so column order is fixed once the constructor ends.
        /// </summary>
        private readonly int _iconColumnIndex;
        private readonly int _nameColumnIndex;
        private readonly int _valueColumnIndex;

        /// <summary>
        /// Never null once the constructor has run, because the Properties setter replaces null
        /// with an empty collection.
        /// </summary>
        private PropertyGridPropertyCollection _propertiesAndCategories;

        private Bitmap _enabledExpandBitmap;
        private Bitmap _enabledContractBitmap;
        private Bitmap _disabledExpandBitmap;
        private Bitmap _disabledContractBitmap;
        /// <summary>
        /// A shared 9x9 placeholder for rows that have no expand state; RedrawProperty compares
        /// cell values against it by reference.
        /// </summary>
        private readonly Bitmap _blankIcon = new Bitmap(9, 9);
        private Color _headingForeColour;
        private readonly Color _disabledHeadingForeColor;
        private Color _headingBackColour;
        private Color _gridLinesColour;
        private readonly Color _disabledForeColour;

        /// <summary>
        /// Four styles cloned from the grid default: enabled or disabled (grey fore colour) crossed
        /// with default or non-default value (bold font). RedrawProperty assigns these same objects
        /// to cells.
        /// </summary>
        private readonly DataGridViewCellStyle _enabledDefaultCellStyle;
        private readonly DataGridViewCellStyle _disabledDefaultCellStyle;
        private readonly DataGridViewCellStyle _enabledNonDefaultCellStyle;
        private readonly DataGridViewCellStyle _disabledNonDefaultCellStyle;

        /// <summary>
        /// Share of the control's height given to the grid; the description label gets the rest,
        /// but never less than one line of text.
        /// </summary>
        private decimal _gridHeightRatio;
        private bool _expandIconsDrawn;
        /// <summary>
        /// True while RedrawProperty writes icons, names and styles, so CellValueChanged returns at
        /// once instead of treating those writes as edits.
        /// </summary>
        private bool _redrawingProperty;
        /// <summary>
        /// True while RowsAdded fills new rows; CellValueChanged then neither raises events nor
        /// writes back to the property.
        /// </summary>
        private bool _addingRows;
        /// <summary>
        /// Nesting count from SuspendChangeEvents; PropertyChanging and PropertyChanged are raised
        /// only while it is zero.
        /// </summary>
        private int _changeSuspendCount;

        private readonly ILogger _logger;

        private IContainer components;
        private DoubleBufferedDataGridView Property_GridView;
        private Label Tooltip_Label;
        private ToolTip Property_ToolTip;

        public PropertyGrid()
        {
            try
            {
                // If the shared factory throws, the control falls back to a no-op logger so
                // construction still succeeds.
                _logger = LoggerFactory.Instance.CreateLogger("PropertyGrid");
            }
            catch
            {
                _logger = NullLogger.Instance;
            }

            InitializeComponent();

            // Without this, binding the BindingList would add a column for each bindable member of
            // the property items; the grid should have only the three columns built below.
            Property_GridView.AutoGenerateColumns = false;

            //ultimate way to handle errors snuffing the exceptions when edits are done to the grid with values that are not allowed by the combo box or editors
            //especially when grid is in a child form with modal (and inactive) behaviour
            Property_GridView.DataError += Property_GridView_DataError;

            _headingForeColour = HEADING_FORECOLOR_DEFAULT;
            _headingBackColour = HEADING_BACKCOLOR_DEFAULT;
            _disabledHeadingForeColor = HEADING_DISABLED_FORECOLOR_DEFAULT;
            _disabledForeColour = DISABLED_FORECOLOR_DEFAULT;
            _gridLinesColour = GRID_LINES_COLOR_DEFAULT;
            _gridHeightRatio = 0.8m;

            // SET UP THE PROPS GRID COLUMNS 
            var grdImgIcon = new DataGridViewImageColumn();
            // New cells in this column show the blank bitmap until RedrawProperty sets an expand
            // or contract icon.
            grdImgIcon.Image = _blankIcon;
            grdImgIcon.Name = "Expand";
            grdImgIcon.HeaderText = string.Empty;
            // 13 pixels wide to hold the 9x9 icons with a small margin; it cannot be resized or
            // sized automatically.
            grdImgIcon.Width = 13;
            grdImgIcon.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            // Painting this column in the heading colour makes it look like a margin that joins
            // the category heading rows.
            grdImgIcon.DefaultCellStyle.BackColor = _headingBackColour;
            grdImgIcon.Resizable = DataGridViewTriState.False;
            grdImgIcon.ReadOnly = true;

            Property_GridView.GridColor = _gridLinesColour;

            _iconColumnIndex = 0;
            // Inserted first so it sits at index 0; the Add calls below return 1 for Name and 2
            // for Value.
            Property_GridView.Columns.Insert(_iconColumnIndex, grdImgIcon);
            _nameColumnIndex = Property_GridView.Columns.Add("Name", string.Empty);
            ((DataGridViewColumn)Property_GridView.Columns[_nameColumnIndex]).ReadOnly = true;
            // Name and Value both fill the remaining width, so they share it equally.
            Property_GridView.Columns[_nameColumnIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _valueColumnIndex = Property_GridView.Columns.Add("Value", string.Empty);
            Property_GridView.Columns[_valueColumnIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            // Each style is a separate clone so the four can differ; UpdateCellStyles then sets
            // their fonts and disabled fore colours.
            _enabledDefaultCellStyle = (DataGridViewCellStyle)Property_GridView.DefaultCellStyle.Clone();
            _disabledDefaultCellStyle = (DataGridViewCellStyle)Property_GridView.DefaultCellStyle.Clone();
            _enabledNonDefaultCellStyle = (DataGridViewCellStyle)Property_GridView.DefaultCellStyle.Clone();
            _disabledNonDefaultCellStyle = (DataGridViewCellStyle)Property_GridView.DefaultCellStyle.Clone();
            UpdateCellStyles();

            // Built before any collection is bound, because adding rows leads to RedrawProperty,
            // which reads these icons through GetExpandIcon.
            ReDrawExpandIcons();

            // Going through the setter links the collection back to this grid and binds it to the
            // view.
            Properties = new PropertyGridPropertyCollection(_logger);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal PropertyGridPropertyCollection Properties
        {
            get => _propertiesAndCategories;
            set
            {
                // Commits an edit in progress before the data source is swapped, so the pending
                // value goes to the old collection, and clears the current cell so no editor stays
                // open on a row that is about to vanish.
                if (Property_GridView.IsCurrentCellInEditMode)
                {
                    Property_GridView.EndEdit(DataGridViewDataErrorContexts.Commit);
                    Property_GridView.CurrentCell = null;
                }

                if (_propertiesAndCategories != null)
                {
                    // Detaches the old collection so it stops reaching back into this grid.
                    _propertiesAndCategories.PropertyGrid = null;
                }

                _propertiesAndCategories = value ?? new PropertyGridPropertyCollection(_logger);
                _propertiesAndCategories.PropertyGrid = this;

                // Binding creates one row per item; the view's RowsAdded event then fills and
                // styles each new row.
                Property_GridView.DataSource = _propertiesAndCategories.BindingList;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AutoAddMissingCategories
        {
            // Reads and writes straight through to the bound collection; the setting is not kept
            // here, so replacing Properties means it must be set again.
            get => _propertiesAndCategories.AutoAddMissingCategories;
            set => _propertiesAndCategories.AutoAddMissingCategories = value;
        }

        //when swallowing the exception, may save the view from crashing completely on data errors
        private void Property_GridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Clearing ThrowException stops the grid from throwing or showing its default error
            // dialog for a value the cell cannot accept.
            e.ThrowException = false;
        }

        /// <summary>
        /// The expand and contract bitmaps and the blank icon are created and owned by this
        /// control, so they are disposed here along with the designer components (the tooltip).
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _enabledExpandBitmap?.Dispose();
                _enabledContractBitmap?.Dispose();
                _disabledExpandBitmap?.Dispose();
                _disabledContractBitmap?.Dispose();
                _blankIcon?.Dispose();
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fonts are rebuilt from the control's current Font; non-default values get the bold
        /// variant. Because RedrawProperty assigns these same style objects to cells, updating them
        /// here is how a font change reaches rows that already exist.
        /// </summary>
        private void UpdateCellStyles()
        {
            _disabledDefaultCellStyle.ForeColor = _disabledForeColour;
            _disabledNonDefaultCellStyle.ForeColor = _disabledForeColour;

            _enabledDefaultCellStyle.Font = new Font(Font, Font.Style);
            _disabledDefaultCellStyle.Font = new Font(Font, Font.Style);

            _enabledNonDefaultCellStyle.Font = new Font(Font, Font.Style | FontStyle.Bold);
            _disabledNonDefaultCellStyle.Font = new Font(Font, Font.Style | FontStyle.Bold);
        }

        /// <summary>
        /// This colour is the brush for heading text in the Paint handler; RedrawGrid invalidates
        /// the category rows so it shows.
        /// </summary>
        [Category("Appearance")]
        [Description("Gets or sets the background colour of the category headings")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color HeaderForeColour
        {
            get => _headingForeColour;
            set
            {
                // Skips the full redraw when the colour has not changed.
                if (!_headingForeColour.Equals(value))
                {
                    _headingForeColour = value;
                    RedrawGrid();
                }
            }
        }

        [Category("Appearance")]
        [Description("Gets or sets the background colour of the category headings")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color HeaderBackColour
        {
            get => _headingBackColour;
            set
            {
                if (!_headingBackColour.Equals(value))
                {
                    _headingBackColour = value;
                    // The icon column's default back colour is updated too, so the margin keeps
                    // matching the headings.
                    Property_GridView.Columns[_iconColumnIndex].DefaultCellStyle.BackColor = _headingBackColour;
                    for (var x = 0; x < PropertyCount; x++)
                    {
                        // Only category rows get the heading background; the row at x is the
                        // collection item at x.
                        if (_propertiesAndCategories[x].IsCategory)
                        {
                            Property_GridView.Rows[x].DefaultCellStyle.BackColor = _headingBackColour;
                        }
                    }
                }
            }
        }

        [Category("Appearance")]
        [Description("Gets or sets the colour of the grid lines")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color GridLinesColour
        {
            // No equality check here; setting the same colour just reassigns GridColor.
            get => _gridLinesColour;
            set
            {
                _gridLinesColour = value;
                Property_GridView.GridColor = _gridLinesColour;
            }
        }

        /// <summary>
        /// Read by Property_ToolTip_Popup; when false the hover popup on the label is cancelled and
        /// only the label text is shown.
        /// </summary>
        [Category("Appearance")]
        [Description("Gets or sets if the tooltip popup should be shown when hovering over the tooltip label")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowTooltipPopup { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal GridToTooltipRatio
        {
            // Changing the ratio reruns the Resize layout at once, so the split updates without
            // waiting for a resize.
            get => _gridHeightRatio;
            set
            {
                if (!value.Equals(_gridHeightRatio))
                {
                    _gridHeightRatio = value;
                    PropertyGrid_Resize(null, new EventArgs());
                }
            }
        }

        //code to replace missing expand symbols
        private void ReDrawExpandIcons()
        {
            // The icons are built once; a later call only rebuilds them after a failed attempt,
            // which left the flag false.
            if (_expandIconsDrawn)
            {
                return;
            }
            try
            {
                // The contract bitmaps are not drawn separately: each is cloned from its expand
                // bitmap part way through drawing.
                _enabledExpandBitmap = new Bitmap(9, 9);
                _enabledContractBitmap = null;
                _disabledExpandBitmap = new Bitmap(9, 9);
                _disabledContractBitmap = null;

                // DrawRectangle covers x to x+width inclusive, so an 8x8 rectangle outlines all
                // 9x9 pixels; the inner rectangle fills the white area inside that border.
                var outline_rect = new Rectangle(0, 0, 8, 8);
                var inner_rect = new Rectangle(1, 1, 7, 7);

                // Make the enabled icons.
                using (var gr = Graphics.FromImage(_enabledExpandBitmap))
                {
                    // The contract icon is cloned after the horizontal stroke but before the
                    // vertical one, so it is a minus box while the expand icon goes on to become a
                    // plus box.
                    using (var outline_pen = new Pen(Brushes.Black))
                    {
                        gr.DrawRectangle(outline_pen, outline_rect);
                        gr.FillRectangle(Brushes.White, inner_rect);
                        // Horizontal line.
                        gr.DrawLine(outline_pen, 2, 4, 6, 4);
                        // Make the contract icon.
                        _enabledContractBitmap = (Bitmap)_enabledExpandBitmap.Clone();
                        // Vertical line.
                        gr.DrawLine(outline_pen, 4, 2, 4, 6);
                    }
                }

                // Make the disabled icons.
                using (Graphics gr = Graphics.FromImage(_disabledExpandBitmap))
                {
                    // Same steps as the enabled set, in gray, giving the minus and plus icons used
                    // when the control is disabled.
                    using (var outline_pen = new Pen(Brushes.Gray))
                    {
                        gr.DrawRectangle(outline_pen, outline_rect);
                        gr.FillRectangle(Brushes.White, inner_rect);

                        // Horizontal line.
                        gr.DrawLine(outline_pen, 2, 4, 6, 4);

                        // Make the contract icon.
                        _disabledContractBitmap = (Bitmap)_disabledExpandBitmap.Clone();

                        // Vertical line.
                        gr.DrawLine(outline_pen, 4, 2, 4, 6);
                    }
                }
                _expandIconsDrawn = true;
            }
            catch
            {
                // On any drawing failure the flag stays false so ReDrawExpandIconsInternal can try
                // again; some bitmap fields may then be set and others null.
                _expandIconsDrawn = false;
            }
        }

        /// <summary>
        /// Measures "Xg" in the control's font to get a line height that includes ascenders and
        /// descenders. Reading Handle creates the window handle if it does not exist yet.
        /// </summary>
        private int GetMinimumToolTipHeight()
        {
            int h;
            using (var gr = Graphics.FromHwnd(Handle))
            {
                h = (int)gr.MeasureString("Xg", Font).Height;
            }
            return h;
        }

        private void PropertyGrid_Resize(object sender, EventArgs e)
        {
            var iGridHeight = GetMinimumToolTipHeight();
            // The label takes the larger of one text line and the ratio share. With a 329-pixel
            // client height and ratio 0.8 it is max(line, (int)65.8 = 65); the grid then gets 329
            // − (65 + 1) = 263 pixels and the label starts at 264.
            Tooltip_Label.Height = Math.Max(iGridHeight, (int)(ClientRectangle.Height * (1 - _gridHeightRatio)));
            Property_GridView.Width = Width;
            Tooltip_Label.Width = Width;
            Tooltip_Label.Top = ClientRectangle.Height - Tooltip_Label.Height;
            // The extra pixel keeps a one-pixel gap between the grid and the label.
            Property_GridView.Height = ClientRectangle.Height - (Tooltip_Label.Height + 1);
        }

        /// <summary>
        /// Linear search by Id, ignoring case under the invariant culture; stops at the first match
        /// and returns −1 when none matches. A null property_id throws, since Equals is called on
        /// it.
        /// </summary>
        private int IndexOf(string property_id)
        {
            var index = -1;
            for (int x = 0; x < PropertyCount && index < 0; x++)
            {
                if (property_id.Equals(_propertiesAndCategories[x].Id, StringComparison.InvariantCultureIgnoreCase))
                {
                    index = x;
                }
            }
            return index;
        }

        /// <summary>
        /// Out-of-range indices, including −1, return the shared PropertyGridPropertyBase.Empty
        /// item instead of throwing, so callers can read members without a range check.
        /// </summary>
        public IPropertyAndCategory this[int property_index] =>
            (property_index > -1) && (property_index < _propertiesAndCategories.Count)
                                  ? _propertiesAndCategories[property_index]
                                  : PropertyGridPropertyBase.Empty;

        /// <summary>
        /// Uses the same case-insensitive search as IndexOf and returns
        /// PropertyGridPropertyBase.Empty when the id is not found.
        /// </summary>
        public IPropertyAndCategory this[string property_id]
        {
            get
            {
                var index = IndexOf(property_id);
                return (index > -1) ? _propertiesAndCategories[index] : PropertyGridPropertyBase.Empty;
            }
        }

        public int PropertyCount => _propertiesAndCategories.Count;

        public void Clear()
        {
            _propertiesAndCategories.Clear();
        }

        public bool Contains(string property_id)
        {
            return _propertiesAndCategories.Contains(property_id);
        }

        public bool ContainsCategory(string category_id)
        {
            return _propertiesAndCategories.ContainsCategory(category_id);
        }

        /// <summary>
        /// Unlike Contains, which asks the collection, this uses this class's own case-insensitive
        /// IndexOf.
        /// </summary>
        public bool PropertyExists(string property_id)
        {
            return IndexOf(property_id) > -1;
        }

        internal bool DeleteProperty(string property_id)
        {
            return _propertiesAndCategories.DeleteProperty(property_id);
        }

        internal bool DeleteProperty(int property_index)
        {
            return _propertiesAndCategories.DeleteProperty(property_index);
        }

        internal bool DeleteCategory(string category_id)
        {
            return _propertiesAndCategories.DeleteCategory(category_id);
        }

        public void HideCategoryIfEmpty(string category_id)
        {
            // Hides the category when none of the items whose ParentId matches it (ignoring case
            // under the current culture) is visible. Any is false on an empty sequence, so a
            // category with no children at all is hidden too.
            if (!_propertiesAndCategories.Where(x => x.ParentId.Equals(category_id, StringComparison.CurrentCultureIgnoreCase)).Any(x => x.Visible))
            {
                _propertiesAndCategories[category_id].Visible = false;
            }
        }

        public int AddTextProperty(string property_id, string parent_id, string property_description, string property_value, string default_value, TextBoxValidations validation_type = TextBoxValidations.None, string display_name = "")
        {
            // Each of these Add… helpers passes true for visible and enabled and returns whatever
            // index the collection reports for the new item.
            return _propertiesAndCategories.AddTextProperty(property_id, parent_id, property_description, property_value, default_value, validation_type, display_name, true, true);
        }

        public int AddPasswordProperty(string property_id, string parent_id, string property_description, string property_value, string default_value, string display_name = "")
        {
            return _propertiesAndCategories.AddPasswordProperty(property_id, parent_id, property_description, property_value, default_value, display_name, true, true);
        }

        public int AddBrowsableProperty(string property_id, string parent_id, string property_description, string property_value, string default_value, PropertyBrowseButtons browse_type, bool is_locked, string display_name = "")
        {
            return _propertiesAndCategories.AddBrowsableProperty(property_id, parent_id, property_description, property_value, default_value, browse_type, is_locked, display_name, true, true);
        }

        public int AddLookupProperty(string property_id, string parent_id, string property_description, string property_value, IList<string> lookup_values, string default_value, bool is_locked, string display_name = "")
        {
            return _propertiesAndCategories.AddLookupProperty(property_id, parent_id, property_description, property_value, lookup_values, default_value, is_locked, display_name, true, true);
        }

        public int AddCheckBoxProperty(string property_id, string parent_id, string property_description, bool property_value, bool checked_by_default, string checked_value = "true", string unchecked_value = "false", string display_name = "")
        {
            return _propertiesAndCategories.AddCheckBoxProperty(property_id, parent_id, property_description, property_value, checked_by_default, checked_value, unchecked_value, display_name, true, true);
        }

        public int AddProperty(string property_id, string parent_id, string property_description, string property_value, string default_value, string[] value_list, string checked_value, string unchecked_value, PropertyEditors property_editor, TextBoxValidations textbox_validation_type,
                               PropertyBrowseButtons browse_type, string display_name, bool is_locked, bool is_visible = true, bool is_enabled = true)
        {
            // Chooses the collection method from the editor kind; an editor not listed in this
            // switch falls through to a plain text property.
            switch (property_editor)
            {
                case PropertyEditors.CheckBox:
                    // The check box takes booleans, so the strings are compared with
                    // checked_value: for example "yes" with checked_value "yes" gives true, and
                    // any other string, including differently cased text, gives false.
                    return _propertiesAndCategories.AddCheckBoxProperty(property_id, parent_id, property_description, property_value == checked_value, default_value == checked_value, checked_value, unchecked_value, display_name, is_visible, is_enabled);
                case PropertyEditors.Combo:
                    return _propertiesAndCategories.AddLookupProperty(property_id, parent_id, property_description, property_value, value_list, default_value, is_locked, display_name, is_visible, is_enabled);
                case PropertyEditors.Password:
                    return _propertiesAndCategories.AddPasswordProperty(property_id, parent_id, property_description, property_value, default_value, display_name, is_visible, is_enabled);
                case PropertyEditors.Browsable:
                    return _propertiesAndCategories.AddBrowsableProperty(property_id, parent_id, property_description, property_value, default_value, browse_type, is_locked, display_name, is_visible, is_enabled);
            }
            return _propertiesAndCategories.AddTextProperty(property_id, parent_id, property_description, property_value, default_value, textbox_validation_type, display_name, is_visible, is_enabled);
        }

        public int AddCategory(string category_id, string category_description, string display_name = "")
        {
            return _propertiesAndCategories.AddCategory(category_id, category_description, display_name, true, true);
        }

        /// <summary>
        /// An expanded row shows the contract (minus) icon and a collapsed row shows the expand
        /// (plus) icon; the gray set is chosen from the control's Enabled state only, not the
        /// property's.
        /// </summary>
        private Bitmap GetExpandIcon(bool is_expanded)
        {
            if (Enabled)
            {
                return is_expanded ? _enabledContractBitmap : _enabledExpandBitmap;
            }
            return is_expanded ? _disabledContractBitmap : _disabledExpandBitmap;
        }

        internal void CustomBrowse_Click(object sender, ref string value, ref bool cancel_browse)
        {
            // Commits the open edit first so the browsing handler gets the typed text in value
            // rather than a stale one.
            Property_GridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            // The sender must be a DataGridViewCell; its row index is used as the collection index
            // to find the property id.
            var property_id = _propertiesAndCategories[((DataGridViewCell)sender).RowIndex].Id;
            RaisePropertyBrowsing(property_id, ref value, ref cancel_browse);
        }

        private void RaisePropertyBrowsing(string property_id, ref string value, ref bool cancel)
        {
            PropertyBrowsing?.Invoke(property_id, ref value, ref cancel);
        }

        /// <summary>
        /// Category rows are drawn over the grid's own output: a heading-coloured band across the
        /// name and value columns, the display name, and a dashed focus box when the row is
        /// current. Any exception while painting is swallowed, so nothing is drawn for the rest of
        /// that pass.
        /// </summary>
        private void Property_GridView_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var need_clip = false;
                Rectangle orig_clip = new Rectangle();
                var focus_rect = new Rectangle();
                using (var headingBrush = new SolidBrush(_headingForeColour))
                using (var headingDisabledBrush = new SolidBrush(_disabledHeadingForeColor))
                using (var headingBackBrush = new SolidBrush(_headingBackColour))
                using (var sf = new StringFormat())
                {
                    sf.LineAlignment = StringAlignment.Center;
                    sf.Trimming = StringTrimming.EllipsisWord;
                    sf.FormatFlags |= StringFormatFlags.NoWrap;

                    // Every row is visited; the row at i is taken to be the collection item at i.
                    for (var i = 0; i < Property_GridView.Rows.Count; i++)
                    {
                        if (_propertiesAndCategories[i].IsCategory)
                        {
                            // Save the location and size.
                            var row_rect = Property_GridView.GetRowDisplayRectangle(i, true);

                            // SKIP RECTANGLES WITH HEIGHT 0
                            if (row_rect.Height > 0)
                            {
                                // With cutOverflow true, a row partly scrolled out of view yields
                                // a shorter rectangle. In that case drawing is clipped to the
                                // visible part and the rectangle is grown back to full height, so
                                // the text stays centred where it would be on the whole row.
                                if (row_rect.Height != Property_GridView.Rows[i].Height)
                                {
                                    need_clip = true;
                                    orig_clip = e.ClipRectangle;
                                    e.Graphics.SetClip(row_rect);
                                    row_rect.Height = Property_GridView.Rows[i].Height;
                                }
                                else
                                {
                                    need_clip = false;
                                }

                                SolidBrush b;
                                // A disabled category draws its text with the disabled heading
                                // brush; the band colour does not change.
                                if (_propertiesAndCategories[i].Enabled)
                                {
                                    b = headingBrush;
                                }
                                else
                                {
                                    b = headingDisabledBrush;
                                }

                                // Space for the icon column in this row and don't overlap the row below.
                                row_rect.X += Property_GridView.Columns[_iconColumnIndex].Width;
                                // The band starts after the icon column and stops one pixel short
                                // on the right and bottom, so the grid lines stay visible.
                                row_rect.Width -= Property_GridView.Columns[_iconColumnIndex].Width + 1;
                                row_rect.Height -= 1;

                                // Save this one for the focus rectangle.
                                if (Property_GridView.CurrentCell != null && Property_GridView.CurrentCell.RowIndex == i)
                                {
                                    // Captured before the one-pixel inset below, so the focus box
                                    // lines up with the band rather than the text.
                                    focus_rect = row_rect;
                                }

                                // Draw the heading's background.
                                e.Graphics.FillRectangle(headingBackBrush, row_rect);

                                // Space for the row's left border.
                                row_rect.X += 1;
                                // Moves the text one pixel in to clear the row's left grid line.
                                row_rect.Width -= 1;

                                // Uses the name cell's inherited font; RedrawProperty assigns no
                                // name style to category rows, so this is the grid's font.
                                e.Graphics.DrawString(_propertiesAndCategories[i].DisplayName,
                                    Property_GridView[_nameColumnIndex, i].InheritedStyle.Font,
                                    b, row_rect, sf);

                                // Draw a focus rect.
                                if (Property_GridView.CurrentCell != null && Property_GridView.CurrentCell.RowIndex == i)
                                {
                                    // The focus box uses the control's fore colour with a dashed
                                    // pen.
                                    using (var focus_pen = new Pen(ForeColor))
                                    {
                                        focus_pen.DashStyle = DashStyle.Dash;
                                        e.Graphics.DrawRectangle(focus_pen, focus_rect);
                                    }
                                }
                                if (need_clip)
                                {
                                    // Restores the clip saved before this row so later headings
                                    // are not cut to this row's visible part.
                                    e.Graphics.SetClip(orig_clip);
                                    need_clip = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The do-while always redraws the starting row, even when it is a category, then moves on.
        /// With stop_at_category_end true it stops before the next category: for rows [CatA, p1,
        /// p2, CatB, p3], starting at 0 redraws 0, 1 and 2, and starting at 1 redraws 1 and 2. With
        /// false it runs to the end.
        /// </summary>
        private void RedrawProperties(int property_index, bool stop_at_category_end)
        {
            do
            {
                RedrawProperty(property_index);
                ++property_index;
            }
            while (property_index < _propertiesAndCategories.Count &&
                (!_propertiesAndCategories[property_index].IsCategory || !stop_at_category_end));
        }

        /// <summary>
        /// Used when something changes that can affect the rows after the given one within its
        /// section, such as expanding, hiding or enabling it.
        /// </summary>
        private void RedrawCategoryPart(int property_index)
        {
            RedrawProperties(property_index, true);
        }

        private void RedrawGrid()
        {
            // Needed because the do-while would read row 0 of an empty collection.
            if (PropertyCount > 0)
            {
                RedrawProperties(0, false);
            }
        }

        private void RedrawProperty(int property_index)
        {
            // The flag stops CellValueChanged from treating the icon, name and style updates made
            // here as user edits.
            _redrawingProperty = true;
            // Errors are logged and not thrown; the finally block always clears the flag, so a
            // failed redraw does not leave later edits ignored.
            try
            {
                // If the item is not a PropertyGridPropertyBase, prop is null and the resulting
                // exception goes to the catch block.
                var prop = _propertiesAndCategories[property_index] as PropertyGridPropertyBase;

                // Parent visibility is read from the parent's grid row, so a parent has to be
                // redrawn before its children; redrawing in row order gives this when parents come
                // before their children.
                var show_row = prop.Visible && ParentIsExpandedAndVisible(prop);
                // The current cell is cleared before its row is hidden, since the grid does not
                // allow the row holding the current cell to be made invisible.
                if (Property_GridView.CurrentRow != null && Property_GridView.CurrentRow.Index == property_index && !show_row)
                {
                    Property_GridView.CurrentCell = null;
                }
                Property_GridView.Rows[property_index].Visible = show_row;

                // Categories always show an expand or contract icon; other parents show one only
                // while at least one child is visible.
                if (prop.IsCategory || (prop.IsParent && ParentHasVisibleChildren(prop)))
                {
                    Property_GridView[_iconColumnIndex, property_index].Value = GetExpandIcon(prop.Expanded);
                }
                else if (Property_GridView[_iconColumnIndex, property_index].Value != _blankIcon)
                {
                    // Assigning only when the value differs avoids a needless cell change on rows
                    // that already show the blank icon.
                    Property_GridView[_iconColumnIndex, property_index].Value = _blankIcon;
                }

                // The effective state combines the control, the property and the nearest category
                // above the row; any one of them being disabled disables the row.
                var enabled = Enabled && prop.Enabled && ParentCategoryIsEnabled(property_index);

                if (prop.IsCategory)
                {
                    //enable/disable handled at repaint event for a category
                    Property_GridView.InvalidateRow(property_index);
                }
                else
                {
                    Property_GridView[_nameColumnIndex, property_index].Value = prop.DisplayName;
                    // The value cell is read-only whenever the effective state is disabled.
                    Property_GridView[_valueColumnIndex, property_index].ReadOnly = !enabled;
                    if (enabled)
                    {
                        Property_GridView[_nameColumnIndex, property_index].Style = _enabledDefaultCellStyle;
                        // Ordinal string comparison decides the weight: with default "10", a value
                        // of "10" is shown normal and "12" bold, as a non-default value.
                        if (prop.Value == prop.DefaultValue)
                        {
                            Property_GridView[_valueColumnIndex, property_index].Style = _enabledDefaultCellStyle;
                        }
                        else
                        {
                            Property_GridView[_valueColumnIndex, property_index].Style = _enabledNonDefaultCellStyle;
                        }
                    }
                    else
                    {
                        Property_GridView[_nameColumnIndex, property_index].Style = _disabledDefaultCellStyle;
                        if (prop.Value == prop.DefaultValue)
                        {
                            Property_GridView[_valueColumnIndex, property_index].Style = _disabledDefaultCellStyle;
                        }
                        else
                        {
                            Property_GridView[_valueColumnIndex, property_index].Style = _disabledNonDefaultCellStyle;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                _redrawingProperty = false;
            }
        }

        /// <summary>
        /// Calls nest: each suspend needs a matching ResumeChangeEvents before events are raised
        /// again.
        /// </summary>
        public void SuspendChangeEvents()
        {
            ++_changeSuspendCount;
        }

        public void ResumeChangeEvents()
        {
            // The count never goes below zero, so extra resumes are harmless.
            if (_changeSuspendCount > 0)
            {
                --_changeSuspendCount;
            }
        }

        private bool ParentCategoryIsEnabled(int property_index)
        {
            var category_index = GetParentCategoryIndex(property_index);
            // A property with no category above it counts as enabled.
            return category_index > -1 ? _propertiesAndCategories[category_index].Enabled : true;
        }

        private int GetParentCategoryIndex(int property_index)
        {
            // The walk starts at the given row itself, so a category row returns its own index.
            // For [CatA, p1, p2], index 2 gives 0; for rows before any category the result is −1.
            var index = property_index;
            var is_category = false;
            while (index > -1 && !is_category)
            {
                is_category = _propertiesAndCategories[index].IsCategory;
                if (!is_category)
                {
                    --index;
                }
            }
            return index;
        }

        //get the category property name for the property name passed in
        internal string GetCategoryForProperty(string property_id)
        {
            // The category is found by row position, the nearest category above, not from
            // ParentId; the result is empty when the id is unknown or no category lies above it.
            var cat_name = string.Empty;
            var index = IndexOf(property_id);
            if (index > -1)
            {
                var cat_index = GetParentCategoryIndex(index);
                if (cat_index > -1)
                {
                    cat_name = _propertiesAndCategories[cat_index].Id;
                }
            }
            return cat_name;
        }

        private bool ParentIsExpandedAndVisible(PropertyGridPropertyBase child_property)
        {
            // Items without a ParentId, or whose ParentId matches no row, count as having a
            // visible, expanded parent.
            var expanded_and_visible = true;
            if (!string.IsNullOrEmpty(child_property.ParentId))
            {
                var parent_index = IndexOf(child_property.ParentId);
                if (parent_index > -1)
                {
                    // Checks only the immediate parent, but that parent's row visibility already
                    // reflects its own ancestors under the same rule.
                    expanded_and_visible = Property_GridView.Rows[parent_index].Visible && _propertiesAndCategories[parent_index].Expanded;
                }
            }
            return expanded_and_visible;
        }

        private bool ParentHasVisibleChildren(PropertyGridPropertyBase parent)
        {
            // The non-short-circuit & means ParentId.Equals is evaluated for each item that is
            // checked, not only for visible ones.
            return _propertiesAndCategories.Any(child => child.Visible & child.ParentId.Equals(parent.Id, StringComparison.CurrentCultureIgnoreCase));
        }

        private void PropertyGrid_FontChanged(object sender, EventArgs e)
        {
            // Rebuilds the style fonts, resizes rows to the new text height, then reruns layout
            // because the label's minimum height depends on the font.
            UpdateCellStyles();
            Property_GridView.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders);
            PropertyGrid_Resize(sender, e);
        }

        private void PropertyGrid_EnabledChanged(object sender, EventArgs e)
        {
            // Redrawing switches the icons to the matching set and updates the read-only state and
            // styles of all rows.
            Tooltip_Label.Enabled = Enabled;
            RedrawGrid();
        }

        /// <summary>
        /// Lets SetColumnIndex be posted through BeginInvoke with its column argument.
        /// </summary>
        private delegate void ColumnIndexSetter(int column_index);

        private void Property_GridView_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Only entering the icon column is handled; entering other cells needs no extra action
            // here.
            if (e.ColumnIndex == _iconColumnIndex)
            {
                var prop = _propertiesAndCategories[e.RowIndex] as PropertyGridPropertyBase;

                // Expand or collapse the category.
                if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left)
                {
                    // Only a left-button click on the same icon cell toggles expansion; entering
                    // the column by keyboard or by a click on another cell does not, which the hit
                    // test on the current mouse position checks.
                    if (prop.IsCategory || prop.IsParent)
                    {
                        var p = Property_GridView.PointToClient(Control.MousePosition);
                        if (e.RowIndex == Property_GridView.HitTest(p.X, p.Y).RowIndex &&
                            _iconColumnIndex == Property_GridView.HitTest(p.X, p.Y).ColumnIndex)
                        {
                            // The back-reference is detached while Expanded flips, so the property
                            // cannot report the change back through it; the section is redrawn
                            // explicitly on the next step instead.
                            prop.PropertyGrid = null;
                            prop.Expanded = !prop.Expanded;
                            prop.PropertyGrid = this;
                            RedrawCategoryPart(e.RowIndex);
                        }
                    }
                }

                // Move to the value cell if can
                var setter = new ColumnIndexSetter(SetColumnIndex);
                // The current cell cannot be changed from inside CellEnter, so the move is posted
                // to run after the handler returns; it moves one column right, off the icon
                // column.
                Property_GridView.BeginInvoke(setter, new object[] { e.ColumnIndex + 1 });
            }
        }

        private void SetColumnIndex(int column_index)
        {
            // Does nothing when there is no current row, which happens after the current cell has
            // been cleared.
            if (Property_GridView.CurrentRow != null) Property_GridView.CurrentCell = Property_GridView.CurrentRow.Cells[column_index];
        }

        private void Property_GridView_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Guards against a row index the collection does not have.
            if (e.RowIndex < PropertyCount)
            {
                // The description goes to both the label and its hover tooltip.
                Tooltip_Label.Text = _propertiesAndCategories[e.RowIndex].Description;
                Property_ToolTip.SetToolTip(Tooltip_Label, Tooltip_Label.Text);

                if (_propertiesAndCategories[e.RowIndex].IsCategory)
                {
                    // Force redraw so that heading background colour is correct for the row being exited
                    Property_GridView.InvalidateRow(e.RowIndex);
                }
            }
        }

        private void Property_GridView_KeyDown(object sender, KeyEventArgs e)
        {
            // Runs only when the grid is not empty, another handler has not already taken the key,
            // and a cell is current.
            if (PropertyCount > 0 && !e.Handled && Property_GridView.CurrentCell != null)
            {
                var row_index = Property_GridView.CurrentCell.RowIndex;
                var prop = _propertiesAndCategories[row_index] as PropertyGridPropertyBase;

                // Both the icon and the name column count as the name side here.
                var isOnNameCell = Property_GridView.CurrentCell.ColumnIndex != _valueColumnIndex;

                //On the value column only categories are expanded / contracted here
                if (isOnNameCell || prop.IsCategory)
                {
                    // Enter toggles a category or parent row, or moves a leaf property to its
                    // value cell.
                    if (e.KeyCode == Keys.Enter)
                    {
                        if (prop.IsCategory || prop.IsParent)
                        {
                            prop.PropertyGrid = null;
                            prop.Expanded = !prop.Expanded;
                            prop.PropertyGrid = this;
                            RedrawCategoryPart(row_index);
                        }
                        else
                        {
                            SetColumnIndex(_valueColumnIndex);
                        }
                        // Marking the key handled stops the grid from also acting on Enter.
                        e.Handled = true;
                    }
                }
            }
        }

        private void Property_GridView_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            // Repainting the category row being left removes its dashed focus box.
            if (e.RowIndex < PropertyCount && _propertiesAndCategories[e.RowIndex].IsCategory)
            {
                Property_GridView.InvalidateRow(e.RowIndex);
            }
        }

        private void Property_GridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (PropertyCount > 0)
            {
                var prop = _propertiesAndCategories[e.RowIndex] as PropertyGridPropertyBase;

                // Allow select of value cell for categories
                if (e.ColumnIndex != _valueColumnIndex || prop.IsCategory)
                {
                    // Double-click toggles a category or parent, or moves a leaf property to its
                    // value cell, using the same detach-toggle-redraw steps as the icon click.
                    if (prop.IsCategory || prop.IsParent)
                    {
                        prop.PropertyGrid = null;
                        prop.Expanded = !prop.Expanded;
                        prop.PropertyGrid = this;
                        RedrawCategoryPart(e.RowIndex);
                    }
                    else
                    {
                        SetColumnIndex(_valueColumnIndex);
                    }
                }
            }
        }

        private void Property_GridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Writes made by RedrawProperty are not edits.
            if (_redrawingProperty)
            {
                return;
            }
            var cancel = false;

            // Only changes in the value column of a real row are processed; for other columns the
            // row is still redrawn below.
            if ((e.RowIndex < PropertyCount) && (e.ColumnIndex == _valueColumnIndex))
            {
                // A null cell value is treated as an empty string.
                var new_value = Property_GridView[e.ColumnIndex, e.RowIndex].Value?.ToString() ?? string.Empty;
                //added condition to not process these events during loading datasource with new rows

                if (!_addingRows)
                {
                    // During RowsAdded the property already holds the value, so nothing is raised
                    // or stored; the cell is only normalised below.
                    var prop = _propertiesAndCategories[e.RowIndex] as PropertyGridPropertyBase;

                    // PropertyChanging is skipped while events are suspended, but the value is
                    // still stored.
                    if (PropertyChanging != null && _changeSuspendCount == 0)
                    {
                        PropertyChanging?.Invoke(prop.Id, ref new_value, prop.Value, ref cancel);
                    }
                    if (cancel)
                    {
                        // On cancel the property's current value is written back into the cell by
                        // the comparison below.
                        new_value = prop.Value;
                    }
                    else
                    {
                        // The back-reference is detached while storing, so the property setter
                        // cannot call SetPropertyRowValue and rewrite this cell from inside this
                        // handler.
                        prop.PropertyGrid = null;
                        prop.Value = new_value;
                        prop.PropertyGrid = this;
                    }
                }

                // Writes back when a handler changed or cancelled the value. That write raises
                // CellValueChanged again, so the nested call runs the same steps with the new cell
                // text, including a second PropertyChanging.
                if ((Property_GridView[e.ColumnIndex, e.RowIndex].Value?.ToString() ?? string.Empty) != new_value)
                {
                    Property_GridView[e.ColumnIndex, e.RowIndex].Value = new_value;
                }
            }

            if (!cancel)
            {
                // Redrawing updates the bold or normal style now that the value may differ from
                // its default.
                RedrawProperty(e.RowIndex);
                if (PropertyChanged != null && !_addingRows && _changeSuspendCount == 0)
                {
                    IPropertyAndCategory prop = _propertiesAndCategories[e.RowIndex];
                    // Reports the value as stored on the property, which can differ from what was
                    // typed if a PropertyChanging handler rewrote it.
                    PropertyChanged?.Invoke(prop.Id, prop.Value);
                }
            }
        }

        //this wierd bit of code enables a way to handle key events on the actual edit control rather than just on the grid
        //that currently stil experiences bubbling of key presses that it doesn't know the current control state when comtaining a editing control
        //as there is not a way to simply traverse the editor controls.. this is the quickest way to handle key presses on the editing control
        //and allows the allow for only those events to be gathered from the keyboard

        private void PropertyGridCell_KeyDown(object sender, KeyEventArgs e)
        {
            // The property is looked up through the current row, so these handlers assume a row is
            // current while an editor has focus.
            var Prop = _propertiesAndCategories[Property_GridView.CurrentRow.Index] as PropertyGridPropertyBase;
            if (Prop != null)
            {
                OnPropertyKeyDown(e, Prop.GetEditingControlCursorPosition(sender));
            }
        }

        private void PropertyGridCell_KeyPress(object sender, KeyPressEventArgs e)
        {
            var Prop = _propertiesAndCategories[Property_GridView.CurrentRow.Index] as PropertyGridPropertyBase;
            if (Prop != null)
            {
                OnPropertyKeyPress(e, Prop.GetEditingControlCursorPosition(sender));
                // The public event is raised first, then the property's own key press handling
                // runs with the same arguments.
                Prop.OnEditorKeyPress(sender, e);
            }
        }

        private void PropertyGridCell_KeyUp(object sender, KeyEventArgs e)
        {
            // Key-up follows the same path as key-down: the current row's property supplies the
            // editor cursor position.
            var Prop = _propertiesAndCategories[Property_GridView.CurrentRow.Index] as PropertyGridPropertyBase;
            if (Prop != null)
            {
                OnPropertyKeyUp(e, Prop.GetEditingControlCursorPosition(sender));
            }
        }

        /// <summary>
        /// Raised only while a handler is attached; the property id again comes from the current
        /// row.
        /// </summary>
        protected virtual void OnPropertyKeyDown(KeyEventArgs e, int cursor_position)
        {
            if (PropertyKeyDown != null)
            {
                PropertyKeyDown?.Invoke(this, e, _propertiesAndCategories[Property_GridView.CurrentRow.Index].Id, cursor_position);
            }
        }

        protected virtual void OnPropertyKeyPress(KeyPressEventArgs e, int cursor_position)
        {
            if (PropertyKeyPress != null)
            {
                PropertyKeyPress?.Invoke(this, e, _propertiesAndCategories[Property_GridView.CurrentRow.Index].Id, cursor_position);
            }
        }

        protected virtual void OnPropertyKeyUp(KeyEventArgs e, int cursor_position)
        {
            if (PropertyKeyUp != null)
            {
                PropertyKeyUp?.Invoke(this, e, _propertiesAndCategories[Property_GridView.CurrentRow.Index].Id, cursor_position);
            }
        }

        // add keyboard eventhandlers for the values editing controls
        private void Property_GridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // makes sure no duplicates are added
            e.Control.KeyDown -= PropertyGridCell_KeyDown;
            // The grid reuses editing controls across cells, so each handler is removed before it
            // is added to keep one subscription per control.
            e.Control.KeyPress -= PropertyGridCell_KeyPress;
            e.Control.KeyUp -= PropertyGridCell_KeyUp;
            e.Control.KeyDown += PropertyGridCell_KeyDown;
            e.Control.KeyPress += PropertyGridCell_KeyPress;
            e.Control.KeyUp += PropertyGridCell_KeyUp;

            // must handle the selection changed as well (if edit control is a combobox)
            var cb = Property_GridView.EditingControl as ComboBox;
            // A ComboBox editor also gets SelectionChangeCommitted, so a pick from the list is
            // stored at once instead of when the cell is left.
            if (cb != null)
            {
                cb.SelectionChangeCommitted -= editing_combobox_SelectionChangeCommitted;
                cb.SelectionChangeCommitted += editing_combobox_SelectionChangeCommitted;
                // The combo uses the grid's default back colour instead of the cell's style.
                e.CellStyle.BackColor = Property_GridView.DefaultCellStyle.BackColor;
            }
        }

        // must handle the selection changed as well (if edit control is a combobox)
        private void editing_combobox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb != null)
            {
                // Unbound combos give their text and bound ones their SelectedValue; setting the
                // cell value raises CellValueChanged, which runs the usual changing and changed
                // path.
                Property_GridView.CurrentCell.Value = cb.DataSource == null ? cb.Text : cb.SelectedValue;
            }
        }

        private void Property_GridView_Scroll(object sender, ScrollEventArgs e)
        {
            // Repaints this control on every scroll step.
            Invalidate();
        }

        private void Property_GridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Shortcut handling for checkbox value changes.
            if (Property_GridView.IsCurrentCellDirty)
            {
                if (Property_GridView.CurrentCell is DataGridViewCheckBoxCell)
                {
                    // A check box cell only raises CellValueChanged once its edit is committed, so
                    // committing as soon as it turns dirty reports each click at once.
                    Property_GridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
        }

        /// <summary>
        /// The popup is cancelled unless ShowTooltipPopup is on and the tooltip belongs to the
        /// description label.
        /// </summary>
        private void Property_ToolTip_Popup(object sender, PopupEventArgs e)
        {
            // Do not show the tooltip.
            if (!ShowTooltipPopup || !ReferenceEquals(e.AssociatedControl, Tooltip_Label))
            {
                e.Cancel = true;
            }
        }

        private void Property_GridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // While this flag is set, the cell writes made while filling rows do not raise events
            // or store values on the properties.
            _addingRows = true;

            try
            {
                var m = 0;
                var i = e.RowIndex;

                // Visits e.RowCount rows starting at e.RowIndex; rows whose bound item is not a
                // PropertyGridPropertyBase are skipped.
                while (m < e.RowCount)
                {
                    var row = Property_GridView.Rows[i];
                    if (row.DataBoundItem is PropertyGridPropertyBase item)
                    {
                        ApplyPropertyValuesToRow(item, row);
                    }
                    m++;
                    i++;
                }
            }
            finally
            {
                _addingRows = false;
            }

        }

        internal void ApplyPropertyValues(PropertyGridPropertyBase property)
        {
            try
            {
                // Finds the row through the collection's IndexOf; a property that is not in the
                // collection is ignored.
                var row_index = _propertiesAndCategories.IndexOf(property);
                if (row_index > -1)
                {
                    ApplyPropertyValuesToRow(property, Property_GridView.Rows[row_index]);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void ApplyPropertyValuesToRow(PropertyGridPropertyBase property, DataGridViewRow row)
        {
            // Category rows just get the heading background and become read-only; their text is
            // painted by the Paint handler.
            if (property.IsCategory)
            {
                row.DefaultCellStyle.BackColor = _headingBackColour;
                row.ReadOnly = true;
            }
            else
            {
                row.Cells[_nameColumnIndex].Value = property.DisplayName;
                var cell = Property_GridView[_valueColumnIndex, row.Index];
                // The cell is passed by ref, so the property can hand back a different cell object
                // to suit its editor; that object is then passed to ReplaceCell for this row's
                // value column.
                property.ApplyValuesToCell(ref cell);
                // Combo box support.
                Property_GridView.ReplaceCell(_valueColumnIndex, row.Index, cell);
                // The value is set after the replacement so it lands in the cell that is now in
                // the grid.
                row.Cells[_valueColumnIndex].Value = property.Value;
            }
            // Redraws the row before its height is fitted, so the fit uses the style just applied,
            // then resizes the row to its contents.
            RedrawProperty(row.Index);
            // Auto Resize Row Height to fit smallest font
            Property_GridView.AutoResizeRow(row.Index, DataGridViewAutoSizeRowMode.AllCellsExceptHeader);
        }

        internal void SetPropertyRowDisplayName(PropertyGridPropertyBase property)
        {
            var row_index = _propertiesAndCategories.IndexOf(property);

            // A category's name is painted, so its section is redrawn; a plain property needs only
            // its own row redrawn.
            if (property.IsCategory)
            {
                RedrawCategoryPart(row_index);
            }
            else
            {
                RedrawProperty(row_index);
            }
        }

        internal void SetPropertyRowEnabled(PropertyGridPropertyBase property)
        {
            var row_index = _propertiesAndCategories.IndexOf(property);

            // A category's enabled state feeds ParentCategoryIsEnabled for every row in its
            // section, so the whole section is redrawn.
            if (property.IsCategory)
            {
                RedrawCategoryPart(row_index);
            }
            else
            {
                RedrawProperty(row_index);
            }
        }

        internal void SetPropertyRowLocked(PropertyGridPropertyBase property)
        {
            var row_index = _propertiesAndCategories.IndexOf(property);

            // Applies only to text editors; RedrawProperty later sets ReadOnly again from the
            // enabled state alone.
            if (row_index > -1 && property.Editor == PropertyEditors.Text)
            {
                Property_GridView[_valueColumnIndex, row_index].ReadOnly = property.Locked;
            }
        }

        internal void SetPropertyRowValue(PropertyGridPropertyBase property)
        {
            var row_index = _propertiesAndCategories.IndexOf(property);

            if (property.IsCategory)
            {
                RedrawCategoryPart(row_index);
            }
            else
            {
                // Setting the cell raises CellValueChanged, so a value set in code takes the same
                // changing and changed path as a user edit unless events are suspended.
                Property_GridView[_valueColumnIndex, row_index].Value = property.Value;
                // An open editor shows its own copy of the text, so when this cell is being edited
                // the editor is updated too; a failure there is only logged.
                if (Property_GridView.CurrentCell == Property_GridView[_valueColumnIndex, row_index] &&
                    Property_GridView.CurrentCell.IsInEditMode && Property_GridView.EditingControl != null)
                {
                    try
                    {
                        Property_GridView.EditingControl.Text = property.Value;
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("{ex}", ex);
                    }
                }
            }
        }

        internal void SetPropertyRowVisible(PropertyGridPropertyBase property)
        {
            var row_index = _propertiesAndCategories.IndexOf(property);

            if (row_index > -1)
            {
                // Redrawing starts from the parent when there is one, because a child's visibility
                // changes whether the parent shows an expand icon. For example, hiding the only
                // visible child of a parent makes that parent show the blank icon.
                if (!string.IsNullOrEmpty(property.ParentId))
                {
                    var parent_index = IndexOf(property.ParentId);
                    if (parent_index > -1)
                    {
                        row_index = parent_index;
                    }
                }
                RedrawCategoryPart(row_index);
            }
        }

        internal void SetPropertyRowExpanded(PropertyGridPropertyBase property)
        {
            var row_index = _propertiesAndCategories.IndexOf(property);

            // Redraws the row and everything after it up to the next category, since expanding or
            // collapsing shows or hides those rows.
            if (row_index > -1)
            {
                RedrawCategoryPart(row_index);
            }
        }

        /// <summary>
        /// The internal wrappers below expose the private redraw steps and the tooltip reset to the
        /// other classes in this assembly.
        /// </summary>
        internal void RedrawPropertiesInternal(int property_index, bool stop_at_category_end)
        {
            RedrawProperties(property_index, stop_at_category_end);
        }

        internal void ReDrawExpandIconsInternal()
        {
            ReDrawExpandIcons();
        }

        internal void RedrawPropertyInternal(int property_index)
        {
            RedrawProperty(property_index);
        }
        internal void ClearTooltipInternal()
        {
            // Clears only the hover tooltip; the label text is not changed.
            Property_ToolTip.SetToolTip(Tooltip_Label, string.Empty);
        }

        /// <summary>
        /// - The Lookup property value within the Property grid controls is only a text
        /// ala ComboBox - hence this event code to process the click event for the property.
        /// </summary>
        private void Property_GridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (PropertyCount > 0)
            {
                var prop = _propertiesAndCategories[e.RowIndex] as PropertyGridPropertyBase;

                if (e.ColumnIndex == _valueColumnIndex)
                {
                    // Only an enabled Lookup property is handled; its browsing handler picks the
                    // value, since the cell holds plain text.
                    if (prop.Editor == PropertyEditors.Lookup && prop.Enabled)
                    {
                        var val = (Property_GridView[e.ColumnIndex, e.RowIndex].Value as string) ?? string.Empty;
                        var new_val = val;
                        var cancel = false;
                        RaisePropertyBrowsing(prop.Id, ref new_val, ref cancel);
                        // The cell is written only when browsing was not cancelled and the value
                        // changed under an ordinal comparison; that write then goes through
                        // CellValueChanged.
                        if (!cancel && !string.Equals(new_val, val, StringComparison.Ordinal))
                        {
                            Property_GridView[e.ColumnIndex, e.RowIndex].Value = new_val;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// EditMode EditOnEnter opens an editor as soon as a cell is entered, which is why
        /// CellEnter and EditingControlShowing matter so much; the grid's handlers, including Paint
        /// for the category headings, are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            Property_GridView = new DoubleBufferedDataGridView();
            Tooltip_Label = new Label();
            Property_ToolTip = new ToolTip(components);
            ((ISupportInitialize)Property_GridView).BeginInit();
            SuspendLayout();
            // 
            // Property_GridView
            // 
            Property_GridView.AllowUserToAddRows = false;
            Property_GridView.AllowUserToDeleteRows = false;
            Property_GridView.AllowUserToResizeRows = false;
            Property_GridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            Property_GridView.ColumnHeadersVisible = false;
            Property_GridView.EditMode = DataGridViewEditMode.EditOnEnter;
            Property_GridView.Location = new Point(0, 0);
            Property_GridView.MultiSelect = false;
            Property_GridView.Name = "Property_GridView";
            Property_GridView.RowHeadersVisible = false;
            Property_GridView.RowTemplate.Height = 24;
            Property_GridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
            Property_GridView.Size = new Size(271, 226);
            Property_GridView.TabIndex = 1;
            Property_GridView.CellContentClick += Property_GridView_CellContentClick;
            Property_GridView.CellDoubleClick += Property_GridView_CellDoubleClick;
            Property_GridView.CellEnter += Property_GridView_CellEnter;
            Property_GridView.CellValueChanged += Property_GridView_CellValueChanged;
            Property_GridView.CurrentCellDirtyStateChanged += Property_GridView_CurrentCellDirtyStateChanged;
            Property_GridView.EditingControlShowing += Property_GridView_EditingControlShowing;
            Property_GridView.RowEnter += Property_GridView_RowEnter;
            Property_GridView.RowLeave += Property_GridView_RowLeave;
            Property_GridView.RowsAdded += Property_GridView_RowsAdded;
            Property_GridView.Scroll += Property_GridView_Scroll;
            Property_GridView.Paint += Property_GridView_Paint;
            Property_GridView.KeyDown += Property_GridView_KeyDown;
            // 
            // Tooltip_Label
            // 
            Tooltip_Label.AutoEllipsis = true;
            Tooltip_Label.BorderStyle = BorderStyle.FixedSingle;
            Tooltip_Label.Location = new Point(0, 229);
            Tooltip_Label.Name = "Tooltip_Label";
            Tooltip_Label.Padding = new Padding(6, 5, 6, 5);
            Tooltip_Label.Size = new Size(271, 100);
            Tooltip_Label.TabIndex = 2;
            // 
            // Property_ToolTip
            // 
            Property_ToolTip.Popup += Property_ToolTip_Popup;
            // 
            // PropertyGrid
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(Tooltip_Label);
            Controls.Add(Property_GridView);
            Name = "PropertyGrid";
            Size = new Size(271, 329);
            EnabledChanged += PropertyGrid_EnabledChanged;
            FontChanged += PropertyGrid_FontChanged;
            Resize += PropertyGrid_Resize;
            ((ISupportInitialize)Property_GridView).EndInit();
            ResumeLayout(false);
        }
    }
}
