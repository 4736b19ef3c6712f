/*
 * Makes a fill brush whose colour is a colored tiling pattern, and redraws one cell of that
 * pattern whenever the style, the line pen or the background changes. Every constructor ends up in
 * the (width, height, style) one, which builds the pattern cell, sets a black pen of width 1 and
 * no background, then draws the cell. UpdateHatchPattern clears the cell, paints the background,
 * then picks one drawing helper by style. Line styles and circles stroke with the pen, while
 * checkerboard, diamond and disc styles fill with a brush made from the pen's color. Width and
 * Height are read back from the pattern, so the cell size is fixed after construction.
 */
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents hatch brush object.
	/// Hatch brush object allow you to fill area with coloured lines (or hatches).
	/// Hatch style can be horizontal, vertical or any other defined by user.
	/// </summary>
	public class PdfHatchBrush : PdfPatternBrush
	{
		PdfHatchBrushStyle style;

		/// <summary>
		/// The pen strokes the line styles, and its Color also fills the solid shapes; when it is
		/// null, UpdateHatchPattern draws only the background.
		/// </summary>
		PdfPen hatchColor;
		/// <summary>
		/// When null, no background rectangle is drawn, so only the hatch marks are painted in the
		/// cell.
		/// </summary>
		PdfBrush hatchBackgroundColor;

		/// <summary>
		/// Initializes a new instance of the Mivoza.Pdf.PdfHatchBrush
		/// </summary>
		public PdfHatchBrush()
			: this(20, 20)
		{
		}

		/// <summary>
		/// Initializes a new instance of the Mivoza.Pdf.PdfHatchBrush
		/// </summary>
		/// <param name="style">Hatch style to be drawn.</param>
		public PdfHatchBrush(PdfHatchBrushStyle style)
			: this()
		{
			// The chained constructors have already drawn a 20 by 20 Cross cell, so a Cross style
			// here causes no second redraw.
			Style = style;
		}

		/// <summary>
		/// Initializes a new instance of the Mivoza.Pdf.PdfHatchBrush
		/// </summary>
		/// <param name="width">Specifies width of hatch cell.</param>
		/// <param name="height">Specifies height of hatch cell.</param>
		public PdfHatchBrush(double width, double height)
			: this(width, height, PdfHatchBrushStyle.Cross)
		{
		}

		/// <summary>
		/// Initializes a new instance of the Mivoza.Pdf.PdfHatchBrush
		/// </summary>
		/// <param name="width">Specifies width of hatch cell.</param>
		/// <param name="height">Specifies height of hatch cell.</param>
		/// <param name="style">Hatch style to be drawn.</param>
		public PdfHatchBrush(double width, double height, PdfHatchBrushStyle style)
			: base(new PdfPatternColor(new PdfPatternColorSpace(new PdfColoredTilingPattern(width, height))))
		{
			// All three fields are set before UpdateHatchPattern, because it reads them.
			this.style = style;
			hatchColor = new PdfPen(PdfRgbColor.Black, 1);
			hatchBackgroundColor = null;

			UpdateHatchPattern();
		}

		/// <summary>
		/// Gets or sets the hatch style of hatch pattern.
		/// </summary>
		public PdfHatchBrushStyle Style
		{
			get { return style; }
			set
			{
				// Repaints only on a real change, unlike the two colour setters below, which
				// repaint on every assignment.
				if (style != value)
				{
					style = value;
					UpdateHatchPattern();
				}
			}
		}

		public PdfPen HatchColor
		{
			get { return hatchColor; }
			set
			{
				hatchColor = value;
				UpdateHatchPattern();
			}
		}

		public PdfBrush HatchBackgroundColor
		{
			get { return hatchBackgroundColor; }
			set
			{
				hatchBackgroundColor = value; UpdateHatchPattern();
			}
		}

		/// <summary>
		/// Gets width of hatch cell.
		/// </summary>
		public double Width { get { return ((color.ColorSpace as PdfPatternColorSpace).Pattern as PdfColoredTilingPattern).Width; } }

		/// <summary>
		/// Gets height of hatch cell.
		/// </summary>
		public double Height { get { return ((color.ColorSpace as PdfPatternColorSpace).Pattern as PdfColoredTilingPattern).Height; } }

		/// <summary>
		/// Works on the pattern's own graphics, so the hatch is drawn once per change and not for
		/// each area the brush fills.
		/// </summary>
		void UpdateHatchPattern()
		{
			double width = Width;
			double height = Height;

			PdfGraphics graphics = ((color.ColorSpace as PdfPatternColorSpace).Pattern as PdfColoredTilingPattern).Graphics;
			// Clearing first keeps the strokes of an earlier style out of the new cell.
			graphics.ResetContent();
			graphics.DisconnectOutline.DetachPlugin();

			// Drawn before the hatch so the lines and shapes lie on top of it.
			if (hatchBackgroundColor != null)
				graphics.DrawRectangle(hatchBackgroundColor, 0, 0, width, height);

			if (hatchColor == null)
				return;

			// A style value with no case leaves the cell with only its background.
			switch (style)
			{
				case PdfHatchBrushStyle.BackwardDiagonal:
					DrawBackwardDiagonal(graphics, width, height);
					break;

				case PdfHatchBrushStyle.Cross:
					DrawCross(graphics, width, height);
					break;

				case PdfHatchBrushStyle.CheckerBoard:
					DrawCheckerBoard(graphics, width, height);
					break;

				case PdfHatchBrushStyle.DiagonalCross:
					DrawDiagonalCross(graphics, width, height);
					break;

				case PdfHatchBrushStyle.ForwardDiagonal:
					DrawForwardDiagonal(graphics, width, height);
					break;

				case PdfHatchBrushStyle.Horizontal:
					DrawHorizontal(graphics, width, height);
					break;

				case PdfHatchBrushStyle.Vertical:
					DrawVertical(graphics, width, height);
					break;

				case PdfHatchBrushStyle.LargeDiamond:
					DrawLargeDiamond(graphics, 0, 0, width, height);
					break;

				case PdfHatchBrushStyle.SmallDiamond:
					// The small variants sit in a box offset by a quarter of the cell and half its
					// size; for a 20 by 20 cell that is the box at (5, 5), 10 by 10.
					DrawLargeDiamond(graphics, width / 4, height / 4, width / 2, height / 2);
					break;

				case PdfHatchBrushStyle.LargeDisc:
					DrawLargeDisc(graphics, 0, 0, width, height);
					break;

				case PdfHatchBrushStyle.SmallDisc:
					DrawLargeDisc(graphics, width / 4, height / 4, width / 2, height / 2);
					break;

				case PdfHatchBrushStyle.LargeCircle:
					DrawLargeCircle(graphics, 0, 0, width, height);
					break;

				case PdfHatchBrushStyle.SmallCircle:
					DrawLargeCircle(graphics, width / 4, height / 4, width / 2, height / 2);
					break;
			}
		}

		private void DrawCross(PdfGraphics graphics, double width, double height)
		{
			graphics.DrawLine(hatchColor, width / 2, 0, width / 2, height);
			graphics.DrawLine(hatchColor, 0, height / 2, width, height / 2);
		}

		private void DrawDiagonalCross(PdfGraphics graphics, double width, double height)
		{
			graphics.DrawLine(hatchColor, 0, 0, width, height);
			graphics.DrawLine(hatchColor, 0, height, width, 0);
		}

		private void DrawForwardDiagonal(PdfGraphics graphics, double width, double height)
		{
			// The three lines are x/w + y/h = 0, 1 and 2, and only the middle one crosses the cell
			// itself. The outer two touch it at the corners (0, 0) and (w, h), so the parts of
			// their stroke width that reach into the cell at those corners are drawn too.
			graphics.DrawLine(hatchColor, -width, height, width, -height);
			graphics.DrawLine(hatchColor, 0, height, width, 0);
			graphics.DrawLine(hatchColor, 0, 2 * height, 2 * width, 0);
		}

		private void DrawBackwardDiagonal(PdfGraphics graphics, double width, double height)
		{
			// Mirror of the forward case: for a 20 by 20 cell the lines run (-20,0)-(20,40),
			// (0,0)-(20,20) and (0,-20)-(40,20).
			graphics.DrawLine(hatchColor, -width, 0, width, 2 * height);
			graphics.DrawLine(hatchColor, 0, 0, width, height);
			graphics.DrawLine(hatchColor, 0, -height, 2 * width, height);
		}

		private void DrawHorizontal(PdfGraphics graphics, double width, double height)
		{
			graphics.DrawLine(hatchColor, 0, height / 2, width, height / 2);
		}

		private void DrawVertical(PdfGraphics graphics, double width, double height)
		{
			graphics.DrawLine(hatchColor, width / 2, 0, width / 2, height);
		}

		private void DrawCheckerBoard(PdfGraphics graphics, double width, double height)
		{
			PdfBrush brush = null;
			// A pattern colour is given a PdfPatternBrush because, for uncolored tiling patterns,
			// PdfGraphicsState.WriteChangedSettings casts the brush to PdfPatternBrush.
			PdfPatternColor patternColor = hatchColor.Color as PdfPatternColor;
			if (patternColor != null)
				brush = new PdfPatternBrush(patternColor);
			else
				brush = new PdfBrush(hatchColor.Color);


			// Fills two diagonally opposite quarters of the cell, which leaves the other two
			// quarters to the background.
			graphics.DrawRectangle(brush, 0, 0, width / 2, height / 2);
			graphics.DrawRectangle(brush, width / 2, height / 2, width / 2, height / 2);
		}

		private void DrawLargeDiamond(PdfGraphics graphics, double x, double y, double width, double height)
		{
			PdfBrush brush = null;
			PdfPatternColor patternColor = hatchColor.Color as PdfPatternColor;
			if (patternColor != null)
				brush = new PdfPatternBrush(patternColor);
			else
				brush = new PdfBrush(hatchColor.Color);

			PdfPath path = new PdfPath();
			// The vertices are the midpoints of the box edges; for the box (0, 0, 20, 20) they are
			// (0,10), (10,0), (20,10) and (10,20).
			path.StartSubpath(x, y + height / 2);
			path.AddLineTo(x + width / 2, y);
			path.AddLineTo(x + width, y + height / 2);
			path.AddLineTo(x + width / 2, y + height);
			path.CloseSubpath();

			graphics.DrawPath(brush, path);
		}

		private void DrawLargeDisc(PdfGraphics graphics, double x, double y, double width, double height)
		{
			PdfBrush brush = null;
			PdfPatternColor patternColor = hatchColor.Color as PdfPatternColor;
			if (patternColor != null)
				brush = new PdfPatternBrush(patternColor);
			else
				brush = new PdfBrush(hatchColor.Color);

			// Fills the ellipse inscribed in the box, which is a circle only when the box is
			// square.
			graphics.DrawEllipse(brush, x, y, width, height);
		}

		private void DrawLargeCircle(PdfGraphics graphics, double x, double y, double width, double height)
		{
			// Strokes the outline with the pen, where the disc style fills it.
			graphics.DrawEllipse(hatchColor, x, y, width, height);
		}
	}
}
