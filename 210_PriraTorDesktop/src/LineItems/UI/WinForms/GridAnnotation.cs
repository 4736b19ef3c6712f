/*
 * Draws an editable table grid as annotation elements on its own layer of a NotateXpress control,
 * and keeps two views of it in step. One view is the model lists of line rectangles, which hold
 * every row and column line including the outer edges. The other is the drawn RectangleTool
 * elements for the border, the interior lines, row shading and a selected cell. SetupGrid builds
 * both from caller rectangles, and DrawGrid then puts the lines on the layer. While a line is
 * dragged, MoveRow and MoveColumn change only the drawn elements; CommitRowMove and
 * CommitColumnMove then update the model, and Reset redraws the elements from the model. Inserts
 * and deletes change both views at once, and hit tests and drag limits read the model lists.
 */
namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using Drarivan.NotateXpressSdk;
    using Drawing.Extensions;
    using PriraTor.Core.LineItems;

    class GridAnnotation
    {
        private readonly Color _boundaryColour = Color.Orange;

        private readonly Color _headerRowColour = Color.SteelBlue;

        private readonly Color _selectedCellColour = SystemColors.Highlight;

        /// <summary>
        /// Pen width of every line. It is also the thickness of each model line rectangle and the
        /// margin SetupGrid adds around the frame.
        /// </summary>
        private readonly int _lineWidth = 2;

        /// <summary>
        /// Pixels the drag-boundary methods keep between a dragged line and its neighbours.
        /// </summary>
        private readonly int _dragBuffer = 3;

        /// <summary>
        /// Outline of the whole grid. It is null after Clear until SetupGrid runs again.
        /// </summary>
        private RectangleTool _borderLine;

        /// <summary>
        /// Drawn interior column lines. Element k belongs to _columnLineRectangles[k + 1], because
        /// the first and last model entries are the outer edges, which _borderLine draws.
        /// </summary>
        private readonly List<RectangleTool> _columnLines = new();

        /// <summary>
        /// Drawn interior row lines. Element k belongs to _rowLineRectangles[k + 1], for the same
        /// reason as the column lines.
        /// </summary>
        private readonly List<RectangleTool> _rowLines = new();

        /// <summary>
        /// One slot per grid row, indexed by row. A slot is null when the row is not ignored, and
        /// otherwise holds the shading element on the layer.
        /// </summary>
        private readonly List<RectangleTool> _ignoredRows = new();

        /// <summary>
        /// Highlight for the selected cell. It is created on the first DrawSelectedCell call and
        /// reused after that.
        /// </summary>
        private RectangleTool _selectedCellLine;

        /// <summary>
        /// Model positions of all column lines from left to right, including both outer edges. Each
        /// is lineWidth wide and as tall as the grid.
        /// </summary>
        private List<Rectangle> _columnLineRectangles = new();

        /// <summary>
        /// Model positions of all row lines from top to bottom, including both outer edges. Each is
        /// lineWidth tall and as wide as the grid.
        /// </summary>
        private List<Rectangle> _rowLineRectangles = new();

        private readonly Layer _gridLayer;

        public GridDrawTypes DrawType { get; set; } = GridDrawTypes.Full;

        /// <summary>
        /// Clear deletes every element of this layer, so the grid keeps a layer of its own.
        /// </summary>
        internal GridAnnotation(NotateXpress annotation_control, List<Rectangle> column_line_rectangles, List<Rectangle> row_line_rectangles, GridDrawTypes draw_type)
        {
            _gridLayer = new Layer();
            annotation_control.Layers.Add(_gridLayer);
            SetupGrid(column_line_rectangles, row_line_rectangles, draw_type);
        }

        /// <summary>
        /// The first entry of each list gives the frame: row_rectangles[0] supplies the top-left
        /// corner and width, and column_rectangles[0] supplies the height. Later entries are
        /// interior lines. Both lists must be non-empty. When the pen is wider than one pixel, the
        /// first entry of each caller list is replaced in place.
        /// </summary>
        private void SetupGrid(List<Rectangle> column_rectangles, List<Rectangle> row_rectangles, GridDrawTypes draw_type)
        {
            DrawType = draw_type;

            Rectangle grid_dimensions = new(row_rectangles[0].Location, new Size(row_rectangles[0].Width, column_rectangles[0].Height));
            // The frame grows by lineWidth - 1 on every side so the border pen stays outside the
            // content. With width 2, a frame at (10,20) sized 100x50 becomes (9,19) sized 102x52,
            // and both first entries move to that corner.
            if (_lineWidth > 1)
            {
                grid_dimensions.Inflate(_lineWidth - 1, _lineWidth - 1);
                column_rectangles[0] = new Rectangle(grid_dimensions.X, grid_dimensions.Y, _lineWidth, grid_dimensions.Height);
                row_rectangles[0] = new Rectangle(grid_dimensions.X, grid_dimensions.Y, grid_dimensions.Width, _lineWidth);
            }

            _borderLine = CreateGridLine(grid_dimensions, _lineWidth, _boundaryColour, _boundaryColour, BackStyle.Transparent);


            // Every line is rebuilt to span the whole frame at pen width. Only the X or Y of each
            // input entry is kept.
            _columnLineRectangles = column_rectangles.Select(column => new Rectangle(column.X, grid_dimensions.Y, _lineWidth, grid_dimensions.Height)).ToList();
            _rowLineRectangles = row_rectangles.Select(row => new Rectangle(grid_dimensions.X, row.Y, grid_dimensions.Width, _lineWidth)).ToList();

            // Closing right and bottom edges are appended so each model list holds both outer
            // edges. With the frame above, the right edge sits at X 9 + 102 - 1 = 110.
            _columnLineRectangles.Add(new Rectangle(grid_dimensions.Right - (_lineWidth - 1), grid_dimensions.Y, _lineWidth, grid_dimensions.Height));
            _rowLineRectangles.Add(new Rectangle(grid_dimensions.X, grid_dimensions.Bottom - (_lineWidth - 1), grid_dimensions.Width, _lineWidth));

            _columnLines.Clear();
            _rowLines.Clear();
            _ignoredRows.Clear();

            // Only interior lines get elements, so the loop starts at 1 and stops before the
            // appended edge.
            for (int i = 1; i < _rowLineRectangles.Count - 1; i++)
            {
                AddRowLine(GetRowBoundingRectangle(_rowLineRectangles[i].Y));
            }

            // This adds one more slot than there are interior row lines, giving one slot per row.
            _ignoredRows.Add(null);

            // The header colour can only be applied once the row elements exist.
            UpdateHeaderRowStyle();

            for (int i = 1; i < _columnLineRectangles.Count - 1; i++)
            {
                AddColumnLine(GetColumnBoundingRectangle(_columnLineRectangles[i].X));
            }
        }

        /// <summary>
        /// Rebuilds the grid after deleting all existing elements, so ignored-row shading and the
        /// selected cell are lost. The new lines are not on the layer until DrawGrid runs.
        /// </summary>
        internal void Update(List<Rectangle> column_rectangles, List<Rectangle> row_rectangles, GridDrawTypes draw_type)
        {
            Clear();
            SetupGrid(column_rectangles, row_rectangles, draw_type);
        }

        /// <summary>
        /// Puts the elements built by SetupGrid on the layer. The border is added last;
        /// AddUnderBorder restores that same order after later inserts by bringing the border
        /// forward.
        /// </summary>
        internal void DrawGrid()
        {
            foreach (RectangleTool tool in _rowLines)
            {
                _gridLayer.Elements.Add(tool);
            }

            foreach (RectangleTool tool in _columnLines)
            {
                _gridLayer.Elements.Add(tool);
            }

            _gridLayer.Elements.Add(_borderLine);
        }

        /// <summary>
        /// Creates the element without adding it to the layer. It also adds a null shading slot,
        /// which keeps _ignoredRows one longer than _rowLines.
        /// </summary>
        internal void AddRowLine(Rectangle row_rectangle)
        {
            _rowLines.Add(CreateGridLine(row_rectangle, _lineWidth, _boundaryColour, _boundaryColour));
            _ignoredRows.Add(null);
        }

        /// <summary>
        /// In Full mode the first interior row line, the one under the header row, takes the header
        /// colour; NoHeader sets it back to the boundary colour. The second line is reset to the
        /// boundary colour whenever it exists, because an insert above the header line shifts the
        /// old header line to index 1. Other draw types leave the first line unchanged.
        /// </summary>
        internal void UpdateHeaderRowStyle()
        {
            if (DrawType == GridDrawTypes.Full)
            {
                if (_rowLines.Count > 0 && _rowLines[0].PenColor != _headerRowColour)
                {
                    _rowLines[0].PenColor = _headerRowColour;
                }
            }
            else if (DrawType == GridDrawTypes.NoHeader)
            {
                if (_rowLines.Count > 0 && _rowLines[0].PenColor != _boundaryColour)
                {
                    _rowLines[0].PenColor = _boundaryColour;
                }
            }

            if (_rowLines.Count > 1 && _rowLines[1].PenColor != _boundaryColour)
            {
                _rowLines[1].PenColor = _boundaryColour;
            }
        }

        internal void SetIgnoreRow(AnnotationGridRowIndex row_index, bool ignore)
        {
            // Acts only when the state changes, so a repeated call with the same value does
            // nothing.
            if (ignore == (_ignoredRows[row_index.Value] == null))
            {
                if (ignore)
                {
                    _ignoredRows[row_index.Value] = GenerateIgnoredRowBackground(row_index.Value);
                    _gridLayer.Elements.Add(_ignoredRows[row_index.Value]);
                    // The shading goes behind the lines so they stay visible.
                    SendToBack(_ignoredRows[row_index.Value]);
                }
                else
                {
                    // DeleteSelected removes every selected element of the layer. The shading is
                    // selected on its own, deleted, and then its slot is cleared.
                    _ignoredRows[row_index.Value].Selected = true;
                    _gridLayer.Elements.DeleteSelected();
                    _ignoredRows[row_index.Value] = null;
                }
            }
        }

        private RectangleTool GenerateIgnoredRowBackground(int row_index)
        {
            return CreateGridLine(IgnoreRowRectangle(row_index), 0, Color.Transparent, Color.WhiteSmoke, BackStyle.Semitransparent);
        }

        /// <summary>
        /// Covers the row between the drawn lines, inset one pixel from the border at the sides. It
        /// reads the elements, not the model, so it follows moves that are not yet committed. Row 0
        /// runs from the border top to the first interior line, or covers the whole grid when there
        /// is none. A row at or past the last interior line runs down to the border bottom.
        /// </summary>
        private Rectangle IgnoreRowRectangle(int row_index)
        {
            if (row_index == 0)
            {
                int bottom = _rowLines.Count == 0 ? _borderLine.BoundingRectangle.Bottom + 1 : _rowLines[0].BoundingRectangle.Top + 1;
                return Rectangle.FromLTRB(_borderLine.BoundingRectangle.Left + 1, _borderLine.BoundingRectangle.Top + 1, _borderLine.BoundingRectangle.Right - 1, bottom);
            }

            if (row_index >= _rowLines.Count)
            {
                return Rectangle.FromLTRB(_borderLine.BoundingRectangle.Left + 1, _rowLines.Last().BoundingRectangle.Top + 1, _borderLine.BoundingRectangle.Right - 1, _borderLine.BoundingRectangle.Bottom + 1);
            }

            return Rectangle.FromLTRB(_borderLine.BoundingRectangle.Left + 1, _rowLines[row_index - 1].BoundingRectangle.Top + 1, _borderLine.BoundingRectangle.Right - 1, _rowLines[row_index].BoundingRectangle.Top + 1);
        }

        internal void AddColumnLine(Rectangle column_rectangle)
        {
            _columnLines.Add(CreateGridLine(column_rectangle, _lineWidth, _boundaryColour, _boundaryColour));
        }

        /// <summary>
        /// Runs from column_left to the frame's right edge at full height. E.g. a frame right of
        /// 111 and a left of 50 give width 61.
        /// </summary>
        private Rectangle GetColumnBoundingRectangle(int column_left)
        {
            return new Rectangle(column_left, _columnLineRectangles[0].Top, _rowLineRectangles[0].Right - column_left, _columnLineRectangles[0].Height);
        }

        /// <summary>
        /// Each line element is a rectangle reaching to the grid's bottom (rows) or right
        /// (columns). Only its top or left edge shows as a line, because its other edges lie on the
        /// border.
        /// </summary>
        private Rectangle GetRowBoundingRectangle(int row_top)
        {
            return new Rectangle(_rowLineRectangles[0].Left, row_top, _rowLineRectangles[0].Width, _columnLineRectangles[0].Bottom - row_top);
        }

        /// <summary>
        /// Elements cannot be resized or moved and show no handles, so the grid changes only
        /// through this class.
        /// </summary>
        private RectangleTool CreateGridLine(Rectangle bounding_rectangle, int pen_width, Color pen_colour, Color fill_colour, BackStyle back_style = BackStyle.Transparent)
        {
            return new RectangleTool()
            {
                BackStyle = back_style,
                FillColor = fill_colour,
                PenColor = pen_colour,
                PenWidth = pen_width,
                BoundingRectangle = bounding_rectangle,
                Sizeable = false,
                Moveable = false,
                ShowHandles = false
            };
        }

        /// <summary>
        /// Rebuilds the border and every line element from the model lists, undoing any MoveRow or
        /// MoveColumn that was not committed. Element i takes model entry i + 1. Shading and the
        /// highlight are left as they are.
        /// </summary>
        internal void Reset()
        {
            _borderLine.BoundingRectangle = new Rectangle(_rowLineRectangles[0].Location, new Size(_rowLineRectangles[0].Width, _columnLineRectangles[0].Height));

            for (int i = 0; i < _rowLines.Count; i++)
            {
                _rowLines[i].BoundingRectangle = GetRowBoundingRectangle(_rowLineRectangles[i + 1].Y);
            }

            for (int i = 0; i < _columnLines.Count; i++)
            {
                _columnLines[i].BoundingRectangle = GetColumnBoundingRectangle(_columnLineRectangles[i + 1].X);
            }
        }

        /// <summary>
        /// Outer frame from the model: top-left corner and width come from the top edge, height
        /// from the left edge.
        /// </summary>
        internal Rectangle Dimensions
        {
            get
            {
                return new Rectangle(_rowLineRectangles[0].Location, new Size(_rowLineRectangles[0].Width, _columnLineRectangles[0].Height));
            }
        }

        internal Layer AnnotationLayer
        {
            get
            {
                return _gridLayer;
            }
        }

        /// <summary>
        /// Inserts a model line at row_location before the first line lying below it, or at the end
        /// when there is none, and returns the new model index. An insert above the top or below
        /// the bottom makes the new line the frame edge. The grid stretches to it, and the old edge
        /// becomes an interior line with its own element.
        /// </summary>
        internal AnnotationRowLineIndex InsertRow(int row_location)
        {
            int row_line_index = _rowLineRectangles.FindIndex(row => row.Y > row_location);
            if (row_line_index == -1)
            {
                row_line_index = _rowLineRectangles.Count;
            }
            _rowLineRectangles.Insert(row_line_index, new(_rowLineRectangles[0].X, row_location, _rowLineRectangles[0].Width, _lineWidth));
            // Keeps one shading slot per row; the new slot is null.
            _ignoredRows.Insert(Math.Max(0, row_line_index - 1), null);

            // Element index for this model index. It is one lower because the top edge has no
            // element.
            int stretch_index = row_line_index - 1;


            Rectangle stretch_line = _rowLineRectangles[row_line_index];
            // Example: lines at Y 19, 40, 69 and an insert at 100 give index 3, the last. The old
            // bottom at 69 gets element _rowLines.Count, and the frame grows by 100 - 69 = 31.
            if (row_line_index == 0 || row_line_index == _rowLineRectangles.Count - 1)
            {
                int top_offset = 0;
                int height_offset = 0;
                if (row_line_index == 0)
                {
                    stretch_index = 0;
                    stretch_line = _rowLineRectangles[1];
                    // top_offset is negative, so the frame top moves up to the new line, and the
                    // old top at index 1 becomes the first interior line.
                    top_offset = _rowLineRectangles[0].Y - _rowLineRectangles[1].Y;
                }
                else
                {
                    stretch_index = _rowLines.Count();
                    stretch_line = _rowLineRectangles[_rowLineRectangles.Count - 2];
                    height_offset = _rowLineRectangles[_rowLineRectangles.Count - 1].Y - _rowLineRectangles[_rowLineRectangles.Count - 2].Y;
                }

                // Stretching runs before the element is built, because GetRowBoundingRectangle
                // reads the frame bottom from the column model lines.
                StretchLineRectanglesVertically(top_offset, height_offset);
                StretchVertically(top_offset, height_offset);
            }
            _rowLines.Insert(stretch_index, CreateGridLine(GetRowBoundingRectangle(stretch_line.Top), _lineWidth, _boundaryColour, _boundaryColour));
            // The new line goes behind the existing elements. The header colour is then applied
            // again, because the line under the header may have changed index.
            AddToBack(_rowLines[stretch_index]);
            UpdateHeaderRowStyle();
            return new AnnotationRowLineIndex(row_line_index);
        }

        /// <summary>
        /// Follows the same steps as InsertRow for columns, but with no shading slots or header
        /// colour.
        /// </summary>
        internal AnnotationColumnLineIndex InsertColumn(int column_location)
        {
            int column_line_index = _columnLineRectangles.FindIndex(column => column.X > column_location);
            if (column_line_index == -1)
            {
                column_line_index = _columnLineRectangles.Count;
            }
            _columnLineRectangles.Insert(column_line_index, new(column_location, _columnLineRectangles[0].Y, _lineWidth, _columnLineRectangles[0].Height));

            int stretch_index = column_line_index - 1;
            Rectangle stretch_line = _columnLineRectangles[column_line_index];
            if (column_line_index == 0 || column_line_index == _columnLineRectangles.Count - 1)
            {
                int left_offset = 0;
                int width_offset = 0;
                if (column_line_index == 0)
                {
                    stretch_index = 0;
                    stretch_line = _columnLineRectangles[1];
                    left_offset = _columnLineRectangles[0].X - _columnLineRectangles[1].X;
                }
                else
                {
                    stretch_index = _columnLines.Count();
                    stretch_line = _columnLineRectangles[_columnLineRectangles.Count - 2];
                    width_offset = _columnLineRectangles[_columnLineRectangles.Count - 1].X - _columnLineRectangles[_columnLineRectangles.Count - 2].X;
                }

                StretchLineRectanglesHorizontally(left_offset, width_offset);
                StretchHorizontally(left_offset, width_offset);
            }

            _columnLines.Insert(stretch_index, CreateGridLine(GetColumnBoundingRectangle(stretch_line.Left), _lineWidth, _boundaryColour, _boundaryColour));
            // Brings the border forward so the new line does not cover it.
            AddUnderBorder(_columnLines[stretch_index]);

            return new AnnotationColumnLineIndex(column_line_index);
        }

        /// <summary>
        /// Removes model line line.Value, its element, and the shading slot of the row above it.
        /// Deleting an outer edge instead deletes the element of the next line in, since that line
        /// becomes the edge drawn by the border. The frame then shrinks by the gap between the two
        /// lines.
        /// </summary>
        internal void DeleteRow(AnnotationRowLineIndex line)
        {
            int row_line_index = line.Value;
            int delete_annotation_index = row_line_index - 1;
            int top_offset = 0;
            int height_offset = 0;
            if (row_line_index == 0 || row_line_index == _rowLineRectangles.Count - 1)
            {
                if (row_line_index == 0)
                {
                    delete_annotation_index = 0;
                    // Positive, so the frame top moves down. E.g. lines at 19 and 40 give 21.
                    top_offset = _rowLineRectangles[1].Y - _rowLineRectangles[0].Y;
                }
                else
                {
                    delete_annotation_index = _rowLines.Count() - 1;
                    // Negative, so the frame bottom moves up to the second-last line.
                    height_offset = _rowLineRectangles[_rowLineRectangles.Count - 2].Y - _rowLineRectangles[_rowLineRectangles.Count - 1].Y;
                }
            }

            _rowLines[delete_annotation_index].Selected = true;
            if (_ignoredRows[Math.Max(0, row_line_index - 1)] != null)
            {
                _ignoredRows[Math.Max(0, row_line_index - 1)].Selected = true;
            }
            // One call removes the line and, when present, its shading.
            _gridLayer.Elements.DeleteSelected();
            // Merges row k-1 with its neighbour by dropping one slot. If that slot held shading,
            // the element is deleted together with the line.
            _ignoredRows.RemoveAt(Math.Max(0, row_line_index - 1));
            _rowLines.RemoveAt(delete_annotation_index);
            _rowLineRectangles.RemoveAt(row_line_index);

            // Fits the remaining elements and column model lines to the smaller frame once the
            // edge line is gone.
            if (top_offset != 0 || height_offset != 0)
            {
                StretchLineRectanglesVertically(top_offset, height_offset);
                StretchVertically(top_offset, height_offset);
            }


            // Applies the header colour again, because a different line may now be first.
            UpdateHeaderRowStyle();
        }

        /// <summary>
        /// Mirrors DeleteRow for columns, with no shading or header colour to update.
        /// </summary>
        internal void DeleteColumn(AnnotationColumnLineIndex line)
        {
            int column_line_index = line.Value;
            int delete_annotation_index = column_line_index - 1;
            int left_offset = 0;
            int width_offset = 0;
            if (column_line_index == 0 || column_line_index == _columnLineRectangles.Count - 1)
            {
                if (column_line_index == 0)
                {
                    delete_annotation_index = 0;
                    left_offset = _columnLineRectangles[1].X - _columnLineRectangles[0].X;
                }
                else
                {
                    delete_annotation_index = _columnLines.Count() - 1;
                    width_offset = _columnLineRectangles[_columnLineRectangles.Count - 2].X - _columnLineRectangles[_columnLineRectangles.Count - 1].X;
                }
            }

            _columnLines[delete_annotation_index].Selected = true;
            _gridLayer.Elements.DeleteSelected();
            _columnLines.RemoveAt(delete_annotation_index);
            _columnLineRectangles.RemoveAt(column_line_index);

            if (left_offset != 0 || width_offset != 0)
            {
                StretchLineRectanglesHorizontally(left_offset, width_offset);
                StretchHorizontally(left_offset, width_offset);
            }
        }

        /// <summary>
        /// Drag preview: changes only drawn elements and leaves the model unchanged until
        /// CommitColumnMove. An interior line passes x_offset as its element's left-edge offset,
        /// while an outer edge stretches the whole drawn grid.
        /// </summary>
        internal void MoveColumn(AnnotationColumnLineIndex line, int x_offset)
        {
            int column_index = line.Value;
            if (column_index != 0 && column_index < _columnLineRectangles.Count - 1)
            {
                _columnLines[column_index - 1].BoundingRectangle = _columnLines[column_index - 1].BoundingRectangle.StretchHorizontally(x_offset, 0);
            }
            else
            {
                int left_offset = 0;
                int width_offset = 0;
                if (column_index == 0)
                {
                    left_offset = x_offset;
                }
                else
                {
                    width_offset = x_offset;
                }

                StretchHorizontally(left_offset, width_offset);
            }
        }

        /// <summary>
        /// Row version of MoveColumn. The shading of the row above takes the offset on its bottom,
        /// and the row below takes it on its top, so both follow the dragged line.
        /// </summary>
        internal void MoveRow(AnnotationRowLineIndex line, int y_offset)
        {
            int row_index = line.Value;
            if (row_index != 0 && row_index < _rowLineRectangles.Count - 1)
            {
                _rowLines[row_index - 1].BoundingRectangle = _rowLines[row_index - 1].BoundingRectangle.StretchVertically(y_offset, 0);
            }
            else if (row_index == 0)
            {
                StretchVertically(y_offset, 0);
            }
            else
            {
                StretchVertically(0, y_offset);
            }

            if (row_index > 0 && _ignoredRows[row_index - 1] != null)
            {
                _ignoredRows[row_index - 1].BoundingRectangle = _ignoredRows[row_index - 1].BoundingRectangle.StretchVertically(0, y_offset);
            }

            if (row_index < _ignoredRows.Count && _ignoredRows[row_index] != null)
            {
                _ignoredRows[row_index].BoundingRectangle = _ignoredRows[row_index].BoundingRectangle.StretchVertically(y_offset, 0);
            }
        }

        /// <summary>
        /// Writes the drag offset into the model after MoveRow has moved the elements. For an outer
        /// edge, the column model lines are stretched too, so Dimensions and the hit tests see the
        /// new frame.
        /// </summary>
        internal void CommitRowMove(AnnotationRowLineIndex line, int y_offset)
        {
            int row_index = line.Value;
            _rowLineRectangles[row_index] = _rowLineRectangles[row_index].OffsetAsNew(0, y_offset);
            if (row_index == 0 || row_index == _rowLineRectangles.Count - 1)
            {
                int top_offset = 0;
                int height_offset = 0;
                if (row_index == 0)
                {
                    top_offset = y_offset;
                }
                else
                {
                    height_offset = y_offset;
                }

                StretchLineRectanglesVertically(top_offset, height_offset);
            }
        }

        /// <summary>
        /// Column version of CommitRowMove; for an outer edge the row model lines are stretched.
        /// </summary>
        internal void CommitColumnMove(AnnotationColumnLineIndex line_index, int x_offset)
        {
            _columnLineRectangles[line_index.Value] = _columnLineRectangles[line_index.Value].OffsetAsNew(x_offset, 0);
            if (line_index.Value == 0 || line_index.Value == _columnLineRectangles.Count - 1)
            {
                int left_offset = 0;
                int width_offset = 0;
                if (line_index.Value == 0)
                {
                    left_offset = x_offset;
                }
                else
                {
                    width_offset = x_offset;
                }

                StretchLineRectanglesHorizontally(left_offset, width_offset);
            }
        }

        /// <summary>
        /// Row model lines span the frame width, so any change to the left or right edge resizes
        /// every one of them.
        /// </summary>
        private void StretchLineRectanglesHorizontally(int left_offset, int width_offset)
        {
            _rowLineRectangles = _rowLineRectangles.Select(row => row.StretchHorizontally(left_offset, width_offset)).ToList();
        }

        /// <summary>
        /// Column model lines span the frame height, so any change to the top or bottom edge
        /// resizes every one of them.
        /// </summary>
        private void StretchLineRectanglesVertically(int top_offset, int height_offset)
        {
            _columnLineRectangles = _columnLineRectangles.Select(column => column.StretchVertically(top_offset, height_offset)).ToList();
        }

        /// <summary>
        /// Row elements span the full width and take both offsets. Column elements run from their
        /// own X to the right edge, so only width_offset applies to them.
        /// </summary>
        private void StretchHorizontally(int left_offset, int width_offset)
        {
            _borderLine.BoundingRectangle = _borderLine.BoundingRectangle.StretchHorizontally(left_offset, width_offset);

            foreach (var row in _rowLines)
            {
                row.BoundingRectangle = row.BoundingRectangle.StretchHorizontally(left_offset, width_offset);
            }

            if (width_offset != 0)
            {
                foreach (RectangleTool column in _columnLines)
                {
                    column.BoundingRectangle = column.BoundingRectangle.StretchHorizontally(0, width_offset);
                }
            }
        }

        /// <summary>
        /// Column elements span the full height and take both offsets. Row elements reach from
        /// their own Y to the bottom, so only height_offset applies to them.
        /// </summary>
        private void StretchVertically(int top_offset, int height_offset)
        {
            _borderLine.BoundingRectangle = _borderLine.BoundingRectangle.StretchVertically(top_offset, height_offset);

            foreach (var column in _columnLines)
            {
                column.BoundingRectangle = column.BoundingRectangle.StretchVertically(top_offset, height_offset);
            }

            if (height_offset != 0)
            {
                foreach (RectangleTool row in _rowLines)
                {
                    row.BoundingRectangle = row.BoundingRectangle.StretchVertically(0, height_offset);
                }
            }
        }

        /// <summary>
        /// Suggests a Y for a new row line. Before the first line it mirrors the first row upward,
        /// past the end it mirrors the last row downward, and otherwise it takes the midpoint of
        /// lines Value - 1 and Value. E.g. with lines at 19, 40, 69: index 0 gives 2*19 - 40 = -2,
        /// index 3 gives 2*69 - 40 = 98, and index 2 gives 40 + 29/2 = 54 by integer division.
        /// </summary>
        internal int CalculateNewRowPosition(AnnotationGridRowIndex row_index)
        {
            if (row_index.Value < 1)
            {
                return 2 * _rowLineRectangles[0].Y - _rowLineRectangles[1].Y;
            }

            if (row_index.Value >= _rowLineRectangles.Count)
            {
                return 2 * _rowLineRectangles.Last().Y - _rowLineRectangles[_rowLineRectangles.Count - 2].Y;
            }

            return _rowLineRectangles[row_index.Value - 1].Y +
                    (_rowLineRectangles[row_index.Value].Y - _rowLineRectangles[row_index.Value - 1].Y) / 2;
        }

        /// <summary>
        /// Works the same way as CalculateNewRowPosition, using X positions of column lines.
        /// </summary>
        internal int CalculateNewColumnPosition(AnnotationColumnLineIndex column_index)
        {
            if (column_index.Value < 1)
            {
                return 2 * _columnLineRectangles[0].X - _columnLineRectangles[1].X;
            }

            if (column_index.Value >= _columnLineRectangles.Count)
            {
                return 2 * _columnLineRectangles.Last().X - _columnLineRectangles[_columnLineRectangles.Count - 2].X;
            }

            return _columnLineRectangles[column_index.Value - 1].X +
                    (_columnLineRectangles[column_index.Value].X - _columnLineRectangles[column_index.Value - 1].X) / 2;
        }

        /// <summary>
        /// Places the highlight inside the cell. Left and top start past the line pen; right and
        /// bottom stop at the next line, but at least one pixel inside the outer border. E.g.
        /// column lines at X 9, 50, 110 and column 1 give left 52 and right min(110, 109) = 109.
        /// </summary>
        internal void DrawSelectedCell(AnnotationCellPosition position)
        {
            int left = _columnLineRectangles[position.ColumnIndex.Value].X + _lineWidth;
            int top = _rowLineRectangles[position.RowIndex.Value].Y + _lineWidth;
            int right = Math.Min(_columnLineRectangles[position.ColumnIndex.Value + 1].X, _columnLineRectangles.Last().X - 1);
            int bottom = Math.Min(_rowLineRectangles[position.RowIndex.Value + 1].Y, _rowLineRectangles.Last().Y - 1);

            Rectangle bounding_rectangle = Rectangle.FromLTRB(left, top, right, bottom);

            if (_selectedCellLine == null)
            {
                _selectedCellLine = CreateGridLine(bounding_rectangle, _lineWidth, _selectedCellColour, Color.AliceBlue, BackStyle.Semitransparent);
                _gridLayer.Elements.Add(_selectedCellLine);
            }
            else
            {
                _selectedCellLine.BoundingRectangle = bounding_rectangle;
            }

            // Brought forward on every call so lines or shading added since do not hide it.
            BringToFront(_selectedCellLine);
        }

        /// <summary>
        /// Moves the highlight during a drag without touching the model.
        /// </summary>
        internal void StretchSelectedCellHorizontally(int left_offset, int width_offset)
        {
            _selectedCellLine.BoundingRectangle = _selectedCellLine.BoundingRectangle.StretchHorizontally(left_offset, width_offset);
        }

        internal void StretchSelectedCellVertically(int top_offset, int height_offset)
        {
            _selectedCellLine.BoundingRectangle = _selectedCellLine.BoundingRectangle.StretchVertically(top_offset, height_offset);
        }

        /// <summary>
        /// Counts include both outer edges, so n columns give n + 1 lines.
        /// </summary>
        internal int ColumnLineCount => _columnLineRectangles.Count;

        internal int RowLineCount => _rowLineRectangles.Count;

        /// <summary>
        /// Deletes every element on the grid layer, including shading and the highlight, and
        /// empties both views. Afterwards, methods that read _borderLine or the first model entries
        /// need SetupGrid to run again through Update.
        /// </summary>
        internal void Clear()
        {
            _gridLayer.Select();
            foreach (Element element in _gridLayer.Elements)
            {
                element.Selected = true;
            }

            _gridLayer.Elements.DeleteSelected();

            _columnLineRectangles.Clear();
            _rowLineRectangles.Clear();
            _columnLines.Clear();
            _rowLines.Clear();
            _ignoredRows.Clear();
            _borderLine = null;
            _selectedCellLine = null;
        }

        /// <summary>
        /// Reports -1 on any axis where the cursor is over a line; the line indexes should come
        /// from CursorIsWithinGrid.
        /// </summary>
        internal AnnotationCellPosition CellContainingCursor(Point cursor_location, AnnotationColumnLineIndex over_column_line, AnnotationRowLineIndex over_row_line)
        {
            var position = CellContainingCursor(cursor_location);

            if (over_column_line.Value > -1)
            {
                position.ColumnIndex = new AnnotationGridColumnIndex(-1);
            }

            if (over_row_line.Value > -1)
            {
                position.RowIndex = new AnnotationGridRowIndex(-1);
            }

            return position;
        }

        internal bool CursorIsWithinGrid(Point cursor_location, out AnnotationColumnLineIndex over_column_line, out AnnotationRowLineIndex over_row_line)
        {
            over_column_line = new AnnotationColumnLineIndex(-1);
            over_row_line = new AnnotationRowLineIndex(-1);
            // The cursor counts as a 5x5 square from (x-1, y-1) to (x+3, y+3), so lines one or two
            // pixels away still register.
            Rectangle cursor_area = new Rectangle(cursor_location, new Size(5, 5));
            cursor_area.Offset(-1, -1);

            if (Dimensions.IntersectsWith(cursor_area))
            {
                // Gives the first line the square touches, or -1 when it touches none. Outside the
                // frame both outputs stay -1.
                over_column_line.Value = _columnLineRectangles.FindIndex(column_rect => column_rect.IntersectsWith(cursor_area));
                over_row_line.Value = _rowLineRectangles.FindIndex(row_rect => row_rect.IntersectsWith(cursor_area));

                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the cursor touches any row or column line. Outside the grid both outputs are
        /// -1, so the result is false.
        /// </summary>
        internal bool CursorIsOverLine(Point cursor_location, out AnnotationColumnLineIndex over_column_line, out AnnotationRowLineIndex over_row_line)
        {
            CursorIsWithinGrid(cursor_location, out over_column_line, out over_row_line);

            return over_column_line.Value != -1 || over_row_line.Value != -1;
        }

        /// <summary>
        /// The cell index is one less than the first line right of, or below, the cursor. E.g.
        /// column lines at 9, 50, 110 and X 60 give 2 - 1 = 1. A cursor left of the grid gives -1,
        /// and one right of all lines gives -2, because FindIndex returns -1.
        /// </summary>
        internal AnnotationCellPosition CellContainingCursor(Point cursor_location)
        {
            var column_line_index = new AnnotationGridColumnIndex(_columnLineRectangles.FindIndex(column_rect => column_rect.X > cursor_location.X) - 1);
            var row_line_index = new AnnotationGridRowIndex(_rowLineRectangles.FindIndex(row_rect => row_rect.Y > cursor_location.Y) - 1);

            return new AnnotationCellPosition(column_line_index, row_line_index);
        }

        /// <summary>
        /// A dragged line may go up to _dragBuffer pixels short of the next line; a next line at
        /// 110 gives 107.
        /// </summary>
        internal int GetNextColumnDragBoundary(AnnotationColumnLineIndex column_index)
        {
            return _columnLineRectangles[column_index.Next().Value].X - _dragBuffer;
        }

        internal int GetPreviousColumnDragBoundary(AnnotationColumnLineIndex column_index)
        {
            // The first line has no earlier neighbour, so it may be dragged as far as 0.
            if (column_index.Value == 0)
            {
                return 0;
            }

            return _columnLineRectangles[column_index.Previous().Value].X + _dragBuffer;
        }

        /// <summary>
        /// Row version of GetNextColumnDragBoundary.
        /// </summary>
        internal int GetNextRowDragBoundary(AnnotationRowLineIndex row_index)
        {
            return _rowLineRectangles[row_index.Next().Value].Y - _dragBuffer;
        }

        /// <summary>
        /// Row version of GetPreviousColumnDragBoundary; the top line may be dragged as far as 0.
        /// </summary>
        internal int GetPreviousRowDragBoundary(AnnotationRowLineIndex row_index)
        {
            if (row_index.Value == 0)
            {
                return 0;
            }

            return _rowLineRectangles[row_index.Previous().Value].Y + _dragBuffer;
        }

        /// <summary>
        /// The element is added and then placed behind everything else on the layer.
        /// </summary>
        private void AddToBack(Element element)
        {
            _gridLayer.Elements.Add(element);
            SendToBack(element);
        }

        private void AddToFront(Element element)
        {
            _gridLayer.Elements.Add(element);
            BringToFront(element);
        }

        /// <summary>
        /// The border is brought forward so the new element lies beneath it.
        /// </summary>
        private void AddUnderBorder(Element element)
        {
            _gridLayer.Elements.Add(element);
            BringToFront(_borderLine);
        }

        /// <summary>
        /// SendToBack and BringToFront act on every selected element, so the element is selected
        /// only for the call and deselected afterwards.
        /// </summary>
        private void SendToBack(Element element)
        {
            element.Selected = true;
            _gridLayer.Elements.SendToBack();
            element.Selected = false;
        }

        private void BringToFront(Element element)
        {
            element.Selected = true;
            _gridLayer.Elements.BringToFront();
            element.Selected = false;
        }
    }
}
