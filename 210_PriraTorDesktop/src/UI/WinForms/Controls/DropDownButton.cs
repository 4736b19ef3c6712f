/*
 * Turns a button into a split button backed by a context menu, where one menu item (the primary
 * item) is mirrored onto the button face as its text, image and tooltip. Clicking the body
 * performs the primary item's click, while clicking the arrow area or pressing Down opens the menu
 * with the primary item hidden. Index 0 starts as a hidden placeholder; the first item operation
 * runs ExtractDefault, which copies the button's own text, image and tooltip into it and routes
 * its click to the base button, so the button's original action becomes item 0. Each menu change
 * goes through RepaintIfRequired, which recomputes whether any other item is available and widens
 * or narrows the right padding by the arrow rectangle's width. Most methods catch exceptions and
 * log them through the logger, which stays a no-op logger until IntialiseLogging is called.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    internal class DropDownButton : Button
    {
        /// <summary>
        /// Never drops below one item, and index 0 is the placeholder that later carries the
        /// button's original text, image and click.
        /// </summary>
        private readonly ContextMenuStrip _dropDownMenu;
        private ILogger _logger;

        /// <summary>
        /// Optional; while it is null, every tooltip mirroring step is skipped.
        /// </summary>
        private ToolTip _toolTipManager;
        /// <summary>
        /// Empty means not yet computed; OnMouseMove, OnPaint and DownArrowRectangle compute it on
        /// demand, and OnResize recomputes it.
        /// </summary>
        private Rectangle _downArrowRectangle = Rectangle.Empty;

        private bool _isOverDownArrow;
        /// <summary>
        /// True when at least one available item other than the primary exists; it gates arrow
        /// drawing, arrow hit testing and the Down key.
        /// </summary>
        private bool _needsDownArrow;
        /// <summary>
        /// Stops the arrow width from being added to the right padding twice.
        /// </summary>
        private bool _arrowPaddingApplied;
        /// <summary>
        /// Set once ExtractDefault succeeds; until then clicks go straight to the base Button and
        /// item 0 is an empty placeholder.
        /// </summary>
        private bool _extractedDefault;
        private Point _arrowLocation = Point.Empty;

        /// <summary>
        /// Index of the item mirrored onto the button face; it starts at 0, the placeholder.
        /// </summary>
        private int _primaryButton;
        /// <summary>
        /// Unpadded text of item 0, kept apart because PadFirstItem appends spaces to that item's
        /// visible text or blanks it.
        /// </summary>
        private string _firstItemText;

        /// <summary>
        /// The glyph is MAX_MARGIN rows that shrink toward a MIN_MARGIN tip pixel, and
        /// DetermineDownArrowRectangle clamps the arrow area's width between the two rectangle
        /// limits.
        /// </summary>
        private const int ARROW_WIDTH = 9;
        private const int ARROW_HEIGHT = 5;
        private const int MAX_MARGIN = 4;
        private const int MIN_MARGIN = 1;
        private const int SEPARATOR_WIDTH = 2;
        private const int MAX_RECTANGLE_WIDTH = 19;
        private const int MIN_RECTANGLE_WIDTH = 13;

        /// <summary>
        /// Raised by DisplayMenu before anything is shown, so handlers can still change items.
        /// </summary>
        public event EventHandler DropDownOpening;

        public DropDownButton()
        {
            // Assigned first so the catch below has a logger to write to.
            _logger = NullLogger<DropDownButton>.Instance;

            try
            {
                TextImageRelation = TextImageRelation.ImageBeforeText;
                ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                _dropDownMenu = new ContextMenuStrip();
                _dropDownMenu.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
                _dropDownMenu.ShowCheckMargin = false;
                _dropDownMenu.AutoSize = true;
                // While it is the primary item the placeholder stays hidden; the PrimaryItem
                // setter makes it visible once another item becomes primary.
                _dropDownMenu.Items.Add(String.Empty);
                _dropDownMenu.Items[0].Visible = false;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// The menu is created and owned by this control, so it is disposed along with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _dropDownMenu.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Anything the constructor caught was written only to the no-op logger, because the
        /// constructor runs before this can be called.
        /// </summary>
        public void IntialiseLogging(ILogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// A null argument leaves that part of the item unchanged. When the index is the primary
        /// item, the button's Text or tooltip follows the new value.
        /// </summary>
        public void ChangeItem(int index, string menu_text = null, string tooltip = null)
        {
            if (!_extractedDefault)
            {
                ExtractDefault();
            }

            if (menu_text != null)
            {
                _dropDownMenu.Items[index].Text = menu_text;
                if (index == 0)
                {
                    // Only the stored copy changes here; the padded form is rebuilt the next time
                    // PadFirstItem runs.
                    _firstItemText = menu_text;
                }

                if (index == PrimaryItem)
                {
                    this.Text = menu_text;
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
        /// An empty tooltip is treated like null. Returns the index of the appended item.
        /// </summary>
        public int AddItem(
            string menu_text,
            Image image,
            EventHandler on_click,
            string tooltip = null)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(menu_text, image, on_click);

            if (!string.IsNullOrEmpty(tooltip))
            {
                item.ToolTipText = tooltip;
            }

            return AddItem(item);
        }

        /// <summary>
        /// Example: with items 0, 1 and 2 and primary 1, removing 1 first moves the primary to 2.
        /// After the removal, the check below lowers the field to 1, which now points at the former
        /// item 2. If the primary is the last index it moves to the one before instead.
        /// </summary>
        public void RemoveItem(int index)
        {
            if (_dropDownMenu.Items.Count < 2)
            {
                throw new InvalidOperationException("Not allowed to remove the last menu item (the collection must contain at least one item)");
            }

            if (index == 0)
            {
                // Item 1 becomes the new item 0 once index 0 is removed, so its text becomes the
                // stored first text.
                _firstItemText = _dropDownMenu.Items[1].Text;
            }

            if (PrimaryItem == index)
            {
                if (index == _dropDownMenu.Items.Count - 1)
                {
                    PrimaryItem = index - 1;
                }
                else
                {
                    PrimaryItem = index + 1;
                }
            }

            // Detaches the handler attached by AddItem or InsertItem.
            _dropDownMenu.Items[index].VisibleChanged -= MenuItem_AvailableChanged;
            _dropDownMenu.Items.RemoveAt(index);

            // Indexes above the removed one shift down by one, so the backing field is adjusted
            // directly and the setter does not mirror the item again.
            if (PrimaryItem > index)
            {
                _primaryButton--;
            }

            if (index == 0)
            {
                // The new item 0 has to be padded to the button's width.
                PadFirstItem();
            }

            RepaintIfRequired();
        }

        /// <summary>
        /// The button's current Image, Text and tooltip become item 0, and its click is redirected
        /// to Initial_Click. If this throws, the flag stays false and the next caller tries again.
        /// </summary>
        private void ExtractDefault()
        {
            try
            {
                _dropDownMenu.Items[0].Image = Image;
                _firstItemText = Text;
                _dropDownMenu.Items[0].Text = Text;

                if (_toolTipManager != null)
                {
                    _dropDownMenu.Items[0].ToolTipText = _toolTipManager.GetToolTip(this);
                }

                _dropDownMenu.Items[0].Click += Initial_Click;

                PadFirstItem();

                _extractedDefault = true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Calls the base handler so the button's own Click subscribers run; the override would
        /// send it back to the primary item.
        /// </summary>
        private void Initial_Click(object sender, EventArgs e)
        {
            base.OnClick(e);
        }

        /// <summary>
        /// Returns insert_at unchanged, which is the new item's index.
        /// </summary>
        public int InsertItem(int insert_at, ToolStripItem menu_item)
        {
            if (!_extractedDefault)
            {
                ExtractDefault();
            }

            menu_item.VisibleChanged += MenuItem_AvailableChanged;

            // Index 0 is about to move to index 1, so it gets its unpadded text back, and the
            // stored first text switches to the incoming item.
            if (insert_at == 0)
            {
                _dropDownMenu.Items[0].Text = _firstItemText;
                _firstItemText = menu_item.Text;
            }

            _dropDownMenu.Items.Insert(insert_at, menu_item);

            // An insert at or before the primary pushes it up by one; the field is set directly to
            // avoid the setter's mirroring.
            if (insert_at <= PrimaryItem)
            {
                _primaryButton++;
            }

            RepaintIfRequired();
            return insert_at;
        }

        public int AddItem(ToolStripItem menu_item)
        {
            if (!_extractedDefault)
            {
                ExtractDefault();
            }

            menu_item.VisibleChanged += MenuItem_AvailableChanged;
            _dropDownMenu.Items.Add(menu_item);

            RepaintIfRequired();
            return _dropDownMenu.Items.Count - 1;
        }

        /// <summary>
        /// Compares the arrow state before and after recomputing and acts only when it flips.
        /// Example: with a 19 pixel arrow area, right padding 0 becomes 19 when a second available
        /// item appears and returns to 0 when none remains.
        /// </summary>
        private void RepaintIfRequired()
        {
            try
            {
                var needsDownArrow = _needsDownArrow;
                UpdateNeedsDownArrow();

                if (needsDownArrow != _needsDownArrow)
                {
                    if (_needsDownArrow)
                    {
                        if (!_arrowPaddingApplied)
                        {
                            Padding = new Padding(Padding.Left, Padding.Top, Padding.Right + DownArrowRectangle.Width, Padding.Bottom);
                            _arrowPaddingApplied = true;
                        }
                    }
                    else if (_arrowPaddingApplied)
                    {
                        // Math.Max keeps the padding from going negative if the arrow area has
                        // grown since the width was added.
                        Padding = new Padding(Padding.Left, Padding.Top, Math.Max(0, Padding.Right - DownArrowRectangle.Width), Padding.Bottom);
                        _arrowPaddingApplied = false;
                    }

                    Invalidate();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        public int ItemCount => _dropDownMenu.Items.Count;

        /// <summary>
        /// The primary item stays hidden, because it is already shown on the button face.
        /// </summary>
        public void ShowItem(int index)
        {
            _dropDownMenu.Items[index].Visible = !(index == this._primaryButton);
        }

        public void HideItem(int index)
        {
            _dropDownMenu.Items[index].Visible = false;
        }

        public void EnableItem(int index)
        {
            _dropDownMenu.Items[index].Enabled = true;
        }

        public void DisableItem(int index)
        {
            _dropDownMenu.Items[index].Enabled = false;
        }

        public int IndexOf(ToolStripItem menu_item)
        {
            return _dropDownMenu.Items.IndexOf(menu_item);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PrimaryItem
        {
            get => _primaryButton;
            // There is no range check: an index outside the menu throws at the first lookup,
            // before any state changes, and is only logged.
            set
            {
                try
                {
                    if (value == _primaryButton)
                    {
                        return;
                    }

                    // Item 0's text depends on whether it is primary, so it is repadded whenever
                    // index 0 is involved on either side.
                    var firstItemNeedsRepadding = _primaryButton == 0 || value == 0;

                    Image = _dropDownMenu.Items[value].Image;

                    if (value == 0)
                    {
                        // Uses the stored copy because item 0's visible text may be padded or
                        // blank.
                        Text = this._firstItemText;
                    }
                    else
                    {
                        Text = _dropDownMenu.Items[value].Text;
                    }

                    // The field is reassigned between these lines, so the first targets the old
                    // primary and the last targets the new one.
                    _dropDownMenu.Items[_primaryButton].AvailableChanged += MenuItem_AvailableChanged;
                    _dropDownMenu.Items[_primaryButton].Visible = true;
                    _primaryButton = value;
                    _dropDownMenu.Items[_primaryButton].AvailableChanged -= MenuItem_AvailableChanged;

                    if (_toolTipManager != null)
                    {
                        _toolTipManager.SetToolTip(this, _dropDownMenu.Items[_primaryButton].ToolTipText);
                    }

                    if (firstItemNeedsRepadding)
                    {
                        PadFirstItem();
                    }

                    // Unlike RepaintIfRequired, this does not adjust the padding or invalidate.
                    UpdateNeedsDownArrow();
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
            }
        }

        private void MenuItem_AvailableChanged(object sender, EventArgs e)
        {
            RepaintIfRequired();
        }

        /// <summary>
        /// Invalidates only the arrow area, and only when the pointer moves in or out of it.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs mevent)
        {
            try
            {
                base.OnMouseMove(mevent);

                if (_downArrowRectangle.IsEmpty && !DetermineDownArrowRectangle())
                {
                    return;
                }

                var wasOverDownArrow = _isOverDownArrow;
                _isOverDownArrow = _needsDownArrow && _downArrowRectangle.Contains(mevent.Location);

                if (wasOverDownArrow != _isOverDownArrow)
                {
                    Invalidate(_downArrowRectangle);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_isOverDownArrow)
            {
                _isOverDownArrow = false;
                Invalidate(_downArrowRectangle);
            }
        }

        /// <summary>
        /// Before extraction a click is a plain button click. After it, a click on the arrow opens
        /// the menu, and any other click performs the primary item's click, which for item 0
        /// reaches base.OnClick through Initial_Click.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            try
            {
                var overDownArrow = _isOverDownArrow && _needsDownArrow;

                if (_extractedDefault)
                {
                    // Hidden when the menu is about to open, visible before its click is
                    // performed.
                    _dropDownMenu.Items[_primaryButton].Visible = !overDownArrow;
                }

                if (overDownArrow)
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
                _logger.LogError("{ex}", ex);
            }
        }

        protected internal void OnDropDownOpening(EventArgs e) => DropDownOpening?.Invoke(this, e);


        [SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers", MessageId = "System.Windows.Forms.ToolStripDropDown.Show", Justification = "Don't think we have audit the user interface code")]
        private void DisplayMenu()
        {
            try
            {
                OnDropDownOpening(EventArgs.Empty);

                _dropDownMenu.Items[_primaryButton].Visible = false;

                _dropDownMenu.MinimumSize = new Size(Width, 0);

                var dropDownPoint = new Point(0, Height);
                int height_below = Screen.FromControl(this).WorkingArea.Bottom;
                int dropdown_height = PointToScreen(dropDownPoint).Y;

                if (height_below - dropdown_height < _dropDownMenu.Height)
                {
                    dropDownPoint = new Point(0, -_dropDownMenu.Height);
                }

                _dropDownMenu.Show(this, dropDownPoint);
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
        }

        /// <summary>
        /// Gives keyboard focus to the first item that is both available and enabled, skipping the
        /// hidden primary.
        /// </summary>
        private void SelectFirstItem()
        {
            try
            {
                for (int i = 0; i < _dropDownMenu.Items.Count; i++)
                {
                    if (_dropDownMenu.Items[i].Available && _dropDownMenu.Items[i].Enabled)
                    {
                        _dropDownMenu.Items[i].Select();
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
        }

        /// <summary>
        /// Both the arrow rectangle and the first item's padding depend on the control's size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);
                DetermineDownArrowRectangle();

                if (_extractedDefault)
                {
                    PadFirstItem();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// MinimumSize is cleared so the menu can shrink to its content. Spaces are then appended
        /// to item 0 until the menu is at least as wide as the button, and the last space is
        /// removed. If item 0 is not available, no padding is added.
        /// </summary>
        private void PadFirstItem()
        {
            try
            {
                _dropDownMenu.MinimumSize = new Size(0, 0);
                var theFirstItem = (ToolStripMenuItem)_dropDownMenu.Items[0];

                if (_primaryButton != 0)
                {
                    theFirstItem.Text = _firstItemText;
                }
                else
                {
                    theFirstItem.Text = String.Empty;
                }

                int foundAtWidth = 0;

                while (theFirstItem.Available && _dropDownMenu.Width < Width)
                {
                    foundAtWidth++;
                    theFirstItem.Text += " ";
                }

                if (foundAtWidth > 0)
                {
                    theFirstItem.Text = theFirstItem.Text.Substring(0, theFirstItem.Text.Length - 1);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Stops at the first available non-primary item; this is the same rule RepaintIfRequired
        /// relies on.
        /// </summary>
        private void UpdateNeedsDownArrow()
        {
            try
            {
                for (int i = 0; i < _dropDownMenu.Items.Count; i++)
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
                _logger.LogError("{ex}", ex);
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            try
            {
                base.OnPaint(pevent);

                // Computes the rectangle on demand and skips drawing when it is still empty, for
                // example on a zero-size control.
                if (_needsDownArrow && (!_downArrowRectangle.IsEmpty || DetermineDownArrowRectangle()))
                {
                    DrawDownArrow(pevent.Graphics);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Starts with a square at the right end of DisplayRectangle and insets it by the 3D border
        /// and focus thickness. The width is then clamped to 13..19 by moving only the left edge.
        /// Example: a 100x30 display area with a 2 pixel border and 1 pixel focus gives 73..97,
        /// clamped to 78..97, and the arrow lands at (78+2+4, 3+9) = (84,12).
        /// </summary>
        private bool DetermineDownArrowRectangle()
        {
            try
            {
                _downArrowRectangle = Rectangle.FromLTRB(
                    DisplayRectangle.Right - DisplayRectangle.Height,
                    DisplayRectangle.Top,
                    DisplayRectangle.Right,
                    DisplayRectangle.Height
                );

                _downArrowRectangle.Inflate(-(SystemInformation.Border3DSize.Width + SystemInformation.HorizontalFocusThickness),
                    -(SystemInformation.Border3DSize.Height + SystemInformation.VerticalFocusThickness));

                if (_downArrowRectangle.Width > MAX_RECTANGLE_WIDTH)
                {
                    _downArrowRectangle = Rectangle.FromLTRB(
                        _downArrowRectangle.Left + (_downArrowRectangle.Width - MAX_RECTANGLE_WIDTH),
                        _downArrowRectangle.Top,
                        _downArrowRectangle.Right,
                        _downArrowRectangle.Bottom
                    );
                }
                else if (_downArrowRectangle.Width < MIN_RECTANGLE_WIDTH)
                {
                    _downArrowRectangle = Rectangle.FromLTRB(
                        _downArrowRectangle.Left - (MIN_RECTANGLE_WIDTH - _downArrowRectangle.Width),
                        _downArrowRectangle.Top,
                        _downArrowRectangle.Right,
                        _downArrowRectangle.Bottom
                    );
                }

                _arrowLocation = _downArrowRectangle.Location;
                int x_offset = (_downArrowRectangle.Width - (ARROW_WIDTH + 2)) / 2;
                int y_offset = (_downArrowRectangle.Height - ARROW_HEIGHT) / 2;
                _arrowLocation.Offset(2 + x_offset, y_offset);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            // False means there is no usable area, so callers skip hit testing or drawing.
            return !_downArrowRectangle.IsEmpty;
        }

        /// <summary>
        /// Disabled buttons draw the glyph in ControlDark.
        /// </summary>
        private void DrawDownArrow(Graphics g)
        {
            try
            {
                Brush target;

                if (Enabled)
                {
                    target = SystemBrushes.ControlText;
                }
                else
                {
                    target = SystemBrushes.ControlDark;
                }

                using (Pen pen = new Pen(target))
                {
                    const int MAX = MAX_MARGIN;

                    // Row i runs from X+i to X+8-i, so row 0 is 9 pixels wide and row 3 is 3
                    // pixels wide. The tip pixel below fills (X+4, Y+4).
                    for (int i = 0; i < MAX; i++)
                    {
                        g.DrawLine(pen, _arrowLocation.X + i, _arrowLocation.Y + i, _arrowLocation.X + (ARROW_WIDTH - (i + 1)), _arrowLocation.Y + i);
                    }

                    g.FillRectangle(target, _arrowLocation.X + MAX, _arrowLocation.Y + MAX, MIN_MARGIN, MIN_MARGIN);
                }

                if (_isOverDownArrow)
                {
                    target = SystemBrushes.ActiveBorder;
                }
                else
                {
                    target = SystemBrushes.ActiveBorder;
                }

                // A highlight line at the arrow area's left edge and a second line one pixel to
                // its right form the divider between the body and the arrow.
                using (Pen pen = new Pen(SystemBrushes.ButtonHighlight))
                {
                    g.DrawLine(pen, _downArrowRectangle.X, _downArrowRectangle.Y + MIN_MARGIN, _downArrowRectangle.X, _downArrowRectangle.Bottom - SEPARATOR_WIDTH);
                }

                using (Pen pen = new Pen(target))
                {
                    g.DrawLine(pen, _downArrowRectangle.X + MIN_MARGIN, _downArrowRectangle.Y + MIN_MARGIN, _downArrowRectangle.X + MIN_MARGIN, _downArrowRectangle.Bottom - SEPARATOR_WIDTH);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                // Down opens the menu, selects the first usable item and consumes the key. Other
                // keys go to the base.
                if (keyData == Keys.Down && _needsDownArrow)
                {
                    DisplayMenu();
                    SelectFirstItem();
                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Redeclared so the designer default matches the value set in the constructor.
        /// </summary>
        [DefaultValue(TextImageRelation.ImageBeforeText)]
        public new TextImageRelation TextImageRelation
        {
            get => base.TextImageRelation;
            set => base.TextImageRelation = value;
        }

        /// <summary>
        /// Must be assigned for tooltips to be mirrored; setting it copies no tooltips already set
        /// on items.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolTip ToolTipManager
        {
            get => _toolTipManager;
            set => _toolTipManager = value;
        }

        /// <summary>
        /// Computed on first read; RepaintIfRequired uses its width when it adjusts the padding.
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
    }
}
