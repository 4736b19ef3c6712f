using System.Drawing;
using System.Runtime.InteropServices;
using System;

namespace Drarivan.PrintProSdk
{
	/// <summary>
	/// Methods for drawing lines, text, circles, and other shapes.
	/// </summary>
	public class Draw
	{
		private Printer _printer;
		/// <summary>
		/// Packs a Color into an OLE colour, with red in the low byte, then green, then blue. Alpha
		/// is dropped. For example, R=255, G=0, B=128 gives 0x8000FF.
		/// </summary>
		internal static int ColorToOleColor(Color InputColor)
		{
			//convert a .NET color to an OLE color
			int i;
			i = InputColor.B << 16 | InputColor.G << 8 | InputColor.R;
			return i;
		}

		/// <summary>
		/// Reverses ColorToOleColor: red comes from the low byte and blue from bits 16–23. The
		/// result always has alpha 255, and any bits above 23 are ignored. For example, 0x8000FF
		/// gives R=255, G=0, B=128.
		/// </summary>
		internal static Color OleColorToColor(int InputColor)
		{
			return Color.FromArgb(InputColor & 0xff, InputColor >> 8 & 0xff, InputColor >> 16 & 0xff);
		}

		/// <summary>
		/// Uses the opposite byte order from ColorToOleColor, with red in bits 16–23 and blue in
		/// the low byte. For example, R=255, G=0, B=128 gives 0xFF0080, not 0x8000FF. The two
		/// formats must not be mixed up.
		/// </summary>
		internal static int ColorToRgbQuad(Color InputColor)
		{
			return (InputColor.R << 16 | InputColor.G << 8 | InputColor.B);
		}

		private IntPtr _worker = IntPtr.Zero;

		/// <summary>
		/// The worker handle is passed to every native call and to ErrorHandler. The printer
		/// supplies all page-unit to twips conversions, so both must be valid before any drawing
		/// method runs.
		/// </summary>
		internal Draw(IntPtr Worker, Printer Printer)
		{
			_worker = Worker;
			_printer = Printer;
		}

		/// <summary>
		/// Each call returns a new Font, which the text overloads use when the caller gives no
		/// font.
		/// </summary>
		internal static Font GetDefaultFont()
		{
			return new Font("MS Sans Serif", 8F, FontStyle.Bold);
		}

		/// <summary>
		/// Sends the font to the engine as a LOGFONT in unmanaged memory. The font stays set on the
		/// engine for later text output and measurement, not just for the call that set it.
		/// </summary>
		internal void SetFont(Font font)
		{
			LOGFONT logFont = new LOGFONT();
			// Fills the managed LOGFONT from the .NET font so that the engine receives the native
			// font description.
			font.ToLogFont(logFont);

			// The block is sized from Marshal.SizeOf(LOGFONT) so that StructureToPtr can write the
			// whole structure into it.
			IntPtr pLogFont = NativeMethods.GlobalLock(System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(LOGFONT)))); //must be a pointer to a LOGFONT
			// fDeleteOld is false because the block was just allocated and holds no earlier
			// structure whose fields would need freeing.
			System.Runtime.InteropServices.Marshal.StructureToPtr(logFont, pLogFont, false);

			// The LOGFONT must be fully written before this call, because the engine reads it from
			// pLogFont here.
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetFont(_worker, pLogFont));

			// Unlocked only after PP_SetFont has returned, so the pointer stays valid for the
			// whole native call.
			NativeMethods.GlobalUnlock(pLogFont);
			System.Runtime.InteropServices.Marshal.FreeHGlobal(pLogFont);
		}

		/// <summary>
		/// The order matters: font first, then current position, then output. PP_PrintText prints
		/// at the engine's current X/Y, so the position must be set before it. The new position
		/// also remains as CurrentX/CurrentY after the call.
		/// </summary>
		private void _Text(float x, float y, String text, Font font)
		{
			SetFont(font);
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetCurrentX(_worker, _printer.ToTwipsX(x)));
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetCurrentY(_worker, _printer.ToTwipsY(y)));
			ErrorHandler.HandleError(_worker, WorkerImports.PP_PrintText(_worker, text));
		}

		/// <summary>
		/// Same sequence as the float overload. The integers are passed straight to the ToTwips
		/// conversions in page units.
		/// </summary>
		private void _Text(int x, int y, String text, Font font)
		{
			SetFont(font);
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetCurrentX(_worker, _printer.ToTwipsX(x)));
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetCurrentY(_worker, _printer.ToTwipsY(y)));
			ErrorHandler.HandleError(_worker, WorkerImports.PP_PrintText(_worker, text));
		}

		/// <summary>
		/// Sets no position, so the text goes wherever the engine's current X/Y already points.
		/// </summary>
		private void _Text(String text, Font font)
		{
			SetFont(font);
			ErrorHandler.HandleError(_worker, WorkerImports.PP_PrintText(_worker, text));
		}

		/// <overloads>
		/// Prints text at the specified location.
		/// </overloads>
		/// <summary>
		/// Prints text at the specified location and font.
		/// </summary>
		/// <param name="location">The point from which drawing starts.</param>
		/// <param name="drawText">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <remarks>
		/// Fonts can be specified using the <see cref="System.Drawing.Font"/> class in the <see cref="System.Drawing"/> namespace.
		/// </remarks>
		public void Text(PointF location, String drawText, Font font)
		{
			_Text(location.X, location.Y, drawText, font);
		}

		/// <summary>
		/// Prints text at the specified location with the default font.
		/// </summary>
		/// <param name="location">The point from which drawing starts.</param>
		/// <param name="drawText">The text the method should draw.</param>
		public void Text(PointF location, String drawText)
		{
			_Text(location.X, location.Y, drawText, GetDefaultFont());
		}

		/// <summary>
		/// Prints text at the specified location and font.
		/// </summary>
		/// <param name="location">The point from which drawing starts.</param>
		/// <param name="drawText">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <remarks>
		/// Fonts can be specified using the <see cref="System.Drawing.Font"/> class in the <see cref="System.Drawing"/> namespace.
		/// </remarks>
		public void Text(Point location, String drawText, Font font)
		{
			_Text(location.X, location.Y, drawText, font);
		}

		/// <summary>
		/// Prints text at the specified location with the default font.
		/// </summary>
		/// <param name="location">The point from which drawing starts.</param>
		/// <param name="drawText">The text the method should draw.</param>
		public void Text(Point location, String drawText)
		{
			_Text(location.X, location.Y, drawText, GetDefaultFont());
		}

		/// <summary>
		/// Prints text at the specified location with the specified font.
		/// </summary>
		/// <param name="drawText">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <remarks>
		/// Fonts can be specified using the <see cref="System.Drawing.Font"/> class in the <see cref="System.Drawing"/> namespace.
		/// </remarks>
		public void Text(String drawText, Font font)
		{
			_Text(drawText, font);
		}

		/// <summary>
		/// Prints text at the specified location with the default font.
		/// </summary>
		/// <param name="drawText">The text the method should draw.</param>
		public void Text(String drawText)
		{
			_Text(drawText, GetDefaultFont());
		}

		/// <summary>
		/// Alignment and word wrap are engine state, so they are set before PP_PrintTextAligned
		/// reads them. Both values stay in effect after this call returns. The box corners are
		/// converted separately: x values with the X scale and y values with the Y scale.
		/// </summary>
		private void _TextAligned(float x1, float y1, float x2, float y2, String text, Font font, Alignment alignment, bool wordwrap)
		{
			SetFont(font);
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetAlignment(_worker, alignment));
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetWordWrap(_worker, wordwrap));
			ErrorHandler.HandleError(_worker, WorkerImports.PP_PrintTextAligned(_worker, text, _printer.ToTwipsX(x1), _printer.ToTwipsY(y1), _printer.ToTwipsX(x2), _printer.ToTwipsY(y2)));
		}

		private void _TextAligned(int x1, int y1, int x2, int y2, String text, Font font, Alignment alignment, bool wordwrap)
		{
			SetFont(font);
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetAlignment(_worker, alignment));
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetWordWrap(_worker, wordwrap));
			ErrorHandler.HandleError(_worker, WorkerImports.PP_PrintTextAligned(_worker, text, _printer.ToTwipsX(x1), _printer.ToTwipsY(y1), _printer.ToTwipsX(x2), _printer.ToTwipsY(y2)));
		}

		/// <overloads>
		/// Prints aligned text at a specified location using the specified alignment and word wrap values.
		/// </overloads>
		/// <summary>
		/// Prints aligned text at a specified location with specified font, using the specified alignment and word wrap values.
		/// </summary>
		/// <param name="startPoint">The (x, y) start corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		/// <param name="wordWrap">Indicates whether to wrap words that exceed the width of the boundary box.</param>
		public void TextAligned(PointF startPoint, PointF endPoint, String text, Font font, Alignment alignment, bool wordWrap)
		{
			_TextAligned(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, text, font, alignment, wordWrap);
		}

		/// <summary>
		/// Prints aligned text at the specified location, using the specified font and alignment.
		/// </summary>
		/// <param name="boundingBox">The rectangle of the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		/// <param name="wordWrap">Indicates whether to wrap words that exceed the width of the boundary box.</param>
		public void TextAligned(RectangleF boundingBox, String text, Font font, Alignment alignment, bool wordWrap)
		{
			// A RectangleF is turned into two corners. Right and Bottom are X+Width and Y+Height.
			// For example, (10,20,30,40) gives corners (10,20) and (40,60).
			_TextAligned(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, text, font, alignment, wordWrap);
		}

		/// <summary>
		/// Prints aligned text at the specified location, using the specified font and alignment.
		/// </summary>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		/// <param name="wordWrap">Indicates whether to wrap words that exceed the width of the boundary box.</param>
		public void TextAligned(PointF endPoint, String text, Font font, Alignment alignment, bool wordWrap)
		{
			// The start corner is the engine's current position, read back through
			// CurrentX/CurrentY in page units and then converted to twips again.
			_TextAligned(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, text, font, alignment, wordWrap);
		}

		/// <summary>
		/// Prints aligned text at the specified location, using the specified font and alignment.
		/// </summary>
		/// <param name="startPoint">The (x, y) start corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		public void TextAligned(PointF startPoint, PointF endPoint, String text, Font font, Alignment alignment)
		{
			// Overloads without a wordWrap argument always pass false.
			_TextAligned(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, text, font, alignment, false);
		}

		/// <summary>
		/// Prints aligned text at the specified location, using the specified font and alignment.
		/// </summary>
		/// <param name="boundingBox">The rectangle of the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		public void TextAligned(RectangleF boundingBox, String text, Font font, Alignment alignment)
		{
			_TextAligned(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, text, font, alignment, false);
		}

		/// <summary>
		/// Prints aligned text at the specified location, using the specified font and alignment.
		/// </summary>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		public void TextAligned(PointF endPoint, String text, Font font, Alignment alignment)
		{
			_TextAligned(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, text, font, alignment, false);
		}

		/// <summary>
		/// Prints aligned text at the specified location with the default font, using the specified alignment and word wrap values.
		/// </summary>
		/// <param name="startPoint">The (x, y) start corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		/// <param name="wordWrap">Indicates whether to wrap words that exceed the width of the boundary box.</param>
		public void TextAligned(PointF startPoint, PointF endPoint, String text, Alignment alignment, bool wordWrap)
		{
			_TextAligned(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, text, GetDefaultFont(), alignment, wordWrap);
		}

		/// <summary>
		/// Prints aligned text with the default font at the specified location, using the specified alignment and word wrap values.
		/// </summary>
		/// <param name="boundingBox">The rectangle of the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		/// <param name="wordWrap">Indicates whether to wrap words that exceed the width of the boundary box.</param>
		public void TextAligned(RectangleF boundingBox, String text, Alignment alignment, bool wordWrap)
		{
			_TextAligned(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, text, GetDefaultFont(), alignment, wordWrap);
		}

		/// <summary>
		/// Prints aligned text at the specified location with the default font, using the specified alignment and word wrap values.
		/// </summary>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		/// <param name="wordWrap">Indicates whether to wrap words that exceed the width of the boundary box.</param>
		public void TextAligned(PointF endPoint, String text, Alignment alignment, bool wordWrap)
		{
			_TextAligned(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, text, GetDefaultFont(), alignment, wordWrap);
		}

		/// <summary>
		/// Prints aligned text with the default font at the specified location, using the specified alignment.
		/// </summary>
		/// <param name="startPoint">The (x, y) start corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		public void TextAligned(PointF startPoint, PointF endPoint, String text, Alignment alignment)
		{
			_TextAligned(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, text, GetDefaultFont(), alignment, false);
		}

		/// <summary>
		/// Prints aligned text with the default font at the specified location, using the specified alignment.
		/// </summary>
		/// <param name="boundingBox">The rectangle of the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		public void TextAligned(RectangleF boundingBox, String text, Alignment alignment)
		{
			_TextAligned(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, text, GetDefaultFont(), alignment, false);
		}

		/// <summary>
		/// Prints aligned text with the default font at the specified location, using the specified alignment.
		/// </summary>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		public void TextAligned(PointF endPoint, String text, Alignment alignment)
		{
			_TextAligned(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, text, GetDefaultFont(), alignment, false);
		}

		/// <overloads>
		/// Prints aligned text at a specified location using the specified alignment and word wrap values.
		/// </overloads>
		/// <summary>
		/// Prints aligned text at a specified location with the specified font, using the specified alignment and word wrap values.
		/// </summary>
		/// <param name="startPoint">The (x, y) start corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		/// <param name="wordWrap">Indicates whether to wrap words that exceed the width of the boundary box.</param>
		public void TextAligned(Point startPoint, Point endPoint, String text, Font font, Alignment alignment, bool wordWrap)
		{
			_TextAligned(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, text, font, alignment, wordWrap);
		}

		/// <summary>
		/// Prints text aligned at the specified location, using the specified font and alignment values.
		/// </summary>
		/// <param name="boundingBox">The rectangle of the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		/// <param name="wordWrap">Indicates whether to wrap words that exceed the width of the boundary box.</param>
		public void TextAligned(Rectangle boundingBox, String text, Font font, Alignment alignment, bool wordWrap)
		{
			_TextAligned(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, text, font, alignment, wordWrap);
		}

		/// <summary>
		/// Prints text aligned at the specified location, using the specified font and alignment values.
		/// </summary>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		/// <param name="wordWrap">Indicates whether to wrap words that exceed the width of the boundary box.</param>
		public void TextAligned(Point endPoint, String text, Font font, Alignment alignment, bool wordWrap)
		{
			_TextAligned(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, text, font, alignment, wordWrap);
		}

		/// <summary>
		/// Prints aligned text at the specified location, using the specified font and alignment values.
		/// </summary>
		/// <param name="startPoint">The (x, y) start corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		public void TextAligned(Point startPoint, Point endPoint, String text, Font font, Alignment alignment)
		{
			_TextAligned(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, text, font, alignment, false);
		}

		/// <summary>
		/// Prints aligned text at the specified location, using the specified font and alignment values.
		/// </summary>
		/// <param name="boundingBox">The rectangle of the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		public void TextAligned(Rectangle boundingBox, String text, Font font, Alignment alignment)
		{
			_TextAligned(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, text, font, alignment, false);
		}

		/// <summary>
		/// Prints aligned text at the specified location, using the specified font and alignment values.
		/// </summary>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		public void TextAligned(Point endPoint, String text, Font font, Alignment alignment)
		{
			_TextAligned(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, text, font, alignment, false);
		}

		/// <summary>
		/// Prints aligned text at the specified location with the default font, using the specified alignment and word wrap values.
		/// </summary>
		/// <param name="startPoint">The (x, y) start corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		/// <param name="wordWrap">Indicates whether to wrap words that exceed the width of the boundary box.</param>
		public void TextAligned(Point startPoint, Point endPoint, String text, Alignment alignment, bool wordWrap)
		{
			_TextAligned(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, text, GetDefaultFont(), alignment, wordWrap);
		}

		/// <summary>
		/// Prints aligned text with the default font at the specified location, using the specified alignment and word wrap values.
		/// </summary>
		/// <param name="boundingBox">The rectangle of the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		/// <param name="wordWrap">Indicates whether to wrap words that exceed the width of the boundary box.</param>
		public void TextAligned(Rectangle boundingBox, String text, Alignment alignment, bool wordWrap)
		{
			_TextAligned(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, text, GetDefaultFont(), alignment, wordWrap);
		}

		/// <summary>
		/// Prints aligned text with the default font at the specified location, using the specified alignment and word wrap values.
		/// </summary>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		/// <param name="wordWrap">Indicates whether to wrap words that exceed the width of the boundary box.</param>
		public void TextAligned(Point endPoint, String text, Alignment alignment, bool wordWrap)
		{
			_TextAligned(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, text, GetDefaultFont(), alignment, wordWrap);
		}

		/// <summary>
		/// Prints aligned text with the default font at the specified location, using the specified alignment.
		/// </summary>
		/// <param name="startPoint">The (x, y) start corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		/// <param name="text">The text the method should draw.</param>
		public void TextAligned(Point startPoint, Point endPoint, String text, Alignment alignment)
		{
			_TextAligned(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, text, GetDefaultFont(), alignment, false);
		}

		/// <summary>
		/// Prints aligned text with the default font at the specified location, using the specified alignment.
		/// </summary>
		/// <param name="boundingBox">The rectangle of the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		public void TextAligned(Rectangle boundingBox, String text, Alignment alignment)
		{
			_TextAligned(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, text, GetDefaultFont(), alignment, false);
		}

		/// <summary>
		/// Prints aligned text with the default font at the specified location, using the specified alignment.
		/// </summary>
		/// <param name="endPoint">The (x, y) end corner for the boundary box in the current <see cref="PrintPro.PageUnit"/> of the <see cref="PrintPro"/> object.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="alignment">The alignment of the text within the boundary box.</param>
		public void TextAligned(Point endPoint, String text, Alignment alignment)
		{
			_TextAligned(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, text, GetDefaultFont(), alignment, false);
		}

		/// <summary>
		/// The angle is cast to int before it is passed, so the fraction is dropped. For example,
		/// 45.9 becomes 45 and -10.7 becomes -10. The angle is not converted to twips; it stays in
		/// whatever angle unit the engine uses.
		/// </summary>
		private void _TextRotated(float x, float y, float angle, RotationPivotMode mode, String text, Font font)
		{
			SetFont(font);
			// Unlike _Text, the position goes straight into the print call, so this method does
			// not set CurrentX/CurrentY itself.
			ErrorHandler.HandleError(_worker, WorkerImports.PP_PrintTextRotated(_worker, _printer.ToTwipsX(x), _printer.ToTwipsY(y), text, (int)angle, mode));
		}

		private void _TextRotated(int x, int y, float angle, RotationPivotMode mode, String text, Font font)
		{
			SetFont(font);
			ErrorHandler.HandleError(_worker, WorkerImports.PP_PrintTextRotated(_worker, _printer.ToTwipsX(x), _printer.ToTwipsY(y), text, (int)angle, mode));
		}

		/// <overloads>
		/// Prints, rotates and then prints text at a specified location.
		/// </overloads>
		/// <summary>
		/// Prints, rotates and then prints text at the specified location with the specified font.
		/// </summary>
		/// <param name="location">The (x, y) location for printing. If <i>pivotMode</i> is <b>RotationPivotMode.Corner</b>, then this point is the lower left corner of the text. Otherwise, this point is the middle of the text.</param>
		/// <param name="angle">The angle to rotate the text in the current <see cref="PrintPro.AngleUnit"/> before printing it.</param>
		/// <param name="pivotMode">Determines how rotation occurs.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <remarks>
		/// Fonts can be specified using the <see cref="System.Drawing.Font"/> class in the <see cref="System.Drawing"/> namespace.
		/// </remarks>
		public void TextRotated(PointF location, float angle, RotationPivotMode pivotMode, String text, Font font)
		{
			_TextRotated(location.X, location.Y, angle, pivotMode, text, font);
		}

		/// <summary>
		/// Prints, rotates, and then prints text at the current location with the specified font.
		/// </summary>
		/// <param name="angle">The angle to rotate the text in the current <see cref="PrintPro.AngleUnit"/> before printing.</param>
		/// <param name="pivotMode">Determines how rotation occurs.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <remarks>
		/// Fonts can be specified using the <see cref="System.Drawing.Font"/> class in the <see cref="System.Drawing"/> namespace.
		/// </remarks>
		public void TextRotated(float angle, RotationPivotMode pivotMode, String text, Font font)
		{
			// Rotates about the engine's current position, read in page units through
			// CurrentX/CurrentY.
			_TextRotated(this.CurrentX, this.CurrentY, angle, pivotMode, text, font);
		}

		/// <summary>
		/// Prints, rotates, and then prints text at the specified location with the default font.
		/// </summary>
		/// <param name="location">The (x, y) location for printing. If <i>pivotMode</i> is <b>RotationPivotMode.Corner</b>, then this point is the lower left corner of the text. Otherwise, this point is the middle of the text.</param>
		/// <param name="angle">The angle to rotate the text in the current <see cref="PrintPro.AngleUnit"/> before printing.</param>
		/// <param name="pivotMode">Determines how rotation occurs.</param>
		/// <param name="text">The text the method should draw.</param>
		public void TextRotated(PointF location, float angle, RotationPivotMode pivotMode, String text)
		{
			_TextRotated(location.X, location.Y, angle, pivotMode, text, GetDefaultFont());
		}

		/// <summary>
		/// Prints, rotates, and then prints text at the specified location with the default font.
		/// </summary>
		/// <param name="angle">The angle to rotate the text in the current <see cref="PrintPro.AngleUnit"/> before printing it.</param>
		/// <param name="pivotMode">Determines how rotation occurs.</param>
		/// <param name="text">The text the method should draw.</param>
		public void TextRotated(float angle, RotationPivotMode pivotMode, String text)
		{
			_TextRotated(this.CurrentX, this.CurrentY, angle, pivotMode, text, GetDefaultFont());
		}

		/// <summary>
		/// Prints, rotates, and then prints text at the specified location with the specified font.
		/// </summary>
		/// <param name="location">The (x, y) location for printing. If <i>pivotMode</i> is <b>RotationPivotMode.Corner</b>, then this point is the lower left corner of the text. Otherwise, this point is the middle of the text.</param>
		/// <param name="angle">The angle to rotate the text in the current <see cref="PrintPro.AngleUnit"/> before printing it.</param>
		/// <param name="pivotMode">Determines how rotation occurs.</param>
		/// <param name="text">The text the method should draw.</param>
		/// <param name="font">The font to use when drawing the text.</param>
		/// <remarks>
		/// Fonts can be specified using the <see cref="System.Drawing.Font"/> class in the <see cref="System.Drawing"/> namespace.
		/// </remarks>
		public void TextRotated(Point location, float angle, RotationPivotMode pivotMode, String text, Font font)
		{
			_TextRotated(location.X, location.Y, angle, pivotMode, text, font);
		}

		/// <summary>
		/// Prints, rotates, and then prints text at the specified location with the default font.
		/// </summary>
		/// <param name="location">The (x, y) location for printing. If <i>pivotMode</i> is <b>RotationPivotMode.Corner</b>, then this point is the lower left corner of the text. Otherwise, this point is the middle of the text.</param>
		/// <param name="angle">The angle to rotate the text in the current <see cref="PrintPro.AngleUnit"/> before printing it.</param>
		/// <param name="pivotMode">Determines how rotation occurs.</param>
		/// <param name="text">The text the method should draw.</param>
		public void TextRotated(Point location, float angle, RotationPivotMode pivotMode, String text)
		{
			_TextRotated(location.X, location.Y, angle, pivotMode, text, GetDefaultFont());
		}

		/// <summary>
		/// Gets or sets the width of drawn lines.
		/// </summary>
		public int Width
		{
			// The value goes to and from the engine unchanged. It is not converted with ToTwips,
			// unlike the coordinates.
			get
			{
				int intWidth = 0;
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetDrawWidth(_worker, out intWidth));
				return intWidth;
			}
			set
			{
				ErrorHandler.HandleError(_worker, WorkerImports.PP_SetDrawWidth(_worker, value));
			}
		}

		/// <summary>
		/// Gets or sets the drawing mode of the Draw methods.
		/// </summary>
		public DrawMode Mode
		{
			get
			{
				// The initial value is only a placeholder, because the out parameter is always
				// overwritten by the native call.
				DrawMode intMode = DrawMode.CopyPen;
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetDrawMode(_worker, out intMode));
				return intMode;
			}
			set
			{
				ErrorHandler.HandleError(_worker, WorkerImports.PP_SetDrawMode(_worker, value));
			}
		}

		/// <summary>
		/// Gets or sets the drawing style for circles and lines.
		/// </summary>
		public DrawStyle Style
		{
			get
			{
				DrawStyle intStyle = DrawStyle.Solid;
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetDrawStyle(_worker, out intStyle));
				return intStyle;
			}
			set
			{
				ErrorHandler.HandleError(_worker, WorkerImports.PP_SetDrawStyle(_worker, value));
			}
		}

		/// <summary>
		/// Gets or sets the fill style for boxes, circles, and pies.
		/// </summary>
		public FillStyle FillStyle
		{
			get
			{
				FillStyle intFillStyle = FillStyle.Transparent;
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetFillStyle(_worker, out intFillStyle));
				return intFillStyle;
			}
			set
			{
				ErrorHandler.HandleError(_worker, WorkerImports.PP_SetFillStyle(_worker, value));
			}
		}

		/// <summary>
		/// Gets or sets the fill color for circles and boxes.
		/// </summary>
		public Color FillColor
		{
			get
			{
				// The native value is an OLE colour with red in the low byte. The returned Color
				// always has alpha 255.
				int intFillColor = 0;
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetFillColor(_worker, out intFillColor));
				return OleColorToColor(intFillColor);
			}
			set
			{
				// Alpha in the Color passed in is lost in the conversion, so a translucent colour
				// is stored as opaque.
				ErrorHandler.HandleError(_worker, WorkerImports.PP_SetFillColor(_worker, ColorToOleColor(value)));
			}
		}

		/// <summary>
		/// Gets or sets the fore color of the text.
		/// </summary>
		public Color ForeColor
		{
			get
			{
				int intForeColor = 0;
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetForeColor(_worker, out intForeColor));

				return OleColorToColor(intForeColor);
			}
			set
			{
				ErrorHandler.HandleError(_worker, WorkerImports.PP_SetForeColor(_worker, ColorToOleColor(value)));
			}
		}

		/// <summary>
		/// Gets or sets the back color of the text in the <see cref="ForeColor"/>.
		/// </summary>
		public Color BackColor
		{
			get
			{
				int intBackColor = 0;
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetBackColor(_worker, out intBackColor));
				return OleColorToColor(intBackColor);
			}
			set
			{
				ErrorHandler.HandleError(_worker, WorkerImports.PP_SetBackColor(_worker, ColorToOleColor(value)));
			}
		}

		/// <summary>
		/// Gets or sets the useage of the <see cref="BackColor"/> in either transparent or opaque mode.
		/// </summary>
		public BackStyle BackStyle
		{
			get
			{
				BackStyle intBackStyle = BackStyle.Transparent;
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetBackStyle(_worker, out intBackStyle));
				return intBackStyle;
			}
			set
			{
				ErrorHandler.HandleError(_worker, WorkerImports.PP_SetBackStyle(_worker, value));
			}
		}

		/// <summary>
		/// The angles are passed through without conversion, while the box corners are converted
		/// from page units to twips.
		/// </summary>
		private void _Arc(float x1, float y1, float x2, float y2, float startAngle, float endAngle, Color color)
		{
			ErrorHandler.HandleError(_worker, WorkerImports.PP_DrawArc(_worker, _printer.ToTwipsX(x1), _printer.ToTwipsY(y1), _printer.ToTwipsX(x2), _printer.ToTwipsY(y2), startAngle, endAngle, ColorToOleColor(color)));
		}

		/// <summary>
		/// The integers are widened to float and use the same path as the float overload.
		/// </summary>
		private void _Arc(int x1, int y1, int x2, int y2, float startAngle, float endAngle, Color color)
		{
			_Arc((float)x1, (float)y1, (float)x2, (float)y2, startAngle, endAngle, color);
		}

		/// <overloads>
		/// Allows arcs to be drawn.
		/// </overloads>
		/// <summary>
		/// Draws a section of the boundary of a circle in the specified color in the current <see cref="PrintPro.PageUnit"/>.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the arc.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the arc.</param>
		/// <param name="startAngle">The starting angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this arc in. The default is black.</param>
		public void Arc(PointF upperLeft, PointF lowerRight, float startAngle, float endAngle, Color color)
		{
			_Arc(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws a section of the boundary of a circle in the specified color.
		/// </summary>
		/// <param name="boundingBox">The rectangle that surrounds the arc.</param>
		/// <param name="startAngle">The starting angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this arc in. The default is black.</param>
		public void Arc(RectangleF boundingBox, float startAngle, float endAngle, Color color)
		{
			_Arc(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws a section of the boundary of a circle in the specified color starting at the current (x,y) location.
		/// </summary>
		/// <param name="endPoint">The (x,y) location for the point opposite from the current X and Y properties of the printer.</param>
		/// <param name="startAngle">The starting angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">Ending angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this arc in.</param>
		public void Arc(PointF endPoint, float startAngle, float endAngle, Color color)
		{
			// The current position becomes the first corner of the bounding box, and endPoint the
			// opposite corner.
			_Arc(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws a section of the boundary of a circle in the color specified by the ForeColor property.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the arc.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the arc.</param>
		/// <param name="startAngle">The starting angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Arc(PointF upperLeft, PointF lowerRight, float startAngle, float endAngle)
		{
			_Arc(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of the boundary of a circle in the color specified by the <see cref="ForeColor"/> property.
		/// </summary>
		/// <param name="boundingBox">The rectangle that surrounds the arc.</param>
		/// <param name="startAngle">The starting angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Arc(RectangleF boundingBox, float startAngle, float endAngle)
		{
			_Arc(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of the boundary of a circle in the color specified by the ForeColor property starting at the current (x,y) location.
		/// </summary>
		/// <param name="endPoint">The (x,y) location for the point opposite from the current X and Y properties of the printer.</param>
		/// <param name="startAngle">The starting angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">Ending angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Arc(PointF endPoint, float startAngle, float endAngle)
		{
			_Arc(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws an arc (a section of the boundary of a circle) in the specified color.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the arc.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the arc.</param>
		/// <param name="startAngle">The starting angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this arc in.</param>
		public void Arc(Point upperLeft, Point lowerRight, float startAngle, float endAngle, Color color)
		{
			_Arc(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws an arc (a section of the boundary of a circle) in the specified color.
		/// </summary>
		/// <param name="boundingBox">The rectangle that surrounds the arc.</param>
		/// <param name="startAngle">The starting angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this arc in.</param>
		public void Arc(Rectangle boundingBox, float startAngle, float endAngle, Color color)
		{
			_Arc(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws an arc (a section of the boundary of a circle) in the specified color starting at the current (x,y) location.
		/// </summary>
		/// <param name="endPoint">The (x,y) location for the point opposite from the current X and Y properties of the printer.</param>
		/// <param name="startAngle">The starting angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this arc in.</param>
		public void Arc(Point endPoint, float startAngle, float endAngle, Color color)
		{
			_Arc(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws an arc (a section of the boundary of a circle) in the specified color.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the arc.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the arc.</param>
		/// <param name="startAngle">The starting angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Arc(Point upperLeft, Point lowerRight, float startAngle, float endAngle)
		{
			_Arc(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws an arc (a section of the boundary of a circle) in the specified color.
		/// </summary>
		/// <param name="boundingBox">The rectangle that surrounds the arc.</param>
		/// <param name="startAngle">The starting angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Arc(Rectangle boundingBox, float startAngle, float endAngle)
		{
			_Arc(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws an arc (a section of the boundary of a circle) in the specified color starting at the current (x,y) location.
		/// </summary>
		/// <param name="endPoint">The (x,y) location for the point opposite from the current X and Y properties of the printer.</param>
		/// <param name="startAngle">The starting angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Arc(Point endPoint, float startAngle, float endAngle)
		{
			_Arc(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// The radius is converted with the X scale only. The aspect ratio is passed unchanged, so
		/// the vertical radius comes from the horizontal one times the aspect ratio. For example,
		/// radius 100 with aspect 0.5 gives a vertical radius of 50 in the same units.
		/// </summary>
		private void _Circle(float x, float y, float radius, Color color, float aspect)
		{
			ErrorHandler.HandleError(_worker, WorkerImports.PP_DrawCircle(_worker, _printer.ToTwipsX(x), _printer.ToTwipsY(y), _printer.ToTwipsX(radius), ColorToOleColor(color), aspect));
		}

		/// <summary>
		/// Widens to float. For example, radius 3 becomes 3.0 before the conversion to twips.
		/// </summary>
		private void _Circle(int x, int y, int radius, Color color, float aspect)
		{
			_Circle((float)x, (float)y, (float)radius, color, aspect);
		}

		/// <summary>
		/// Draws a circle or oval in the specified color.
		/// </summary>
		/// <param name="location">The (x,y) location for the center of the circle when <i>aspectRatio</i> is 1. If <i>aspectRatio</i> is not 1, then the ellipse is drawn centered at location.</param>
		/// <param name="radius">The radius in the current <see cref="PrintPro.PageUnit"/> from the radius property of this method. This is one half the width of the circle or ellipse.</param>
		/// <param name="color">The color to draw this circle in.</param>
		/// <param name="aspectRatio">The aspect ratio for the circle, which is the vertical radius divided by the horizontal radius. The default is 1, which means the radius entered for X is the same as the radius for Y.</param>
		public void Circle(PointF location, float radius, Color color, float aspectRatio)
		{
			_Circle(location.X, location.Y, radius, color, aspectRatio);
		}

		/// <summary>
		/// Draws a circle or oval in the specified color starting at the current (x,y) location.
		/// </summary>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="color">The color to draw this circle in.</param>
		/// <param name="aspectRatio">The aspect ratio for the circle, which is the vertical radius divided by the horizontal radius. The default is 1, which means the radius entered for X is the same as the radius for Y.</param>
		public void Circle(float radius, Color color, float aspectRatio)
		{
			// Centres the circle on the engine's current position.
			_Circle(this.CurrentX, this.CurrentY, radius, color, aspectRatio);
		}

		/// <summary>
		/// Draws a circle or oval in the color specified by the <see cref="ForeColor"/> property.
		/// </summary>
		/// <param name="location">The (x,y) location for the center of the circle when <i>aspectRatio</i> is 1. If <i>aspectRatio</i> is not 1, then the ellipse is drawn centered at location.</param>
		/// <param name="radius">The radius in the current <see cref="PrintPro.PageUnit"></see> from the given radius property. This is one half the width of the circle or ellipse.</param>
		/// <param name="aspectRatio">The aspect ratio for the circle, which is the vertical radius divided by the horizontal radius. The default is 1, which means the radius entered for X is the same as the radius for Y.</param>
		public void Circle(PointF location, float radius, float aspectRatio)
		{
			_Circle(location.X, location.Y, radius, Color.Black, aspectRatio);
		}

		/// <summary>
		/// Draws a circle or oval in the color specified by the <see cref="ForeColor"/> property starting at the current (x,y) location.
		/// </summary>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="aspectRatio">The aspect ratio for the circle, which is the vertical radius divided by the horizontal radius. The default is 1, which means the radius entered for X is the same as the radius for Y.</param>
		public void Circle(float radius, float aspectRatio)
		{
			_Circle(this.CurrentX, this.CurrentY, radius, Color.Black, aspectRatio);
		}

		/// <summary>
		/// Draws a circle or oval in the specified color.
		/// </summary>
		/// <param name="location">The (x,y) location for the center of the circle when <i>aspectRatio</i> is 1. If <i>aspectRatio</i> is not 1, then the ellipse is drawn centered at location.</param>
		/// <param name="radius">The radius in the current <see cref="PrintPro.PageUnit"/> from the given radius property. This is one half the width of the circle or ellipse.</param>
		/// <param name="color">The color to draw this circle in.</param>
		/// <param name="aspectRatio">The aspect ratio for the circle, which is the vertical radius divided by the horizontal radius. The default is 1, which means the radius entered for X is the same as the radius for Y.</param>
		public void Circle(Point location, int radius, Color color, float aspectRatio)
		{
			_Circle(location.X, location.Y, radius, color, aspectRatio);
		}

		/// <summary>
		/// Draws a circle or oval in the specified color starting at the current (x,y) location.
		/// </summary>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="color">The color to draw this circle in.</param>
		/// <param name="aspectRatio">The aspect ratio for the circle, which is the vertical radius divided by the horizontal radius. The default is 1, which means the radius entered for X is the same as the radius for Y.</param>
		public void Circle(int radius, Color color, float aspectRatio)
		{
			_Circle(this.CurrentX, this.CurrentY, radius, color, aspectRatio);
		}

		/// <summary>
		/// Draws a circle or ellipse in the color specified by the <see cref="ForeColor"/> property.
		/// </summary>
		/// <param name="location">The (x,y) location for the center of the circle when <i>aspectRatio</i> is 1. If <i>aspectRatio</i> is not 1, then the ellipse is drawn centered at location.</param>
		/// <param name="radius">The radius in the current <see cref="PrintPro.PageUnit"/> from the given radius property. This is one half the width of the circle or ellipse.</param>
		/// <param name="aspectRatio">The aspect ratio for the circle, which is the vertical radius divided by the horizontal radius. The default is 1, which means the radius entered for X is the same as the radius for Y.</param>
		public void Circle(Point location, int radius, float aspectRatio)
		{
			_Circle(location.X, location.Y, radius, Color.Black, aspectRatio);
		}

		/// <summary>
		/// Draws a circle or ellipse in the color specified by the <see cref="ForeColor"/> property starting at the current (x,y) location.
		/// </summary>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="aspectRatio">The aspect ratio for the circle, which is the vertical radius divided by the horizontal radius. The default is 1, which means the radius entered for X is the same as the radius for Y.</param>
		public void Circle(int radius, float aspectRatio)
		{
			_Circle(this.CurrentX, this.CurrentY, radius, Color.Black, aspectRatio);
		}

		/// <summary>
		/// Passes the four Bézier points in order: start, control 1, control 2, end. Swapping the
		/// control points changes the shape of the curve.
		/// </summary>
		private void _Curve(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, Color color)
		{
			ErrorHandler.HandleError(_worker, WorkerImports.PP_DrawCurve(_worker, _printer.ToTwipsX(x1), _printer.ToTwipsY(y1), _printer.ToTwipsX(x2), _printer.ToTwipsY(y2), _printer.ToTwipsX(x3), _printer.ToTwipsY(y3), _printer.ToTwipsX(x4), _printer.ToTwipsY(y4), ColorToOleColor(color)));
		}

		private void _Curve(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4, Color color)
		{
			_Curve((float)x1, (float)y1, (float)x2, (float)y2, (float)x3, (float)y3, (float)x4, (float)y4, color);
		}

		/// <overloads>
		/// Draws curves (using Bézier algorithm, like the CurrentFontPoints property) with start point, control point 1, control point 2, and end point.
		/// </overloads>
		/// <summary>
		/// Draws a curve in color beginning at <i>startPoint</i> and ending at <i>endPoint</i> with <i>controlPoint1</i> influencing the start of the curve and <i>controlPoint2</i> influencing the end.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="controlPoint1">The (x,y) location of the first control point.</param>
		/// <param name="controlPoint2">The (x,y) location of the second control point.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the curve.</param>
		public void Curve(PointF startPoint, PointF controlPoint1, PointF controlPoint2, PointF endPoint, Color color)
		{
			_Curve(startPoint.X, startPoint.Y, controlPoint1.X, controlPoint1.Y, controlPoint2.X, controlPoint2.Y, endPoint.X, endPoint.Y, color);
		}

		/// <summary>
		/// Draws a curve beginning at <i>startPoint</i> and ending at <i>endPoint</i> with <i>controlPoint1</i> influencing the start of the curve and <i>controlPoint2</i> influencing the end.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="controlPoint1">The (x,y) location of the first control point.</param>
		/// <param name="controlPoint2">The (x,y) location of the second control point.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		public void Curve(PointF startPoint, PointF controlPoint1, PointF controlPoint2, PointF endPoint)
		{
			_Curve(startPoint.X, startPoint.Y, controlPoint1.X, controlPoint1.Y, controlPoint2.X, controlPoint2.Y, endPoint.X, endPoint.Y, Color.Black);
		}

		/// <summary>
		/// Draws a curve in color beginning at <i>startPoint</i> and ending at <i>endPoint</i> with <i>controlPoint1</i> influencing the start of the curve and <i>controlPoint2</i> influencing the end.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="controlPoint1">The (x,y) location of the first control point.</param>
		/// <param name="controlPoint2">The (x,y) location of the second control point.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the curve.</param>
		public void Curve(Point startPoint, Point controlPoint1, Point controlPoint2, Point endPoint, Color color)
		{
			_Curve(startPoint.X, startPoint.Y, controlPoint1.X, controlPoint1.Y, controlPoint2.X, controlPoint2.Y, endPoint.X, endPoint.Y, color);
		}

		/// <summary>
		/// Draws a curve beginning at <i>startPoint</i> and ending at <i>endPoint</i> with <i>controlPoint1</i> influencing the start of the curve and <i>controlPoint2</i> influencing the end.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="controlPoint1">The (x,y) location of the first control point.</param>
		/// <param name="controlPoint2">The (x,y) location of the second control point.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		public void Curve(Point startPoint, Point controlPoint1, Point controlPoint2, Point endPoint)
		{
			_Curve(startPoint.X, startPoint.Y, controlPoint1.X, controlPoint1.Y, controlPoint2.X, controlPoint2.Y, endPoint.X, endPoint.Y, Color.Black);
		}

		/// <summary>
		/// Lines, boxes and filled boxes all use this one native call. The box and fill flags
		/// select the shape, and the two points are treated as opposite corners when box is true.
		/// </summary>
		private void _Line(float x1, float y1, float x2, float y2, Color color, bool box, bool fill)
		{
			ErrorHandler.HandleError(_worker, WorkerImports.PP_DrawLine(_worker, _printer.ToTwipsX(x1), _printer.ToTwipsY(y1), _printer.ToTwipsX(x2), _printer.ToTwipsY(y2), ColorToOleColor(color), box, fill));
		}

		/// <summary>
		/// The integers are converted to twips directly, without first going through the float
		/// overload.
		/// </summary>
		private void _Line(int x1, int y1, int x2, int y2, Color color, bool box, bool fill)
		{
			ErrorHandler.HandleError(_worker, WorkerImports.PP_DrawLine(_worker, _printer.ToTwipsX(x1), _printer.ToTwipsY(y1), _printer.ToTwipsX(x2), _printer.ToTwipsY(y2), ColorToOleColor(color), box, fill));
		}

		/// <overloads>
		/// Draws a line in color from start point to end point.
		/// </overloads>
		/// <summary>
		/// Draws a line in color from start point to end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the line.</param>
		/// <param name="box">If True, draws boxes using the points as opposite corners.</param>
		/// <param name="fill">If True, boxes are filled with the <see cref="FillColor"/> color. This value is ignored if box is false.</param>
		public void Line(PointF startPoint, PointF endPoint, Color color, bool box, bool fill)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, color, box, fill);
		}

		/// <summary>
		/// Draws a line in color from start point to end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the line.</param>
		public void Line(PointF startPoint, PointF endPoint, Color color)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, color, false, false);
		}

		/// <summary>
		/// Draws a line in the color specified from the start point to the end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="box">If True, draws boxes using the points as opposite corners.</param>
		/// <param name="fill">If True, boxes are filled with the <see cref="FillColor"/> color. This value is ignored if box is false.</param>
		public void Line(PointF startPoint, PointF endPoint, bool box, bool fill)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, Color.Black, box, fill);
		}

		/// <summary>
		/// Draws a line in the color specified from the start point to the end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		public void Line(PointF startPoint, PointF endPoint)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, Color.Black, false, false);
		}

		/// <summary>
		/// Draws a line in color from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the line.</param>
		/// <param name="box">If True, draws boxes using the points as opposite corners.</param>
		/// <param name="fill">If True, boxes are filled with the <see cref="FillColor"/> color. This value  is ignored if box is false.</param>
		public void Line(PointF endPoint, Color color, bool box, bool fill)
		{
			_Line(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, color, box, fill);
		}

		/// <summary>
		/// Draws a line in color from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the line.</param>
		public void Line(PointF endPoint, Color color)
		{
			_Line(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, color, false, false);
		}

		/// <summary>
		/// Draws a line in the ForeColor from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="box">If True, draws boxes using the points as opposite corners.</param>
		/// <param name="fill">If True, boxes are filled with the <see cref="FillColor"/> color. This value is ignored if box is false.</param>
		public void Line(PointF endPoint, bool box, bool fill)
		{
			_Line(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, Color.Black, box, fill);
		}

		/// <summary>
		/// Draws a line in the ForeColor from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		public void Line(PointF endPoint)
		{
			_Line(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, Color.Black, false, false);
		}

		/// <summary>
		/// Draws a line in color from start point to end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the line.</param>
		/// <param name="box">If True, draws boxes using the points as opposite corners.</param>
		/// <param name="fill">If True, boxes are filled with the <see cref="FillColor"/> color. This value is ignored if box is false.</param>
		public void Line(Point startPoint, Point endPoint, Color color, bool box, bool fill)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, color, box, fill);
		}

		/// <summary>
		/// Draws a line in color from start point to end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the line.</param>
		public void Line(Point startPoint, Point endPoint, Color color)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, color, false, false);
		}

		/// <summary>
		/// Draws a line in the ForeColor from the start point to the end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="box">If True, draws boxes using the points as opposite corners.</param>
		/// <param name="fill">If True, boxes are filled with the <see cref="FillColor"/> color. This value is ignored if box is false.</param>
		public void Line(Point startPoint, Point endPoint, bool box, bool fill)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, Color.Black, box, fill);
		}

		/// <summary>
		/// Draws a line in the ForeColor from the start point to the end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		public void Line(Point startPoint, Point endPoint)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, Color.Black, false, false);
		}

		/// <summary>
		/// Draws a line in the color specified from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the line.</param>
		/// <param name="box">If True, draws boxes using the points as opposite corners.</param>
		/// <param name="fill">If True, boxes are filled with the <see cref="FillColor"/> color. This value is ignored if box is false.</param>
		public void Line(Point endPoint, Color color, bool box, bool fill)
		{
			_Line(this.CurrentX, this.CurrentY, (float)endPoint.X, (float)endPoint.Y, color, box, fill);
		}

		/// <summary>
		/// Draws a line in the color specified from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the line.</param>
		public void Line(Point endPoint, Color color)
		{
			_Line(this.CurrentX, this.CurrentY, (float)endPoint.X, (float)endPoint.Y, color, false, false);
		}

		/// <summary>
		/// Draws a line in the ForeColor from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="box">If True, draws boxes using the points as opposite corners.</param>
		/// <param name="fill">If True, boxes are filled with the <see cref="FillColor"/> color. This value is ignored if box is false.</param>
		public void Line(Point endPoint, bool box, bool fill)
		{
			_Line(this.CurrentX, this.CurrentY, (float)endPoint.X, (float)endPoint.Y, Color.Black, box, fill);
		}

		/// <summary>
		/// Draws a line in the ForeColor from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		public void Line(Point endPoint)
		{
			_Line(this.CurrentX, this.CurrentY, (float)endPoint.X, (float)endPoint.Y, Color.Black, false, false);
		}

		/// <overloads>
		/// Draws a rectangle from the start point to the end point.
		/// </overloads>
		/// <summary>
		/// Draws a rectangle in the specified color from the start point to the end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the rectangle.</param>
		/// <param name="fill">If True, filles the rectangle with the <see cref="FillColor"/> color.</param>
		public void Rectangle(PointF startPoint, PointF endPoint, Color color, bool fill)
		{
			// Rectangle is the same call as Line with box set to true. fill picks a filled or
			// outlined box.
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, color, true, fill);
		}

		/// <summary>
		/// Draws a rectangle in the specified color from the start point to the end point.
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="color">The color in which to draw the rectangle.</param>
		/// <param name="fill">If True, filles the rectangle with the <see cref="FillColor"/> color.</param>
		public void Rectangle(RectangleF boundingBox, Color color, bool fill)
		{
			// Right and Bottom turn the RectangleF into its opposite corner. For example,
			// (0,0,50,20) gives (50,20).
			_Line(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, color, true, fill);
		}

		/// <summary>
		/// Draws a rectangle in the specified color from the start point to the end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the rectangle.</param>
		public void Rectangle(PointF startPoint, PointF endPoint, Color color)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, color, true, false);
		}

		/// <summary>
		/// Draws a rectangle in the specified color from the start point to the end point.
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="color">The color in which to draw the rectangle.</param>
		public void Rectangle(RectangleF boundingBox, Color color)
		{
			_Line(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, color, true, false);
		}

		/// <summary>
		/// Draws a rectangle in the ForeColor from the start point to the end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="fill">If True, filles the rectangle with the <see cref="FillColor"/> color.</param>
		public void Rectangle(PointF startPoint, PointF endPoint, bool fill)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, Color.Black, true, fill);
		}

		/// <summary>
		/// Draws a rectangle in the ForeColor from the start point to the end point.
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="fill">If True, filles the rectangle with the <see cref="FillColor"/> color.</param>
		public void Rectangle(RectangleF boundingBox, bool fill)
		{
			_Line(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, Color.Black, true, fill);
		}

		/// <summary>
		/// Draws a rectangle in the ForeColor from the start point to the end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		public void Rectangle(PointF startPoint, PointF endPoint)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, Color.Black, true, false);
		}

		/// <summary>
		/// Draws a rectangle in the ForeColor from the start point to the end point.
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		public void Rectangle(RectangleF boundingBox)
		{
			_Line(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, Color.Black, true, false);
		}

		/// <summary>
		/// Draws a rectangle in the specified color from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the rectangle.</param>
		/// <param name="fill">If True, filles the rectangle with the <see cref="FillColor"/> color.</param>
		public void Rectangle(PointF endPoint, Color color, bool fill)
		{
			_Line(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, color, true, fill);
		}

		/// <summary>
		/// Draws a rectangle in the specified color from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the rectangle.</param>
		public void Rectangle(PointF endPoint, Color color)
		{
			_Line(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, color, true, false);
		}

		/// <summary>
		/// Draws a rectangle in the ForeColor from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="fill">If True, filles the rectangle with the <see cref="FillColor"/> color.</param>
		public void Rectangle(PointF endPoint, bool fill)
		{
			_Line(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, Color.Black, true, fill);
		}

		/// <summary>
		/// Draws a rectangle in the ForeColor from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		public void Rectangle(PointF endPoint)
		{
			_Line(this.CurrentX, this.CurrentY, endPoint.X, endPoint.Y, Color.Black, true, false);
		}

		/// <summary>
		/// Draws a rectangle in the specified color from the start point to the end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the rectangle.</param>
		/// <param name="fill">If True, filles the rectangle with the <see cref="FillColor"/> color.</param>
		public void Rectangle(Point startPoint, Point endPoint, Color color, bool fill)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, color, true, fill);
		}

		/// <summary>
		/// Draws a rectangle in the specified color from the start point to the end point.
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="color">The color in which to draw the rectangle.</param>
		/// <param name="fill">If True, filles the rectangle with the <see cref="FillColor"/> color.</param>
		public void Rectangle(Rectangle boundingBox, Color color, bool fill)
		{
			_Line(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, color, true, fill);
		}

		/// <summary>
		/// Draws a rectangle in the specified color from the start point to the end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the rectangle.</param>
		public void Rectangle(Point startPoint, Point endPoint, Color color)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, color, true, false);
		}

		/// <summary>
		/// Draws a rectangle in the specified color from the start point to the end point.
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="color">The color in which to draw the rectangle.</param>
		public void Rectangle(Rectangle boundingBox, Color color)
		{
			_Line(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, color, true, false);
		}

		/// <summary>
		/// Draws a rectangle in the ForeColor from the start point to the end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="fill">If True, filles the rectangle with the <see cref="FillColor"/> color.</param>
		public void Rectangle(Point startPoint, Point endPoint, bool fill)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, Color.Black, true, fill);
		}

		/// <summary>
		/// Draws a rectangle in the ForeColor from the start point to the end point.
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="fill">If True, filles the rectangle with the <see cref="FillColor"/> color.</param>
		public void Rectangle(Rectangle boundingBox, bool fill)
		{
			_Line(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, Color.Black, true, fill);
		}

		/// <summary>
		/// Draws a rectangle in the ForeColor from the start point to the end point.
		/// </summary>
		/// <param name="startPoint">The (x,y) starting location.</param>
		/// <param name="endPoint">The (x,y) ending location.</param>
		public void Rectangle(Point startPoint, Point endPoint)
		{
			_Line(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, Color.Black, true, false);
		}

		/// <summary>
		/// Draws a rectangle in the ForeColor from the start point to the end point.
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		public void Rectangle(Rectangle boundingBox)
		{
			_Line(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, Color.Black, true, false);
		}

		/// <summary>
		/// Draws a rectangle in the specified color from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the rectangle.</param>
		/// <param name="fill">If True, filles the rectangle with the <see cref="FillColor"/> color.</param>
		public void Rectangle(Point endPoint, Color color, bool fill)
		{
			_Line(this.CurrentX, this.CurrentY, (float)endPoint.X, (float)endPoint.Y, color, true, fill);
		}

		/// <summary>
		/// Draws a rectangle in the specified color from the current (x,y) location to the ending location.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="color">The color in which to draw the rectangle.</param>
		public void Rectangle(Point endPoint, Color color)
		{
			_Line(this.CurrentX, this.CurrentY, (float)endPoint.X, (float)endPoint.Y, color, true, false);
		}

		/// <summary>
		/// Draws a rectangle from the current (x,y) location to the ending location in the ForeColor.
		/// </summary>
		/// <param name="endPoint">The (x,y) ending location.</param>
		/// <param name="fill">If True, filles the rectangle with the <see cref="FillColor"/> color.</param>
		public void Rectangle(Point endPoint, bool fill)
		{
			_Line(this.CurrentX, this.CurrentY, (float)endPoint.X, (float)endPoint.Y, Color.Black, true, fill);
		}

		/// <summary>
		/// Draws a rectangle in the ForeColor from the current (x,y) location to the ending location.
		/// </summary> 
		/// <param name="endPoint">The (x,y) ending location.</param>
		public void Rectangle(Point endPoint)
		{
			_Line(this.CurrentX, this.CurrentY, (float)endPoint.X, (float)endPoint.Y, Color.Black, true, false);
		}

		/// <summary>
		/// Unlike Circle, the pie is given by its bounding box. The angles are passed through
		/// unconverted.
		/// </summary>
		private void _Pie(float x1, float y1, float x2, float y2, float startAngle, float endAngle, Color color)
		{
			ErrorHandler.HandleError(_worker, WorkerImports.PP_DrawPie(_worker, _printer.ToTwipsX(x1), _printer.ToTwipsY(y1), _printer.ToTwipsX(x2), _printer.ToTwipsY(y2), startAngle, endAngle, ColorToOleColor(color)));
		}

		private void _Pie(int x1, int y1, int x2, int y2, float startAngle, float endAngle, Color color)
		{
			_Pie((float)x1, (float)y1, (float)x2, (float)y2, startAngle, endAngle, color);
		}

		/// <overloads>
		/// Draws a section of a circle (like a slice of pie).
		/// </overloads>
		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color.
		/// </summary>
		/// <param name="location">The (x,y) location for the center of the circle that this section is from.</param>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(PointF location, float radius, float startAngle, float endAngle, Color color)
		{
			// Turns the centre and radius into a square box. For example, centre (100,50) with
			// radius 20 gives the box (80,30)–(120,70).
			_Pie(location.X - radius, location.Y - radius, location.X + radius, location.Y + radius, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color with a start angle of 0 degrees.
		/// </summary>
		/// <param name="location">The (x,y) location for the center of the circle that this section is from.</param>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="endAngle">The ending angle of this section.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(PointF location, float radius, float endAngle, Color color)
		{
			// Overloads without a start angle pass 0.
			_Pie(location.X - radius, location.Y - radius, location.X + radius, location.Y + radius, 0, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color starting at the current (x,y) location.
		/// </summary>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(float radius, float startAngle, float endAngle, Color color)
		{
			// CurrentX/CurrentY are each read twice, and each read is a separate native call that
			// returns the current position.
			_Pie(this.CurrentX - radius, this.CurrentY - radius, this.CurrentX + radius, this.CurrentY + radius, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color with a start angle of 0 degrees starting at the current (x,y) location.
		/// </summary>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="endAngle">The ending angle of this section.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(float radius, float endAngle, Color color)
		{
			_Pie(this.CurrentX - radius, this.CurrentY - radius, this.CurrentX + radius, this.CurrentY + radius, 0, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the color specified by the ForeColor property.
		/// </summary>
		/// <param name="location">The (x,y) location for the center of the circle that this section is from.</param>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Pie(PointF location, float radius, float startAngle, float endAngle)
		{
			_Pie(location.X - radius, location.Y - radius, location.X + radius, location.Y + radius, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the color specified by the <see cref="ForeColor"/> property with a start angle of 0 degrees.
		/// </summary>
		/// <param name="location">The (x,y) location for the center of the circle that this section is from.</param>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="endAngle">The ending angle of this section.</param>
		public void Pie(PointF location, float radius, float endAngle)
		{
			_Pie(location.X - radius, location.Y - radius, location.X + radius, location.Y + radius, 0, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the color specified by the ForeColor property starting at the current (x,y) location.
		/// </summary>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Pie(float radius, float startAngle, float endAngle)
		{
			_Pie(this.CurrentX - radius, this.CurrentY - radius, this.CurrentX + radius, this.CurrentY + radius, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the color specified by the ForeColor property with a start angle of 0 degrees starting at the current (x,y) location.
		/// </summary>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="endAngle">The ending angle of this section.</param>
		public void Pie(float radius, float endAngle)
		{
			_Pie(this.CurrentX - radius, this.CurrentY - radius, this.CurrentX + radius, this.CurrentY + radius, 0, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(PointF upperLeft, PointF lowerRight, float startAngle, float endAngle, Color color)
		{
			_Pie(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color.
		/// </summary>
		/// <param name="boundingBox">The rectangle that surrounds the pie.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(RectangleF boundingBox, float startAngle, float endAngle, Color color)
		{
			_Pie(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color with 0 degrees for the start angle.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/> of this section.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(PointF upperLeft, PointF lowerRight, float endAngle, Color color)
		{
			_Pie(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, 0, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color with 0 degrees for the start angle.
		/// </summary>
		/// <param name="boundingBox">The rectangle that surrounds the pie.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/> of this section.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(RectangleF boundingBox, float endAngle, Color color)
		{
			_Pie(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, 0, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the color specified by the ForeColor property.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.></param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Pie(PointF upperLeft, PointF lowerRight, float startAngle, float endAngle)
		{
			_Pie(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the color specified by the ForeColor property.
		/// </summary>
		/// <param name="boundingBox">The rectangle that surrounds the pie.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Pie(RectangleF boundingBox, float startAngle, float endAngle)
		{
			_Pie(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the color specified by the ForeColor property.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="endAngle">The ending angle of this section.</param>
		public void Pie(PointF upperLeft, PointF lowerRight, float endAngle)
		{
			_Pie(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, 0, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the color specified by the ForeColor property.
		/// </summary>
		/// <param name="boundingBox">The rectangle that surrounds the pie.</param>
		/// <param name="endAngle">The ending angle of this section.</param>
		public void Pie(RectangleF boundingBox, float endAngle)
		{
			_Pie(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, 0, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color.
		/// </summary>
		/// <param name="location">The (x,y) location for the center of the circle that this section is from.</param>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(Point location, int radius, float startAngle, float endAngle, Color color)
		{
			_Pie(location.X - radius, location.Y - radius, location.X + radius, location.Y + radius, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color with a start angle of 0 degrees.
		/// </summary>
		/// <param name="location">The (x,y) location for the center of the circle that this section is from.</param>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(Point location, int radius, float endAngle, Color color)
		{
			_Pie(location.X - radius, location.Y - radius, location.X + radius, location.Y + radius, 0, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color starting at the current (x,y) location.
		/// </summary>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(int radius, float startAngle, float endAngle, Color color)
		{
			// The int radius is promoted to float in the arithmetic, because CurrentX/CurrentY are
			// float.
			_Pie(this.CurrentX - radius, this.CurrentY - radius, this.CurrentX + radius, this.CurrentY + radius, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color with a start angle of 0 degrees starting at the current (x,y) location.
		/// </summary>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(int radius, float endAngle, Color color)
		{
			_Pie(this.CurrentX - radius, this.CurrentY - radius, this.CurrentX + radius, this.CurrentY + radius, 0, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the ForeColor's color.
		/// </summary>
		/// <param name="location">The (x,y) location for the center of the circle that this section is from.</param>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Pie(Point location, int radius, float startAngle, float endAngle)
		{
			_Pie(location.X - radius, location.Y - radius, location.X + radius, location.Y + radius, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the ForeColor's color with a start angle of 0 degrees.
		/// </summary>
		/// <param name="location">The (x,y) location for the center of the circle that this section is from.</param>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Pie(Point location, int radius, float endAngle)
		{
			_Pie(location.X - radius, location.Y - radius, location.X + radius, location.Y + radius, 0, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the ForeColor's color starting at the current (x,y) location.
		/// </summary>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Pie(int radius, float startAngle, float endAngle)
		{
			_Pie(this.CurrentX - radius, this.CurrentY - radius, this.CurrentX + radius, this.CurrentY + radius, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the ForeColor's color with a start angle of 0 degrees starting at the current (x,y) location.
		/// </summary>
		/// <param name="radius">The radius of the circle from the given method.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Pie(int radius, float endAngle)
		{
			_Pie(this.CurrentX - radius, this.CurrentY - radius, this.CurrentX + radius, this.CurrentY + radius, 0, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(Point upperLeft, Point lowerRight, float startAngle, float endAngle, Color color)
		{
			_Pie(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color.
		/// </summary>
		/// <param name="boundingBox">The rectangle that surrounds the pie.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(Rectangle boundingBox, float startAngle, float endAngle, Color color)
		{
			_Pie(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, startAngle, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color with 0 degrees for the start angle.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/> of this section.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(Point upperLeft, Point lowerRight, float endAngle, Color color)
		{
			_Pie(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, 0, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the specified color with 0 degrees for the start angle.
		/// </summary>
		/// <param name="boundingBox">The rectangle that surrounds the pie.</param>
		/// <param name="endAngle">The ending angle in the current <see cref="PrintPro.AngleUnit"/> of this section.</param>
		/// <param name="color">The color to draw this slice in.</param>
		public void Pie(Rectangle boundingBox, float endAngle, Color color)
		{
			_Pie(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, 0, endAngle, color);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the ForeColor's color.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Pie(Point upperLeft, Point lowerRight, float startAngle, float endAngle)
		{
			_Pie(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the ForeColor's color.
		/// </summary>
		/// <param name="boundingBox">The rectangle that surrounds the pie.</param>
		/// <param name="startAngle">The starting angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Pie(Rectangle boundingBox, float startAngle, float endAngle)
		{
			_Pie(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, startAngle, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the ForeColor's color.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Pie(Point upperLeft, Point lowerRight, float endAngle)
		{
			_Pie(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, 0, endAngle, Color.Black);
		}

		/// <summary>
		/// Draws a section of a circle (like a slice of pie) in the ForeColor's color.
		/// </summary>
		/// <param name="boundingBox">The rectangle that surrounds the pie.</param>
		/// <param name="endAngle">The ending angle of this section in the current <see cref="PrintPro.AngleUnit"/>.</param>
		public void Pie(Rectangle boundingBox, float endAngle)
		{
			_Pie(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, 0, endAngle, Color.Black);
		}

		/// <summary>
		/// The native call always takes exactly six points. numPoints tells it how many of them are
		/// real.
		/// </summary>
		private void _Polygon(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, float x5, float y5, float x6, float y6, Color color, int numPoints)
		{
			ErrorHandler.HandleError(_worker, WorkerImports.PP_DrawPolygon(_worker, _printer.ToTwipsX(x1), _printer.ToTwipsY(y1), _printer.ToTwipsX(x2), _printer.ToTwipsY(y2), _printer.ToTwipsX(x3), _printer.ToTwipsY(y3), _printer.ToTwipsX(x4), _printer.ToTwipsY(y4), _printer.ToTwipsX(x5), _printer.ToTwipsY(y5), _printer.ToTwipsX(x6), _printer.ToTwipsY(y6), ColorToOleColor(color), numPoints));
		}

		/// <summary>
		/// Widens every coordinate to float, then uses the float path.
		/// </summary>
		private void _Polygon(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4, int x5, int y5, int x6, int y6, Color color, int numPoints)
		{
			_Polygon((float)x1, (float)y1, (float)x2, (float)y2, (float)x3, (float)y3, (float)x4, (float)y4, (float)x5, (float)y5, (float)x6, (float)y6, color, numPoints);
		}

		/// <overloads> 
		/// Draws a closed multiple-sided shape (up to 6 points) at specified points using the <see cref="FillStyle"/> and <see cref="FillColor"/> to fill the polygon.
		/// </overloads>
		/// <summary>
		/// Draws a closed multiple-sided shape (up to 6 points) at the specified points using the <see cref="FillStyle"/> and <see cref="FillColor"/> to fill the polygon.
		/// </summary>
		/// <param name="points">The array of locations of points to draw.</param>
		/// <param name="color">The color of the polygon line.</param>
		public void Polygon(PointF[] points, Color color)
		{
			// More than six points cannot fit the six fixed slots, so they are rejected. A null
			// array throws NullReferenceException here. An empty array passes this check and then
			// fails at points[0] with IndexOutOfRangeException.
			if (points.Length > 6)
				throw new ArgumentException(Resources.DrawPolygonPointsArgument, "points");
			// Missing slots are filled with (0,0), and points.Length is passed as the count. For
			// example, three points fill slots 0–2 and send 0 for slots 3–5 with numPoints 3.
			_Polygon(points[0].X, points[0].Y, points.Length > 1 ? points[1].X : 0, points.Length > 1 ? points[1].Y : 0, points.Length > 2 ? points[2].X : 0, points.Length > 2 ? points[2].Y : 0, points.Length > 3 ? points[3].X : 0, points.Length > 3 ? points[3].Y : 0, points.Length > 4 ? points[4].X : 0, points.Length > 4 ? points[4].Y : 0, points.Length > 5 ? points[5].X : 0, points.Length > 5 ? points[5].Y : 0, color, points.Length);
		}

		/// <summary>
		/// Draws a closed multiple-sided shape (up to 6 points) at the specified points using the <see cref="FillStyle"/> and <see cref="FillColor"/> to fill the polygon.
		/// </summary>
		/// <param name="points">The array of locations of points to draw.</param>
		public void Polygon(PointF[] points)
		{
			// Same six-point limit as the coloured overload.
			if (points.Length > 6)
				throw new ArgumentException(Resources.DrawPolygonPointsArgument, "points");
			_Polygon(points[0].X, points[0].Y, points.Length > 1 ? points[1].X : 0, points.Length > 1 ? points[1].Y : 0, points.Length > 2 ? points[2].X : 0, points.Length > 2 ? points[2].Y : 0, points.Length > 3 ? points[3].X : 0, points.Length > 3 ? points[3].Y : 0, points.Length > 4 ? points[4].X : 0, points.Length > 4 ? points[4].Y : 0, points.Length > 5 ? points[5].X : 0, points.Length > 5 ? points[5].Y : 0, Color.Black, points.Length);
		}

		/// <summary>
		/// Draws a closed multiple-sided shape (up to 6 points) at the specified points using the <see cref="FillStyle"/> and <see cref="FillColor"/> to fill the polygon.
		/// </summary>
		/// <param name="points">The array of locations of points to draw.</param>
		/// <param name="color">The color of the polygon line.</param>
		public void Polygon(Point[] points, Color color)
		{
			// Same six-point limit and zero padding as the PointF overloads.
			if (points.Length > 6)
				throw new ArgumentException(Resources.DrawPolygonPointsArgument, "points");
			_Polygon(points[0].X, points[0].Y, points.Length > 1 ? points[1].X : 0, points.Length > 1 ? points[1].Y : 0, points.Length > 2 ? points[2].X : 0, points.Length > 2 ? points[2].Y : 0, points.Length > 3 ? points[3].X : 0, points.Length > 3 ? points[3].Y : 0, points.Length > 4 ? points[4].X : 0, points.Length > 4 ? points[4].Y : 0, points.Length > 5 ? points[5].X : 0, points.Length > 5 ? points[5].Y : 0, color, points.Length);
		}

		/// <summary>
		/// Draws a closed multiple-sided shape (up to 6 points) at the specified points using the <see cref="FillStyle"/> and <see cref="FillColor"/> to fill the polygon.
		/// </summary>
		/// <param name="points">The array of locations of points to draw.</param>
		public void Polygon(Point[] points)
		{
			// Same six-point limit and zero padding as the PointF overloads.
			if (points.Length > 6)
				throw new ArgumentException(Resources.DrawPolygonPointsArgument, "points");
			_Polygon(points[0].X, points[0].Y, points.Length > 1 ? points[1].X : 0, points.Length > 1 ? points[1].Y : 0, points.Length > 2 ? points[2].X : 0, points.Length > 2 ? points[2].Y : 0, points.Length > 3 ? points[3].X : 0, points.Length > 3 ? points[3].Y : 0, points.Length > 4 ? points[4].X : 0, points.Length > 4 ? points[4].Y : 0, points.Length > 5 ? points[5].X : 0, points.Length > 5 ? points[5].Y : 0, Color.Black, points.Length);
		}

		/// <summary>
		/// The corner ellipse width is converted with the X scale and its height with the Y scale,
		/// matching the axes they lie on.
		/// </summary>
		private void _RoundRect(float x1, float y1, float x2, float y2, float roundW, float roundH, Color color)
		{
			ErrorHandler.HandleError(_worker, WorkerImports.PP_DrawRoundRect(_worker, _printer.ToTwipsX(x1), _printer.ToTwipsY(y1), _printer.ToTwipsX(x2), _printer.ToTwipsY(y2), _printer.ToTwipsX(roundW), _printer.ToTwipsY(roundH), ColorToOleColor(color)));
		}

		private void _RoundRect(int x1, int y1, int x2, int y2, int roundW, int roundH, Color color)
		{
			_RoundRect((float)x1, (float)y1, (float)x2, (float)y2, (float)roundW, (float)roundH, color);
		}

		/// <overloads>
		/// Draws a rectangle with rounded edges that surrounds specified locations. 	
		/// </overloads>
		/// <summary>
		/// Draws a rectangle with rounded edges that surrounds specified locations. 	
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="roundSize">The amount of length to use for the roundness of the rectangle's corners. Attempting to put in 0 will cause no radius and will create a regular rectangle that is filled. Attempting to put in a value greater than the rectangle will create a circle.</param>
		/// <param name="color">The color to draw the roundrectangle in.</param>
		public void RoundRectangle(PointF upperLeft, PointF lowerRight, float roundSize, Color color)
		{
			// A single roundSize is used for both the width and the height of the corner ellipse.
			_RoundRect(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, roundSize, roundSize, color);
		}

		/// <summary>
		/// Draws a rectangle with rounded edges that surrounds specified locations. 	
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="roundSize">The amount of length to use for the roundness of the rectangle's corners. Attempting to put in 0 will cause no radius and will create a regular rectangle that is filled. Attempting to put in a value greater than the rectangle will create a circle.</param>
		/// <param name="color">The color to draw this roundrectangle in.</param>
		public void RoundRectangle(RectangleF boundingBox, float roundSize, Color color)
		{
			_RoundRect(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, roundSize, roundSize, color);
		}

		/// <summary>
		/// Draw a rectangle with rounded edges that surround the specified locations in a certain color.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="roundWidth">The width of the ellipse used to draw the rounded corners.</param>
		/// <param name="roundHeight">The height of the ellipse used to draw the rounded corners.</param>
		/// <param name="color">The color to draw this roundrectangle in.</param>
		public void RoundRectangle(PointF upperLeft, PointF lowerRight, float roundWidth, float roundHeight, Color color)
		{
			_RoundRect(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, roundWidth, roundHeight, color);
		}

		/// <summary>
		/// Draw a rectangle with rounded edges that surround the specified locations in a certain color.
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="roundWidth">The width of the ellipse used to draw the rounded corners.</param>
		/// <param name="roundHeight">The height of the ellipse used to draw the rounded corners.</param>
		/// <param name="color">The color to draw the roundrectangle in.</param>
		public void RoundRectangle(RectangleF boundingBox, float roundWidth, float roundHeight, Color color)
		{
			_RoundRect(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, roundWidth, roundHeight, color);
		}

		/// <summary>
		/// Draw a rectangle with rounded edges that surround the specified locations with the color specified by the ForeColor property.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="roundSize">The amount of length to use for the roundness of the rectangle's corners. Attempting to put in 0 will cause no radius and will create a regular rectangle that is filled. Attempting to put in a value greater than the rectangle will create a circle.</param>
		public void RoundRectangle(PointF upperLeft, PointF lowerRight, float roundSize)
		{
			_RoundRect(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, roundSize, roundSize, Color.Black);
		}

		/// <summary>
		/// Draw a rectangle with rounded edges that surround the specified locations with the color specified by the ForeColor property.
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="roundSize">The amount of length to use for the roundness of the rectangle's corners. Attempting to put in 0 will cause no radius and will create a regular rectangle that is filled. Attempting to put in a value greater than the rectangle will create a circle.</param>
		public void RoundRectangle(RectangleF boundingBox, float roundSize)
		{
			_RoundRect(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, roundSize, roundSize, Color.Black);
		}

		/// <summary>
		/// Draw a rectangle with rounded edges that surround the specified locations with the color specified by the ForeColor property.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="roundWidth">The width of the ellipse used to draw the rounded corners.</param>
		/// <param name="roundHeight">The height of the ellipse used to draw the rounded corners.</param>
		public void RoundRectangle(PointF upperLeft, PointF lowerRight, float roundWidth, float roundHeight)
		{
			_RoundRect(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, roundWidth, roundHeight, Color.Black);
		}

		/// <summary>
		/// Draw a rectangle with rounded edges that surround the specified locations with the color specified by the ForeColor property.
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="roundWidth">The width of the ellipse used to draw the rounded corners.</param>
		/// <param name="roundHeight">The height of the ellipse used to draw the rounded corners.</param>
		public void RoundRectangle(RectangleF boundingBox, float roundWidth, float roundHeight)
		{
			_RoundRect(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, roundWidth, roundHeight, Color.Black);
		}

		/// <summary>
		/// Draws a rectangle with rounded edges that surrounds specified locations. 	
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="roundSize">The amount of length to use for the roundness of the rectangle's corners. Attempting to put in 0 will cause no radius and will create a regular rectangle that is filled. Attempting to put in a value greater than the rectangle will create a circle.</param>
		/// <param name="color">The color to draw this roundrectangle in.</param>
		public void RoundRectangle(Point upperLeft, Point lowerRight, int roundSize, Color color)
		{
			_RoundRect(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, (float)roundSize, (float)roundSize, color);
		}

		/// <summary>
		/// Draws a rectangle with rounded edges that surrounds specified locations. 	
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="roundSize">The amount of length to use for the roundness of the rectangle's corners. Attempting to put in 0 will cause no radius and will create a regular rectangle that is filled. Attempting to put in a value greater than the rectangle will create a circle.</param>
		/// <param name="color">The color to draw this roundrectangle in.</param>
		public void RoundRectangle(Rectangle boundingBox, int roundSize, Color color)
		{
			_RoundRect(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, (float)roundSize, (float)roundSize, color);
		}

		/// <summary>
		/// Draw a rectangle with rounded edges that surround the specified locations in a certain color.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="roundWidth">The width of the ellipse used to draw the rounded corners.</param>
		/// <param name="roundHeight">The height of the ellipse used to draw the rounded corners.</param>
		/// <param name="color">The color to draw this roundrectangle in.</param>
		public void RoundRectangle(Point upperLeft, Point lowerRight, int roundWidth, int roundHeight, Color color)
		{
			_RoundRect(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, (float)roundWidth, (float)roundHeight, color);
		}

		/// <summary>
		/// Draw a rectangle with rounded edges that surround the specified locations in a certain color.
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="roundWidth">The width of the ellipse used to draw the rounded corners.</param>
		/// <param name="roundHeight">The height of the ellipse used to draw the rounded corners.</param>
		/// <param name="color">The color to draw the roundrectangle in.</param>
		public void RoundRectangle(Rectangle boundingBox, int roundWidth, int roundHeight, Color color)
		{
			_RoundRect(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, (float)roundWidth, (float)roundHeight, color);
		}

		/// <summary>
		/// Draw a rectangle with rounded edges that surround the specified locations with the color specified by the ForeColor property.
		/// </summary>
		/// <param name="roundSize">The amount of length to use for the roundness of the rectangle's corners. Attempting to put in 0 will cause no radius and will create a regular rectangle that is filled. Attempting to put in a value greater than the rectangle will create a circle.</param>
		public void RoundRectangle(Point upperLeft, Point lowerRight, int roundSize)
		{
			_RoundRect(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, (float)roundSize, (float)roundSize, Color.Black);
		}

		/// <summary>
		/// Draws a rectangle with rounded edges that surrounds specified locations. 	
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="roundSize">The amount of length to use for the roundness of the rectangle's corners. Attempting to put in 0 will cause no radius and will create a regular rectangle that is filled. Attempting to put in a value greater than the rectangle will create a circle.</param>
		public void RoundRectangle(Rectangle boundingBox, int roundSize)
		{
			_RoundRect(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, (float)roundSize, (float)roundSize, Color.Black);
		}

		/// <summary>
		/// Draw a rectangle with rounded edges that surround the specified locations with the color specified by the ForeColor property.
		/// </summary>
		/// <param name="upperLeft">The (x,y) location for the upper left corner of the rectangle that surrounds the pie.</param>
		/// <param name="lowerRight">The (x,y) location for the lower right corner of the rectangle that surrounds the pie.</param>
		/// <param name="roundWidth">The width of the ellipse used to draw the rounded corners.</param>
		/// <param name="roundHeight">The height of the ellipse used to draw the rounded corners.</param>
		public void RoundRectangle(Point upperLeft, Point lowerRight, int roundWidth, int roundHeight)
		{
			_RoundRect(upperLeft.X, upperLeft.Y, lowerRight.X, lowerRight.Y, (float)roundWidth, (float)roundHeight, Color.Black);
		}

		/// <summary>
		/// Draw a rectangle with rounded edges that surround the specified locations with the color specified by the ForeColor property.
		/// </summary>
		/// <param name="boundingBox">The rectangle to draw.</param>
		/// <param name="roundWidth">The width of the ellipse used to draw the rounded corners.</param>
		/// <param name="roundHeight">The height of the ellipse used to draw the rounded corners.</param>
		public void RoundRectangle(Rectangle boundingBox, int roundWidth, int roundHeight)
		{
			_RoundRect(boundingBox.X, boundingBox.Y, boundingBox.Right, boundingBox.Bottom, (float)roundWidth, (float)roundHeight, Color.Black);
		}

		/// <summary>
		/// Gets or sets the X-coordinate for the next draw.
		/// </summary>
		public float CurrentX
		{
			// The engine stores the position in twips. This getter converts it back to the current
			// page unit, so a value set and then read back goes through two conversions.
			get
			{
				float currX = 0;
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetCurrentX(_worker, out currX));
				return _printer.FromTwipsX(currX);
			}
			set
			{
				// Sets only the engine position. The next call that relies on the current
				// position, such as Text without a location, starts from here.
				ErrorHandler.HandleError(_worker, WorkerImports.PP_SetCurrentX(_worker, _printer.ToTwipsX(value)));
			}
		}

		/// <summary>
		/// Gets or sets the Y-coordinate for the next draw.
		/// </summary>
		public float CurrentY
		{
			get
			{
				float currY = 0;
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetCurrentY(_worker, out currY));
				return _printer.FromTwipsY(currY);
			}
			set
			{
				ErrorHandler.HandleError(_worker, WorkerImports.PP_SetCurrentY(_worker, _printer.ToTwipsY(value)));
			}
		}

		/// <overloads>
		/// Returns the height of a specified text string in the current <see cref="PrintPro.PageUnit"/>.
		/// </overloads>
		/// <summary>
		/// Returns the height of a specified text string in the current <see cref="PrintPro.PageUnit"/> and the font used to draw the text.
		/// </summary>
		/// <param name="font">A <see cref="System.Drawing.Font"/> to use when calculating the height of the specified text.</param>
		/// <param name="text">The text for which to return the height.</param>
		public float TextHeight(Font font, String text)
		{
			// The font stays set on the engine after this call, so later text calls without a font
			// are affected.
			SetFont(font);
			return TextHeight(text);
		}

		/// <summary>
		/// Returns the height of a specified text string in the current <see cref="PrintPro.PageUnit"/> and the font used to draw the text.
		/// </summary>
		/// <param name="text">The text for which to return the height.</param>
		public float TextHeight(String text)
		{
			float height = 0;
			// The height is measured with whatever font was last sent to the engine.
			ErrorHandler.HandleError(_worker, WorkerImports.PP_TextHeight(_worker, text, out height));
			// The engine returns twips, so the height is converted with the Y scale.
			return _printer.FromTwipsY(height);
		}

		/// <overloads>
		/// Returns the width of a specified text string in the current <see cref="PrintPro.PageUnit"/>.
		/// </overloads>
		/// <summary>
		/// Returns the width of a specified text string in the current <see cref="PrintPro.PageUnit"/> and the font used to draw the text.
		/// </summary>
		/// <param name="font">A <see cref="System.Drawing.Font"/> to use when calculating the width of the specified text.</param>
		/// <param name="text">The text for which to return the width.</param>
		public float TextWidth(Font font, String text)
		{
			// The font stays set on the engine after this call, so later text calls without a font
			// are affected.
			SetFont(font);
			return TextWidth(text);
		}

		/// <summary>
		/// Returns the width of a specified text string in the current <see cref="PrintPro.PageUnit"/> and the font used to draw the text.
		/// </summary>
		/// <param name="text">The text for which to return the width.</param>
		public float TextWidth(String text)
		{
			float width = 0;
			ErrorHandler.HandleError(_worker, WorkerImports.PP_TextWidth(_worker, text, out width));
			// The engine returns twips, so the width is converted with the X scale.
			return _printer.FromTwipsX(width);
		}
	}

}
