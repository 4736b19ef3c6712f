/*
 * Turns a WinForms button into a split button: the face runs one primary action, and a strip at
 * the right edge opens a ContextMenuStrip of alternatives. Menu index 0 is a hidden placeholder.
 * On the first AddItem it takes over the button's own text, image, tooltip and click, so that
 * action stays selectable after another item becomes primary. PrimaryItem copies the chosen item's
 * image and text onto the face, and DisplayMenu hides that item while the menu is open. The arrow
 * rectangle is computed lazily and on resize, and it feeds painting, hit-testing and preferred
 * size. Most members write exceptions to Trace and swallow them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Connectors.TrimNet.UI.WinForms
{
    public class DropDownButton : Button
    {
        private ContextMenuStrip _dropDownMenu;
        private ToolTip _toolTipManager;

        /// <summary>
        /// Stays empty until DetermineDownArrowRectangle runs; callers treat empty as "not computed
        /// yet".
        /// </summary>
        private Rectangle _downArrowRectangle = Rectangle.Empty;
        /// <summary>
        /// Top-left pixel of the arrow triangle inside _downArrowRectangle.
        /// </summary>
        private Point _arrowLocation = Point.Empty;
        /// <summary>
        /// True while the pointer is over the arrow strip, and only while the arrow is needed;
        /// OnClick uses it to choose between running the primary action and opening the menu.
        /// </summary>
        private bool _isOverDownArrow;
        /// <summary>
        /// True when at least one item other than the primary one is available, so the menu has
        /// something to offer.
        /// </summary>
        private bool _needsDownArrow;
        /// <summary>
        /// Set once ExtractDefault has copied the button's own text, image and click into
        /// placeholder item 0.
        /// </summary>
        private bool _extractedDefault;
        /// <summary>
        /// Menu index of the item whose image and text the face shows; 0 means the button's
        /// original action.
        /// </summary>
        private int _primaryButton;

        private const int ARROW_WIDTH = 9;
        private const int ARROW_HEIGHT = 5;
        private const int MAX_MARGIN = 4;
        private const int MIN_MARGIN = 1;
        private const int SEPARATOR_WIDTH = 2;
        /// <summary>
        /// With these values the strip is at most 9+4+4+2 = 19 pixels wide and at least 9+1+1+2 =
        /// 13.
        /// </summary>
        private const int MAX_RECTANGLE_WIDTH = ARROW_WIDTH + MAX_MARGIN + MAX_MARGIN + SEPARATOR_WIDTH;
        private const int MIN_RECTANGLE_WIDTH = ARROW_WIDTH + MIN_MARGIN + MIN_MARGIN + SEPARATOR_WIDTH;

        public DropDownButton()
        {
            try
            {
                base.TextImageRelation = TextImageRelation.ImageBeforeText;
                base.ImageAlign = ContentAlignment.MiddleCenter;
                base.TextAlign = ContentAlignment.MiddleCenter;

                _dropDownMenu = new ContextMenuStrip();
                _dropDownMenu.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
                _dropDownMenu.ShowCheckMargin = false;
                _dropDownMenu.AutoSize = true;
                // Reserves index 0 for the button's own action, so the first item added through
                // AddItem gets index 1.
                _dropDownMenu.Items.Add("");
                _dropDownMenu.Items[0].Visible = false;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _dropDownMenu.Dispose();
            }
            base.Dispose(disposing);
        }

        public int AddItem(string menu_text, Image image, EventHandler on_click, string tooltip = null)
        {
            // The returned index is the handle that ShowItem, HideItem and PrimaryItem take.
            ToolStripMenuItem item = new ToolStripMenuItem(menu_text, image, on_click);
            if (!string.IsNullOrEmpty(tooltip))
            {
                item.ToolTipText = tooltip;
            }
            return AddItem(item);
        }

        private void ExtractDefault()
        {
            try
            {
                // Text goes into both Tag and Text because PadFirstItem later rewrites Text with
                // padding, while Tag keeps the original for PrimaryItem and PadFirstItem to
                // restore.
                _dropDownMenu.Items[0].Image = Image;
                _dropDownMenu.Items[0].Tag = Text;
                _dropDownMenu.Items[0].Text = Text;

                if (_toolTipManager != null)
                {
                    _dropDownMenu.Items[0].ToolTipText = _toolTipManager.GetToolTip(this);
                }

                // Clicking item 0 raises the button's own Click through base.OnClick, which
                // bypasses the overridden OnClick routing.
                _dropDownMenu.Items[0].Click += Initial_Click;
                PadFirstItem();
                _extractedDefault = true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }
        private void Initial_Click(object sender, EventArgs e)
        {
            base.OnClick(e);
        }

        public int AddItem(ToolStripMenuItem menu_item)
        {
            // The button's own state is copied only on the first add, before any other item could
            // become primary.
            if (!_extractedDefault)
            {
                ExtractDefault();
            }

            // Items hidden or shown later can change whether the arrow is needed.
            menu_item.VisibleChanged += MenuItem_AvailableChanged;
            _dropDownMenu.Items.Add(menu_item);

            RepaintIfRequired();

            // The new item is last, so its index is Count - 1, counting placeholder 0.
            return _dropDownMenu.Items.Count - 1;
        }

        private void RepaintIfRequired()
        {
            try
            {
                var oldNeedsDownArrow = _needsDownArrow;
                UpdateNeedsDownArrow();
                // Repaints only when the arrow appears or disappears, not on every item change.
                if (oldNeedsDownArrow != _needsDownArrow)
                {
                    Invalidate();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Includes placeholder item 0.
        /// </summary>
        public int ItemCount => _dropDownMenu.Items.Count;

        public void ShowItem(int index)
        {
            // The primary item stays hidden, because the face already shows it.
            _dropDownMenu.Items[index].Visible = (index != _primaryButton);
        }

        public void HideItem(int index)
        {
            _dropDownMenu.Items[index].Visible = false;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PrimaryItem
        {
            get
            {
                return _primaryButton;
            }

            set
            {
                try
                {
                    // Re-selecting the current item is a no-op, so handlers are not subscribed
                    // twice.
                    if (value == _primaryButton)
                    {
                        return;
                    }
                    // Item 0's padded text depends on whether it is primary, so it must be
                    // re-padded when it enters or leaves that role.
                    bool paddingNecessary = (_primaryButton == 0 || value == 0);

                    Image = _dropDownMenu.Items[value].Image;
                    // Item 0's Text may hold padding spaces or be blank, so its original text
                    // comes from Tag.
                    if (value == 0)
                    {
                        Text = _dropDownMenu.Items[value].Tag as string;
                    }
                    else
                    {
                        Text = _dropDownMenu.Items[value].Text;
                    }
                    // The outgoing primary returns to the menu and is watched again for
                    // availability changes; the incoming one stops being watched, because
                    // UpdateNeedsDownArrow ignores the primary item.
                    _dropDownMenu.Items[_primaryButton].AvailableChanged += MenuItem_AvailableChanged;
                    _dropDownMenu.Items[_primaryButton].Visible = true;
                    _primaryButton = value;
                    _dropDownMenu.Items[_primaryButton].AvailableChanged -= MenuItem_AvailableChanged;
                    if (_toolTipManager != null)
                    {
                        // The face's tooltip follows the primary item.
                        _toolTipManager.SetToolTip(this, _dropDownMenu.Items[_primaryButton].ToolTipText);
                    }

                    if (paddingNecessary)
                    {
                        PadFirstItem();
                    }
                    UpdateNeedsDownArrow();
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e);
                }
            }
        }

        private void MenuItem_AvailableChanged(object sender, EventArgs e)
        {
            RepaintIfRequired();
        }

        protected override void OnMouseMove(MouseEventArgs mevent)
        {
            try
            {
                base.OnMouseMove(mevent);

                // Computes the rectangle on first use; hit-testing is skipped if it is still
                // empty.
                if (!_downArrowRectangle.IsEmpty || DetermineDownArrowRectangle())
                {
                    bool isOverRect = _isOverDownArrow;
                    // With no arrow drawn, the whole face acts as the primary action.
                    _isOverDownArrow = _needsDownArrow && _downArrowRectangle.Contains(mevent.Location);
                    if (isOverRect != _isOverDownArrow)
                    {
                        // Repaints only the arrow strip, and only when the hover state flips.
                        Invalidate(_downArrowRectangle);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            try
            {
                // Before DisplayMenu runs the menu, the primary item is hidden when the arrow is
                // clicked; otherwise it is made visible so PerformClick can reach it.
                if (_extractedDefault)
                {
                    _dropDownMenu.Items[_primaryButton].Visible = !_isOverDownArrow;
                }

                if (!_isOverDownArrow)
                {
                    if (_extractedDefault)
                    {
                        // For item 0 this ends in Initial_Click and so raises the button's own
                        // Click event.
                        _dropDownMenu.Items[_primaryButton].PerformClick();
                    }
                    else
                    {
                        // Until an item is added, it behaves as a plain button.
                        base.OnClick(e);
                    }
                }
                else
                {
                    DisplayMenu();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void DisplayMenu()
        {
            try
            {
                // The menu lists only alternatives, not the action already on the face.
                _dropDownMenu.Items[_primaryButton].Visible = false;
                // Makes the menu at least as wide as the button.
                _dropDownMenu.MinimumSize = new Size(Width, 0);

                Point p = new Point(0, Height);

                int bottom = Screen.FromControl(this).WorkingArea.Bottom;
                int controlBottom = PointToScreen(p).Y;

                // Opens above the button when there is not enough room below; for example, with
                // the working area bottom at 1040, the button bottom at 900 and a 200-pixel menu,
                // 140 < 200, so the menu opens at y = -200.
                if ((bottom - controlBottom) < _dropDownMenu.Height)
                {
                    p = new Point(0, -_dropDownMenu.Height);
                }
                _dropDownMenu.Show(this, p);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        private void SelectFirstItem()
        {
            try
            {
                for (int i = 0; i < _dropDownMenu.Items.Count; i++)
                {
                    // DisplayMenu has already hidden the primary item, so the first selectable
                    // alternative gets focus.
                    if (_dropDownMenu.Items[i].Available && _dropDownMenu.Items[i].Enabled)
                    {
                        _dropDownMenu.Items[i].Select();
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);
                // The arrow geometry depends on DisplayRectangle, so it is recomputed for each new
                // size.
                DetermineDownArrowRectangle();
                if (_extractedDefault)
                {
                    PadFirstItem();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void PadFirstItem()
        {
            try
            {
                // Clears the minimum size left by DisplayMenu, so the menu width reflects item
                // text alone.
                _dropDownMenu.MinimumSize = new Size(0, 0);

                ToolStripMenuItem firstItem = (ToolStripMenuItem)_dropDownMenu.Items[0];
                if (_primaryButton != 0)
                {
                    // A non-primary item 0 shows its original text; as primary it starts blank,
                    // since DisplayMenu hides it anyway.
                    firstItem.Text = firstItem.Tag as string;
                }
                else
                {
                    firstItem.Text = "";
                }

                int padding = 0;
                // Appends spaces until the menu is as wide as the button, then drops the last
                // space if any were added.
                while (_dropDownMenu.Width < Width)
                {
                    padding++;
                    firstItem.Text += " ";
                }

                if (padding > 0)
                {
                    firstItem.Text = firstItem.Text.Substring(0, firstItem.Text.Length - 1);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        private void UpdateNeedsDownArrow()
        {
            try
            {
                for (int i = 0; i < _dropDownMenu.Items.Count; i++)
                {
                    // Only an available non-primary item needs the arrow; with just placeholder 0
                    // as primary, the result is false.
                    if (i != _primaryButton && _dropDownMenu.Items[i].Available)
                    {
                        _needsDownArrow = true;
                        return;
                    }
                }
                _needsDownArrow = false;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            try
            {
                base.OnPaint(pevent);

                if (_needsDownArrow)
                {
                    // The arrow is drawn only when a non-empty rectangle can be obtained.
                    if (!_downArrowRectangle.IsEmpty || DetermineDownArrowRectangle())
                    {
                        DrawDownArrow(pevent.Graphics);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        private bool DetermineDownArrowRectangle()
        {
            try
            {
                // Starts with a square of side DisplayRectangle.Height at the right edge, then
                // shrinks it on all sides by the 3D border plus focus thickness.
                _downArrowRectangle = Rectangle.FromLTRB(
                    DisplayRectangle.Right - DisplayRectangle.Height,
                    DisplayRectangle.Top,
                    DisplayRectangle.Right,
                    DisplayRectangle.Height);

                _downArrowRectangle.Inflate(
                    -(SystemInformation.Border3DSize.Width + SystemInformation.HorizontalFocusThickness),
                    -(SystemInformation.Border3DSize.Height + SystemInformation.VerticalFocusThickness));

                // Clamps the width into 13..19 by moving only the left edge, so the strip stays
                // against the right side; for example, a width of 23 becomes 19 with Left
                // increased by 4.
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
                // The 2 skips the two separator lines drawn at X and X+1; for a 17x17 strip,
                // horizontalPadding is (17-9-2)/2 = 3, verticalPadding is (17-5)/2 = 6, and the
                // arrow starts 5 right and 6 down.
                int horizontalPadding = (_downArrowRectangle.Width - ARROW_WIDTH - 2) / 2;
                int verticalPadding = (_downArrowRectangle.Height - ARROW_HEIGHT) / 2;

                _arrowLocation.Offset(2 + horizontalPadding, verticalPadding);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            // Callers use the return value to decide whether drawing and hit-testing can proceed.
            return !_downArrowRectangle.IsEmpty;
        }

        private void DrawDownArrow(Graphics g)
        {
            try
            {
                Brush brush = null;
                if (Enabled)
                {
                    brush = SystemBrushes.ControlText;
                }
                else
                {
                    brush = SystemBrushes.ControlDark;
                }

                using (Pen p = new Pen(brush))
                {
                    // Row i runs from X+i to X+8-i, giving rows 9, 7, 5 and 3 pixels wide; the
                    // single pixel at (X+4, Y+4) is the tip, for a height of 5.
                    int rows = MAX_MARGIN;
                    for (int i = 0; i < rows; i++)
                    {
                        g.DrawLine(p,
                            _arrowLocation.X + i,
                            _arrowLocation.Y + i,
                            _arrowLocation.X + (ARROW_WIDTH - (i + 1)),
                            _arrowLocation.Y + i);
                    }

                    g.FillRectangle(brush, _arrowLocation.X + rows, _arrowLocation.Y + rows, 1, 1);
                }
                if (_isOverDownArrow)
                {
                    brush = SystemBrushes.ActiveBorder;
                }
                else
                {
                    brush = SystemBrushes.ActiveBorder;
                }

                // The two vertical lines at X and X+1 form the separator between the face and the
                // arrow strip.
                using (Pen p = new Pen(SystemBrushes.ButtonHighlight))
                {
                    g.DrawLine(p, _downArrowRectangle.X, _downArrowRectangle.Y + 1,
                        _downArrowRectangle.X, _downArrowRectangle.Bottom - 2);
                }

                using (Pen p = new Pen(brush))
                {
                    g.DrawLine(p, _downArrowRectangle.X + 1, _downArrowRectangle.Y + 1,
                        _downArrowRectangle.X + 1, _downArrowRectangle.Bottom - 2);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size s = base.GetPreferredSize(proposedSize);
            try
            {
                // Widens the preferred size by the strip so that AutoSize leaves room for the
                // arrow beside the text.
                if (_downArrowRectangle.IsEmpty)
                {
                    DetermineDownArrowRectangle();
                }
                s.Width += _downArrowRectangle.Width;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
            return s;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                // The Down key opens the menu with keyboard focus on an item, and returning true
                // consumes the key.
                if (keyData == Keys.Down && _needsDownArrow)
                {
                    DisplayMenu();
                    SelectFirstItem();
                    return true;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new TextImageRelation TextImageRelation
        {
            get
            {
                return base.TextImageRelation;
            }

            // These overrides discard the assigned value and reapply the fixed layout set in the
            // constructor, and they are hidden from the designer and its serialization.
            set
            {
                base.TextImageRelation = TextImageRelation.ImageBeforeText;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ContentAlignment ImageAlign
        {
            get
            {
                return base.ImageAlign;
            }

            set
            {
                base.ImageAlign = ContentAlignment.MiddleCenter;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ContentAlignment TextAlign
        {
            get
            {
                return base.TextAlign;
            }

            set
            {
                base.TextAlign = ContentAlignment.MiddleCenter;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolTip ToolTipManager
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
    }
}
