/*
 * Turns a WinForms button into a split button: the face acts as one chosen menu item, and an arrow
 * area at the right edge opens a context menu of the others. Slot 0 of the menu starts as a hidden
 * placeholder. The first add, insert or change copies the button's own image, text and tooltip
 * into it, so the button's original Click becomes an ordinary menu entry. Item changes go through
 * RepaintIfRequired and UpdateNeedsDownArrow, which decide whether the arrow is drawn and widen
 * the right padding to make room for it. The mouse, click, key, resize and paint overrides share
 * the cached arrow rectangle and the hover flag, and use them to send each click either to the
 * primary item or to the menu.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Desktop.Controls
{
    #region DropDownButton class

    /// <summary>
    /// Item indexes used by the public methods are positions in the menu's Items and include slot
    /// 0, so the first item added by AddItem gets index 1.
    /// </summary>
    internal class DropDownButton : System.Windows.Forms.Button
    {
        #region Private Members

        /// <summary>
        /// The arrow glyph is ARROW_WIDTH pixels wide at its top row and ARROW_HEIGHT rows tall;
        /// DrawDownArrow draws MAX_MARGIN shrinking rows plus a one-pixel tip to reach that height.
        /// </summary>
        private const System.Int32 ARROW_WIDTH = 9;
        private const System.Int32 ARROW_HEIGHT = 5;
        private const System.Int32 MAX_MARGIN = 4;
        private const System.Int32 MIN_MARGIN = 1;
        private const System.Int32 SEPARATOR_WIDTH = 2;
        /// <summary>
        /// DetermineDownArrowRectangle keeps the arrow area's width between these two values by
        /// moving only its left edge.
        /// </summary>
        private const System.Int32 MAX_RECTANGLE_WIDTH = 19;
        private const System.Int32 MIN_RECTANGLE_WIDTH = 13;

        /// <summary>
        /// Created and disposed by this button; a slot 0 exists from construction on, because the
        /// constructor adds one and RemoveItem refuses to drop the last item.
        /// </summary>
        private readonly System.Windows.Forms.ContextMenuStrip _dropDownMenu;
        private ILogger _logger;
        private System.Windows.Forms.ToolTip _toolTipManager;

        /// <summary>
        /// Cached arrow area in client coordinates; empty means not yet computed, and OnResize
        /// recomputes it.
        /// </summary>
        private System.Drawing.Rectangle _downArrowRectangle;
        /// <summary>
        /// Top-left pixel of the arrow glyph, derived from the arrow area in
        /// DetermineDownArrowRectangle.
        /// </summary>
        private System.Drawing.Point _arrowLocation;
        /// <summary>
        /// True only while the pointer is inside the arrow area and an arrow is needed; OnClick
        /// uses it to choose between opening the menu and clicking the primary item.
        /// </summary>
        private System.Boolean _isOverDownArrow;
        /// <summary>
        /// True when some item other than the primary one is Available, so the menu has something
        /// to show.
        /// </summary>
        private System.Boolean _needsDownArrow;
        /// <summary>
        /// Records that the arrow width has been added to Padding.Right, so RepaintIfRequired adds
        /// or removes it only once.
        /// </summary>
        private System.Boolean _arrowPaddingApplied;
        /// <summary>
        /// Set once ExtractDefault has filled slot 0; until then, clicks go straight to the base
        /// button.
        /// </summary>
        private System.Boolean _extractedDefault;
        /// <summary>
        /// Index of the item shown on the button face. It starts at 0, the placeholder slot, and
        /// inserts and removals shift it so it keeps pointing at the same item unless that item is
        /// removed.
        /// </summary>
        private System.Int32 _primaryButton;
        /// <summary>
        /// Unpadded text of slot 0, needed because PadFirstItem adds trailing spaces to the item's
        /// displayed text, or blanks it while slot 0 is primary.
        /// </summary>
        private System.String _firstItemText;

        #endregion

        #region Events

        /// <summary>
        /// Raised by DisplayMenu just before the menu is shown, so handlers can enable, hide or
        /// rename items first.
        /// </summary>
        public event System.EventHandler DropDownOpening;

        #endregion

        #region DropDownButton Constructors

        /// <summary>
        /// Sets up the menu with one hidden empty item as slot 0, which ExtractDefault later fills
        /// from the button's own properties.
        /// </summary>
        public DropDownButton()
        {
            _downArrowRectangle = Rectangle.Empty;
            _arrowLocation = Point.Empty;
            _logger = NullLogger<DropDownButton>.Instance;
            try
            {
                TextImageRelation = TextImageRelation.ImageBeforeText;
                ImageAlign = ContentAlignment.MiddleCenter;
                TextAlign = ContentAlignment.MiddleCenter;

                _dropDownMenu = new ContextMenuStrip();
                _dropDownMenu.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
                _dropDownMenu.ShowCheckMargin = false;
                _dropDownMenu.AutoSize = true;

                // NOTE: header that has just been added must line up with other items after shortening
                _dropDownMenu.Items.Add(String.Empty);
                _dropDownMenu.Items[0].Visible = false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
        }

        #endregion

        #region Method Overrides

        protected override void Dispose(System.Boolean disposing)
        {
            if (disposing)
            {
                _dropDownMenu.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Replaces the no-op logger used until now; a null logger is rejected with
        /// ArgumentNullException.
        /// </summary>
        public void IntialiseLogging(ILogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        #endregion
        #region Menu builder methods

        /// <summary>
        /// A null argument leaves that part unchanged. Renaming slot 0 also updates the saved
        /// unpadded text, and a change to the primary item is copied to the button face text or its
        /// tooltip. An out-of-range index throws from the Items indexer.
        /// </summary>
        public void ChangeItem(System.Int32 index, String menu_text = null, String tooltip = null)
        {
            if (!_extractedDefault)
            {
                // The very first custom item is added, so we need to
                // copy the existing first item
                ExtractDefault();
            }
            if (menu_text != null)
            {
                _dropDownMenu.Items[index].Text = menu_text;
                if (index == 0)
                {
                    _firstItemText = menu_text;
                }

                if (index == PrimaryItem)
                {
                    Text = menu_text;
                }
            }
            if (tooltip != null)
            {
                _dropDownMenu.Items[index].ToolTipText = tooltip;

                if (index == PrimaryItem && _toolTipManager != null)
                {
                    _toolTipManager.SetToolTip(this, tooltip);
                }
            }
        }

        /// <summary>
        /// Wraps the text, image and click handler in a ToolStripMenuItem; a null or empty tooltip
        /// is left unset.
        /// </summary>
        public System.Int32 AddItem(System.String menu_text, System.Drawing.Image image, System.EventHandler on_click, System.String tooltip = null)
        {
            var item = new System.Windows.Forms.ToolStripMenuItem(menu_text, image, on_click);
            if (!String.IsNullOrEmpty(tooltip))
            {
                item.ToolTipText = tooltip;
            }
            return AddItem(item);
        }

        /// <summary>
        /// When the primary item itself is removed, the face moves to the next item, or to the
        /// previous one if it was last. After RemoveAt, the index is shifted down if it lay after
        /// the removed slot. Example: four items with primary 2, remove 2: PrimaryItem becomes 3,
        /// the former item 3 then sits at 2, and _primaryButton is decremented to 2.
        /// </summary>
        public void RemoveItem(System.Int32 index)
        {
            // A count below 2 means only one item is left.
            if (_dropDownMenu.Items.Count < 2)
            {
                throw new System.InvalidOperationException("Not allowed to remove the last menu item (the collection must contain at least one item)");
            }
            if (index == 0)
            {
                // Item 1 is about to move into slot 0, so its text becomes the saved first-item
                // text.
                _firstItemText = _dropDownMenu.Items[1].Text;
            }
            if (PrimaryItem == index)
            {
                // Move to the next item, if possible, otherwise use the last
                if (index == _dropDownMenu.Items.Count - 1)
                {
                    PrimaryItem = index - 1;
                }
                else
                {
                    PrimaryItem = index + 1;
                }
            }
            // Detaches the handler added by AddItem or InsertItem before the item leaves the menu.
            _dropDownMenu.Items[index].VisibleChanged -= MenuItem_AvailableChanged;
            _dropDownMenu.Items.RemoveAt(index);
            if (PrimaryItem > index)
            {
                _primaryButton--;
            }
            if (index == 0)
            {
                // The item now in slot 0 needs its padding recomputed.
                PadFirstItem();
            }
            RepaintIfRequired();
        }

        /// <summary>
        /// Creates the first item in the dropdown, based on the button's original properties
        /// </summary>
        private void ExtractDefault()
        {
            // If anything here throws, _extractedDefault stays false and the next add, insert or
            // change tries again.
            try
            {
                _dropDownMenu.Items[0].Image = Image;
                _firstItemText = Text;
                _dropDownMenu.Items[0].Text = Text;

                if (_toolTipManager != null)
                {
                    _dropDownMenu.Items[0].ToolTipText = _toolTipManager.GetToolTip(this);
                }
                // Clicking slot 0 in the menu raises the button's own Click, so handlers attached
                // to the button before any items were added keep working.
                _dropDownMenu.Items[0].Click += Initial_Click;
                PadFirstItem();                             // This sets the size to the maximum
                _extractedDefault = true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
        }

        /// <summary>
        /// Calls the base implementation directly and skips this class's OnClick override, which
        /// would otherwise send the click back into the menu.
        /// </summary>
        private void Initial_Click(System.Object sender, System.EventArgs e)
        {
            base.OnClick(e);
        }

        /// <summary>
        /// The return value is insert_at, the index of the new item.
        /// </summary>
        public System.Int32 InsertItem(System.Int32 insert_at, System.Windows.Forms.ToolStripItem menu_item)
        {
            if (!_extractedDefault)
            {
                // The very first custom item is added, so we need to copy the existing first item
                ExtractDefault();
            }
            // Hiding or showing this item later rechecks whether the arrow is needed.
            menu_item.VisibleChanged += MenuItem_AvailableChanged;
            // Inserting at 0 pushes the current slot 0 down to index 1. Its padded text is
            // replaced with the saved plain text, and the saved text now refers to the new slot 0.
            if (insert_at == 0)
            {
                // Because the button now uses the new item, we need to move the current default to the second slot
                _dropDownMenu.Items[0].Text = _firstItemText;
                _firstItemText = menu_item.Text;
            }
            _dropDownMenu.Items.Insert(insert_at, menu_item);

            // If required, increment the row number for the primary button
            if (insert_at <= PrimaryItem)
            {
                // Example: with primary 2, inserting at 1 moves the old item 2 to 3, so the index
                // becomes 3; inserting at 3 or later leaves it at 2.
                _primaryButton++;
            }
            RepaintIfRequired();
            return insert_at;
        }

        /// <summary>
        /// Appends at the end and returns the new index; the first call after construction first
        /// fills slot 0, so it returns 1.
        /// </summary>
        public System.Int32 AddItem(System.Windows.Forms.ToolStripItem menu_item)
        {
            if (!_extractedDefault)
            {
                // The very first custom item is added, so we need to
                // copy the existing first item
                ExtractDefault();
            }
            menu_item.VisibleChanged += MenuItem_AvailableChanged;
            _dropDownMenu.Items.Add(menu_item);
            RepaintIfRequired();
            return _dropDownMenu.Items.Count - 1;
        }

        /// <summary>
        /// Recomputes whether an arrow is needed and acts only when that changes. It adds the arrow
        /// width to the right padding or takes it away, guarded by _arrowPaddingApplied, and
        /// invalidates the whole button. Example: Padding.Right 3 with a 15-pixel arrow area
        /// becomes 18, and goes back to 3 when the last non-primary item goes; Math.Max keeps it
        /// from going negative. Exceptions are logged, not thrown.
        /// </summary>
        private void RepaintIfRequired()
        {
            try
            {
                // Check to see if the down-arrow needs to be repainted
                System.Boolean last_down_arrow_state = _needsDownArrow;
                UpdateNeedsDownArrow();

                if (last_down_arrow_state != _needsDownArrow)
                {
                    if (_needsDownArrow)
                    {
                        // We should have a down-arrow, but don't (first items added)
                        if (!_arrowPaddingApplied)
                        {
                            Padding = new System.Windows.Forms.Padding(Padding.Left, Padding.Top, Padding.Right + DownArrowRectangle.Width, Padding.Bottom);
                            _arrowPaddingApplied = true;
                        }
                    }
                    else
                    {
                        // We shouldn't have a down-arrow, but do (all features removed)
                        if (_arrowPaddingApplied)
                        {
                            Padding = new System.Windows.Forms.Padding(Padding.Left, Padding.Top, System.Math.Max(0, Padding.Right - DownArrowRectangle.Width), Padding.Bottom);
                            _arrowPaddingApplied = false;
                        }
                    }
                    Invalidate();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
        }

        /// <summary>
        /// Counts slot 0 as well as the items added later.
        /// </summary>
        public System.Int32 ItemCount => _dropDownMenu.Items.Count;

        /// <summary>
        /// The primary item stays hidden, since the button face already stands for it.
        /// </summary>
        public void ShowItem(System.Int32 index)
        {
            _dropDownMenu.Items[index].Visible = (index != _primaryButton);
        }

        public void HideItem(System.Int32 index)
        {
            _dropDownMenu.Items[index].Visible = false;
        }

        public void EnableItem(System.Int32 index)
        {
            _dropDownMenu.Items[index].Enabled = true;
        }

        public void DisableItem(System.Int32 index)
        {
            _dropDownMenu.Items[index].Enabled = false;
        }

        public System.Int32 IndexOf(System.Windows.Forms.ToolStripItem menu_item)
        {
            return _dropDownMenu.Items.IndexOf(menu_item);
        }

        /// <summary>
        /// Setting it copies that item's image and text onto the face, shows the previously primary
        /// item in the menu again and moves the tooltip over. An out-of-range value throws at the
        /// first Items lookup, before anything changes, and is only logged.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Int32 PrimaryItem
        {
            get
            {
                return _primaryButton;
            }
            set
            {
                try
                {
                    if (value == _primaryButton)
                    {
                        return;
                    }
                    // Slot 0's padded text depends on whether it is primary, so any move into or
                    // out of slot 0 needs PadFirstItem afterwards.
                    var diff_sizes = (_primaryButton == 0 || value == 0);
                    Image = _dropDownMenu.Items[value].Image;
                    if (value == 0)
                    {
                        // Slot 0's own text may carry padding, so the saved plain text is used
                        // instead.
                        Text = _firstItemText;
                    }
                    else
                    {
                        Text = _dropDownMenu.Items[value].Text;
                    }

                    // Display the former primary button, which was hidden, if possible
                    _dropDownMenu.Items[_primaryButton].AvailableChanged += MenuItem_AvailableChanged;
                    _dropDownMenu.Items[_primaryButton].Visible = true;
                    _primaryButton = value;
                    // The new primary item stops triggering RepaintIfRequired on availability
                    // changes while the former one now does; UpdateNeedsDownArrow below accounts
                    // for the new set of non-primary items.
                    _dropDownMenu.Items[_primaryButton].AvailableChanged -= MenuItem_AvailableChanged;
                    if (_toolTipManager != null)
                    {
                        _toolTipManager.SetToolTip(this, _dropDownMenu.Items[_primaryButton].ToolTipText);
                    }
                    if (diff_sizes)
                    {
                        // Need to resize the "fake" first item
                        PadFirstItem();
                    }
                    UpdateNeedsDownArrow();
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "{Error}", ex.ToString());
                }
            }
        }

        /// <summary>
        /// Shared handler for VisibleChanged and AvailableChanged on menu items.
        /// </summary>
        private void MenuItem_AvailableChanged(System.Object sender, System.EventArgs e)
        {
            RepaintIfRequired();
        }

        #endregion

        #region Events/Drawing Code

        /// <summary>
        /// Computes the arrow area on first use and leaves the hover state alone if it is still
        /// empty. The hover flag can only be true while an arrow is needed, and a change repaints
        /// just the arrow area.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs mevent)
        {
            try
            {
                base.OnMouseMove(mevent);
                if (_downArrowRectangle.IsEmpty)
                {
                    if (!DetermineDownArrowRectangle())
                    {
                        return;
                    }
                }
                var last_value = _isOverDownArrow;
                _isOverDownArrow = _needsDownArrow && _downArrowRectangle.Contains(mevent.Location);
                if (last_value != _isOverDownArrow)
                {
                    Invalidate(_downArrowRectangle);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
        }

        /// <summary>
        /// Clears the hover highlight when the pointer leaves, so a later click that is not over
        /// the arrow goes to the primary item.
        /// </summary>
        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_isOverDownArrow)
            {
                _isOverDownArrow = false;
                Invalidate(_downArrowRectangle);
            }
        }

        /// <summary>
        /// Over the arrow, the click opens the menu with the primary item hidden. Elsewhere, the
        /// primary item is made visible again and PerformClick runs its handler; for slot 0 that is
        /// Initial_Click, and so the button's original Click. Before any items exist, the base
        /// Click is raised directly.
        /// </summary>
        protected override void OnClick(System.EventArgs e)
        {
            try
            {
                if (_extractedDefault)
                {
                    _dropDownMenu.Items[_primaryButton].Visible = !_isOverDownArrow;
                }
                if (_isOverDownArrow)
                {
                    DisplayMenu();
                }
                else
                {
                    if (_extractedDefault)
                    {
                        _dropDownMenu.Items[_primaryButton].PerformClick();
                    }
                    else
                    {
                        base.OnClick(e);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
        }

        protected internal void OnDropDownOpening(System.EventArgs e)
        {
            DropDownOpening?.Invoke(this, e);
        }

        /// <summary>
        /// Raises DropDownOpening first, hides the primary item, makes the menu at least as wide as
        /// the button and places it under the button, or above it when the working area below is
        /// too short. Example: working area bottom 1040, button bottom at 980 on screen, menu
        /// height 100: 60 &lt; 100, so the menu is shown at -100, just above the button.
        /// </summary>
        private void DisplayMenu()
        {
            try
            {
                OnDropDownOpening(System.EventArgs.Empty);
                _dropDownMenu.Items[_primaryButton].Visible = false;
                _dropDownMenu.MinimumSize = new System.Drawing.Size(Width, 0);
                var p = new System.Drawing.Point(0, Height);
                var screen_bottom = System.Windows.Forms.Screen.FromControl(this).WorkingArea.Bottom;
                var drop_bottom = PointToScreen(p).Y;
                if ((screen_bottom - drop_bottom) < _dropDownMenu.Height)
                {
                    p = new System.Drawing.Point(0, -_dropDownMenu.Height);
                }
                _dropDownMenu.Show(this, p);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
        }

        /// <summary>
        /// Used after the Down key opens the menu, so keyboard navigation starts at the first item
        /// that is both Available and Enabled; nothing is selected if there is none.
        /// </summary>
        private void SelectFirstItem()
        {
            try
            {
                for (var i = 0; i < _dropDownMenu.Items.Count; i++)
                {
                    if (_dropDownMenu.Items[i].Available && _dropDownMenu.Items[i].Enabled)
                    {
                        _dropDownMenu.Items[i].Select();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            try
            {
                base.OnResize(e);

                // This forces the arrow size to update
                DetermineDownArrowRectangle();
                // Slot 0 is padded to the button width, so a new width needs new padding; before
                // ExtractDefault, slot 0 is only the hidden placeholder.
                if (_extractedDefault)
                {
                    PadFirstItem();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
        }

        /// <summary>
        /// Makes the menu as wide as the button by appending spaces to slot 0's text one at a time
        /// until the auto-sized menu's Width reaches the button's Width, then drops the final
        /// space. The loop ends only once the menu widens enough, and it does not run while slot 0
        /// is not Available. If slot 0 is not a ToolStripMenuItem, the cast throws and the error is
        /// logged.
        /// </summary>
        private void PadFirstItem()
        {
            try
            {
                // Clears the minimum width set by DisplayMenu so the menu's Width reflects only
                // its items during the loop.
                _dropDownMenu.MinimumSize = new System.Drawing.Size(0, 0);
                var first = (System.Windows.Forms.ToolStripMenuItem) _dropDownMenu.Items[0];

                // As per SetButtonText
                if (_primaryButton != 0)
                {
                    first.Text = _firstItemText;
                }
                else
                {
                    // While slot 0 is primary it is hidden, so it gets no padding.
                    first.Text = String.Empty;
                }
                var i = 0;
                while (first.Available && _dropDownMenu.Width < Width)
                {
                    i += 1;
                    first.Text += " ";
                }
                if (i > 0)
                {
                    first.Text = first.Text.Substring(0, first.Text.Length - 1);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
        }

        /// <summary>
        /// Sets the flag if any item other than the primary one is Available, and clears it
        /// otherwise; it only updates the flag and leaves padding and repainting to callers.
        /// Example: right after construction, the only item is the hidden slot 0, which is also
        /// primary, so no arrow is needed.
        /// </summary>
        private void UpdateNeedsDownArrow()
        {
            try
            {
                for (var i = 0; i < _dropDownMenu.Items.Count; i++)
                {
                    if (i != _primaryButton && _dropDownMenu.Items[i].Available)
                    {
                        _needsDownArrow = true;
                        return;
                    }
                }
                _needsDownArrow = false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
        }

        /// <summary>
        /// Lets the button paint itself, then draws the arrow on top when one is needed, computing
        /// the arrow area first if the cache is empty.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pevent)
        {
            try
            {
                base.OnPaint(pevent);
                if (_needsDownArrow)
                {
                    if (_downArrowRectangle.IsEmpty)
                    {
                        if (!DetermineDownArrowRectangle())
                        {
                            return;
                        }
                    }
                    DrawDownArrow(pevent.Graphics);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
        }

        /// <summary>
        /// Takes a square at the right end of DisplayRectangle as tall as it, shrinks it on all
        /// sides by the 3D border plus focus thickness, then clamps its width by moving only the
        /// left edge so it stays flush right. Example: a 30-pixel-high area with a 3-pixel inset on
        /// each side gives width 24, cut to 19 by moving Left 5 pixels right. Returns false when
        /// the result is empty; on an exception, the previous rectangle is kept.
        /// </summary>
        private System.Boolean DetermineDownArrowRectangle()
        {
            try
            {
                // A comment in the .NET source for DropDownButton" says there is supposed to be an inset of
                // one pixel when drawing the rectangle. However, this doesn't seem to work for most Windows SKINS
                // I've tried. The left border of the button is still displayed.
                _downArrowRectangle = Rectangle.FromLTRB(DisplayRectangle.Right - DisplayRectangle.Height, DisplayRectangle.Top, DisplayRectangle.Right, DisplayRectangle.Height);
                _downArrowRectangle.Inflate(-(SystemInformation.Border3DSize.Width + SystemInformation.HorizontalFocusThickness), -(SystemInformation.Border3DSize.Height + SystemInformation.VerticalFocusThickness));

                // The button ratio causes grief with the recommended values when using "ButtonFlat" and
                // "ButtonStandard" fonts
                if (_downArrowRectangle.Width > MAX_RECTANGLE_WIDTH)
                {
                    _downArrowRectangle = Rectangle.FromLTRB(_downArrowRectangle.Left + (_downArrowRectangle.Width - MAX_RECTANGLE_WIDTH), _downArrowRectangle.Top, _downArrowRectangle.Right, _downArrowRectangle.Bottom);
                }
                else if (_downArrowRectangle.Width < MIN_RECTANGLE_WIDTH)
                {
                    _downArrowRectangle = Rectangle.FromLTRB(_downArrowRectangle.Left - (MIN_RECTANGLE_WIDTH - _downArrowRectangle.Width), _downArrowRectangle.Top, _downArrowRectangle.Right, _downArrowRectangle.Bottom);
                }
                // The glyph's top-left is offset from the area's corner by the separator width
                // plus the centring margins.
                _arrowLocation = _downArrowRectangle.Location;
                var horizontal_margin = (_downArrowRectangle.Width - 11) / 2;
                var vertical_margin = (_downArrowRectangle.Height - ARROW_HEIGHT) / 2;

                // 2px gives the arrow storke room + a bit of a margin
                _arrowLocation.Offset(SEPARATOR_WIDTH + horizontal_margin, vertical_margin);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
            return (!_downArrowRectangle.IsEmpty);
        }

        /// <summary>
        /// Draws the glyph as MAX_MARGIN horizontal lines, each one pixel in from both ends of the
        /// one above (9, 7, 5 and 3 pixels), plus one pixel at the tip, in the control text colour
        /// or a dark grey when disabled. It then draws the separator as two vertical lines at the
        /// arrow area's left edge, a highlight line and a border-coloured line, each inset one
        /// pixel at top and bottom.
        /// </summary>
        private void DrawDownArrow(System.Drawing.Graphics g)
        {
            try
            {
                System.Drawing.Brush brush;

                if (Enabled)
                {
                    brush = SystemBrushes.ControlText;
                }
                else
                {
                    brush = SystemBrushes.ControlDark;
                }
                using (var pen = new System.Drawing.Pen(brush))
                {
                    var max_margin = MAX_MARGIN;
                    for (var i = 0; i < max_margin; i++)
                    {
                        g.DrawLine(pen, _arrowLocation.X + i, _arrowLocation.Y + i, _arrowLocation.X + (ARROW_WIDTH - (i + 1)), _arrowLocation.Y + i);
                    }
                    g.FillRectangle(brush, _arrowLocation.X + max_margin, _arrowLocation.Y + max_margin, 1, 1);
                }
                if (_isOverDownArrow)
                {
                    brush = SystemBrushes.ActiveBorder;
                }
                else
                {
                    brush = SystemBrushes.ActiveBorder;
                }
                using (var pen = new System.Drawing.Pen(SystemBrushes.ButtonHighlight))
                {
                    g.DrawLine(pen, _downArrowRectangle.X, _downArrowRectangle.Y + 1, _downArrowRectangle.X, _downArrowRectangle.Bottom - 2);
                }
                using (var pen = new System.Drawing.Pen(brush))
                {
                    g.DrawLine(pen, _downArrowRectangle.X + 1, _downArrowRectangle.Y + 1, _downArrowRectangle.X + 1, _downArrowRectangle.Bottom - 2);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
        }

        /// <summary>
        /// The Down key opens the menu and selects its first usable item, but only while an arrow
        /// is needed; returning true stops further handling of the key. Other keys, and Down with
        /// no arrow, go to the base handler.
        /// </summary>
        protected override System.Boolean ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            try
            {
                if (keyData == System.Windows.Forms.Keys.Down && _needsDownArrow)
                {
                    DisplayMenu();
                    SelectFirstItem();
                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Error}", ex.ToString());
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region Control Properties

        /// <summary>
        /// Declares the constructor's ImageBeforeText as the designer default, so that value is not
        /// written out as a change.
        /// </summary>
        [DefaultValue(TextImageRelation.ImageBeforeText)]
        public new TextImageRelation TextImageRelation
        {
            get { return base.TextImageRelation; }
            set { base.TextImageRelation = value; }
        }

        /// <summary>
        /// Item tooltips reach the button face only when this is set; ExtractDefault also reads the
        /// button's existing tooltip from it, so it should be set before the first item is added.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.Forms.ToolTip ToolTipManager
        {
            get
            {
                return _toolTipManager;
            }
            set
            {
                _toolTipManager = value;
            }
        }

        /// <summary>
        /// Computed lazily on first read; RepaintIfRequired reads its width for the padding change.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle DownArrowRectangle
        {
            get
            {
                if (_downArrowRectangle.IsEmpty)
                {
                    DetermineDownArrowRectangle();
                }
                return _downArrowRectangle;
            }
        }

        #endregion
    }

    #endregion
}
