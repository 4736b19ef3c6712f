using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal class ActionSet
	{
		internal ActionSet(BookmarkInfo font)
		{
			this.font = font;
			buffer = new byte[2 * 16];
			transientArray = new double[64];
			flexPoints = new PdfPoint[7];
			this.subrCalls = new Dictionary<int, int>();
		}

		/// <summary>
		/// Returns an empty glyph for an index of 256 or more, or when the font has no charstring
		/// for the index.
		/// </summary>
		internal GlyphDefinition GetGlyph(int glyphIndex)
		{
			GlyphDefinition glyph = new GlyphDefinition();

			if (glyphIndex >= 256)
				return glyph;

			byte[] data = font.RebuildDevice(glyphIndex);

			if (data != null)
			{
				// Per-glyph state is reset here so that subroutine recursion tracking, accent
				// nesting and flex collection never carry over from the previous glyph.
				this.subrCalls.Clear();
				seacDepth = 0;
				flexActive = false;
				flexIndex = 0;

				// The path starts with a single item of command 1 and a two-value point before any
				// charstring operator runs.
				GraphicPathItem pathItem = new GraphicPathItem();
				pathItem.ItemCommand = 1;
				pathItem.Points = new double[2];
				GraphicPath path = new GraphicPath(pathItem);

				StoreScope cs = new StoreScope();
				StoreScope ss = new StoreScope();

				RunCharString(data, 0, cs, ss, path, this.subrCalls);

				// The outline is built in font units and scaled down by the font's CheckRegistry;
				// with a value of 1000, a point at 500 maps to 0.5.
				var matrix = new PdfMatrix(1.0 / font.CheckRegistry, 0, 0, 1.0 / font.CheckRegistry, 0, 0);

				path.OrderDockingPane(matrix);

				glyph.Paths.Add(path);
			}

			return glyph;
		}

		/// <summary>
		///     Interprets the specified charstring and appends its outline to the path.
		/// </summary>
		private void RunCharString(byte[] charString, int depth, StoreScope stack, StoreScope results, GraphicPath path,
			Dictionary<int, int> subrCalls)
		{
			bool doFill = true;

			int v;
			double c2;

			for (int i = 0; i < charString.Length; i++)
			{
				v = charString[i];

				if (v >= 32 && v <= 246)
				{
					// Single-byte operand: bytes 32..246 encode v - 139, so 32 gives -107 and 246
					// gives 107.
					c2 = v - 139;

					stack.Push(c2);
				}
				else if (v >= 247 && v <= 250)
				{
					// A truncated two-byte operand clears the stack and ends the charstring, so it
					// never reads past the array.
					if (i + 1 < charString.Length)
					{
						int w = charString[i + 1];
						// Two-byte positive operand: 247 followed by 0 gives 108, and 250 followed
						// by 255 gives 1131.
						c2 = (v - 247) * 256 + w + 108;

						stack.Push(c2);

						i++;
					}
					else
					{
						stack.Clear();

						break;
					}
				}
				else if (v >= 251 && v <= 254)
				{
					if (i + 1 < charString.Length)
					{
						int w = charString[i + 1];
						// Two-byte negative operand: 251 followed by 0 gives -108, and 254
						// followed by 255 gives -1131.
						c2 = -(v - 251) * 256 - w - 108;

						stack.Push(c2);

						i++;
					}
					else
					{
						stack.Clear();

						break;
					}
				}
				else
				{
					switch (v)
					{
						// These operators are accepted but do nothing, and whatever they left on
						// the stack stays there for the next operator.
						case 2:
							break;

						case 15:
							break;

						case 16:
							break;

						case 17:
							break;

						case 19:
							break;

						case 20:
							break;

						case 23:
							break;

						case 24:
							break;

						case 25:
							break;

						case 26:
							break;

						case 27:
							break;

						case 29:
							break;

						case 255:
							//32-bit integer number.
							if (i + 4 < charString.Length)
							{
								// The four bytes are combined big-endian into an int, so values
								// with the top bit set come out negative before they are pushed.
								c2 = (charString[i + 1] << 24) + (charString[i + 2] << 16) + (charString[i + 3] << 8) + charString[i + 4];
							}
							else
							{
								// This break only leaves the switch, but the loop then finds no
								// further bytes because fewer than four remain.
								stack.Clear();

								break;
							}

							stack.Push(c2);

							i += 4;
							break;

						case 28:
							if (i + 2 < charString.Length)
							{
								// The cast to short sign-extends the 16-bit value, so 0xFF 0xFE
								// becomes -2.
								c2 = (short)((charString[i + 1] << 8) + charString[i + 2]);

								stack.Push(c2);

								i += 2;
							}
							else
							{
								stack.Clear();
							}
							break;

						case 1:
							HStem(stack);
							break;

						case 3:
							VStem(stack);
							break;

						case 4:
							VMoveTo(stack, path, ref doFill);
							break;

						case 5:
							RLineTo(stack, path);
							break;

						case 6:
							HLineTo(stack, path);
							break;

						case 7:
							VLineTo(stack, path);
							break;

						case 8:
							RRCurveTo(stack, path);
							break;

						case 9:
							ClosePath(stack, path);
							break;

						case 10:
							CallSubr(depth, stack, results, path, subrCalls);
							break;

						case 11:
							Return();
							break;

						case 12:

							// An escape byte must be followed by its sub-operator; the second byte
							// is always skipped, even when the sub-operator is not handled.
							if (i + 1 < charString.Length)
							{
								switch (charString[i + 1])
								{
									case 0x01:
										VStem3(stack);
										break;

									case 0x02:
										HStem3(stack);
										break;

									case 0x06:
										Seac(stack, results, path, subrCalls);
										break;

									case 0x07:
										Sbw(stack, path);
										break;

									case 0x0C:
										Div(stack);
										break;

									case 0x10:
										CallOtherSubr(stack, results, path);
										break;

									case 0x11:
										Pop(stack, results);
										break;

									case 0x21:
										SetCurrentPoint(stack, path);
										break;
								}
								i++;
							}
							else
							{
								stack.Clear();
							}
							break;

						case 13:
							Hsbw(stack, path);
							break;

						case 14:
							EndChar(stack, path);
							break;

						case 18:
							HStem(stack);
							break;

						case 21:
							RMoveTo(stack, path, ref doFill);
							break;

						case 22:
							HMoveTo(stack, path, ref doFill);
							break;

						case 30:
							VHCurveTo(stack, path);
							break;

						case 31:
							HVCurveTo(stack, path);
							break;
					}
				}
			}
		}


		/// <summary>
		/// y, dy
		/// </summary>
		private void HStem(StoreScope stack)
		{
			var p = stack.Pop();
			var v = stack.Pop();

			stack.Clear();
		}


		/// <summary>
		/// y0, dy0, y1, dy1, y2, dy2
		/// </summary>
		private void HStem3(StoreScope stack)
		{
			var x1 = stack.Pop();
			var y1 = stack.Pop();
			var x2 = stack.Pop();
			var y2 = stack.Pop();
			var x3 = stack.Pop();
			var y3 = stack.Pop();

			stack.Clear();
		}


		/// <summary>
		/// x, dx
		/// </summary>
		private void VStem(StoreScope stack)
		{
			double x = stack.Pop();
			double y = stack.Pop();

			stack.Clear();
		}


		/// <summary>
		/// x0, dx0, x1, dx1, x2, dx2
		/// </summary>
		private void VStem3(StoreScope stack)
		{
			var x1 = stack.Pop();
			var y1 = stack.Pop();
			var x2 = stack.Pop();
			var y2 = stack.Pop();
			var x3 = stack.Pop();
			var y3 = stack.Pop();

			stack.Clear();
		}


		/// <summary>
		/// optional stem hints; returns the number of mask bytes for the given hint count
		/// </summary>
		private int HintMask(StoreScope stack, ref int hintCount, ref bool hintsRead)
		{
			int n = 0;

			if (stack.Count > 0)
			{
				VStem(stack);
			}

			if (hintCount > 0)
			{
				n = ((hintCount - 1) / 8) + 1;
			}

			stack.Clear();

			return n;
		}


		/// <summary>
		/// optional stem hints; returns the number of mask bytes for the given hint count
		/// </summary>
		private int CounterMask(StoreScope stack, ref int hintCount, ref bool hintsRead)
		{
			int number = 0;

			if (stack.Count > 0)
			{
				VStem(stack);
			}

			if (hintCount > 0)
			{
				number = ((hintCount - 1) / 8) + 1;
			}

			stack.Clear();

			return number;
		}


		/// <summary>
		/// x, y
		/// </summary>
		private void SetCurrentPoint(StoreScope stack, GraphicPath path)
		{
			var y = stack.Pop();
			stack.Pop();

			stack.Clear();
		}


		/// <summary>
		/// sbx, wx
		/// </summary>
		private void Hsbw(StoreScope stack, GraphicPath path)
		{
			// Operands are popped in reverse order, so the last one pushed (wx) comes off first.
			double wx = stack.Pop();
			double sbx = stack.Pop();

			// Only the side bearing is used as the starting point, and the advance width is
			// discarded.
			path.DisposeAddin(sbx, 0);

			stack.Clear();
		}


		/// <summary>
		/// sbx, sby, wx, wy
		/// </summary>
		private void Sbw(StoreScope stack, GraphicPath path)
		{
			var wy = stack.Pop();
			var wx = stack.Pop();
			var sby = stack.Pop();
			var sbx = stack.Pop();

			path.DisposeAddin(sbx, sby);

			stack.Clear();
		}


		/// <summary>
		/// dx, dy
		/// </summary>
		private void RMoveTo(StoreScope stack, GraphicPath path, ref bool doFill)
		{
			var y = stack.Pop();
			var x = stack.Pop();

			// While a flex sequence is active, moves are stored as flex points instead of being
			// drawn. The index check keeps writes inside the seven slots.
			if (flexActive == true && flexIndex >= 0 && flexIndex < flexPoints.Length)
			{
				flexPoints[flexIndex] = new PdfPoint();
				flexPoints[flexIndex].X = x;
				flexPoints[flexIndex].Y = y;
			}
			else
			{
				path.CleanDrive(x, y);
			}

			stack.Clear();
		}


		/// <summary>
		/// dx
		/// </summary>
		private void HMoveTo(StoreScope stack, GraphicPath path, ref bool doFill)
		{
			var x = stack.Pop();

			if (flexActive == true && flexIndex >= 0 && flexIndex < flexPoints.Length)
			{
				flexPoints[flexIndex] = new PdfPoint();
				// The x value is narrowed to float here, unlike in RMoveTo and VMoveTo.
				flexPoints[flexIndex].X = (float)x;
				flexPoints[flexIndex].Y = 0;
			}
			else
			{
				path.CleanDrive(x, 0);
			}

			stack.Clear();
		}


		/// <summary>
		/// dy
		/// </summary>
		private void VMoveTo(StoreScope stack, GraphicPath path, ref bool doFill)
		{
			var y = stack.Pop();

			if (flexActive == true && flexIndex >= 0 && flexIndex < flexPoints.Length)
			{
				flexPoints[flexIndex] = new PdfPoint();
				flexPoints[flexIndex].X = 0;
				flexPoints[flexIndex].Y = y;
			}
			else
			{
				path.CleanDrive(0, y);
			}

			stack.Clear();
		}


		/// <summary>
		/// dx, dy
		/// </summary>
		private void RLineTo(StoreScope stack, GraphicPath path)
		{
			var dy = stack.Pop();
			var dx = stack.Pop();

			path.ConnectProcess(dx, dy);

			stack.Clear();
		}

		/// <summary>
		/// dx
		/// </summary>
		private void HLineTo(StoreScope stack, GraphicPath path)
		{
			double dx = stack.Pop();

			path.ConnectProcess(dx, 0);

			stack.Clear();
		}


		/// <summary>
		/// dy
		/// </summary>
		private void VLineTo(StoreScope stack, GraphicPath path)
		{
			// Unlike the other line operators, this one does not clear the stack afterwards.
			var dy = stack.Pop();

			path.ConnectProcess(0, dy);
		}


		/// <summary>
		/// dx1, dy1, dx2, dy2, dx3, dy3
		/// </summary>
		private void RRCurveTo(StoreScope stack, GraphicPath path)
		{
			var dy3 = stack.Pop();
			var dx3 = stack.Pop();
			var dy2 = stack.Pop();
			var dx2 = stack.Pop();
			var dy1 = stack.Pop();
			var dx1 = stack.Pop();

			path.ShowAddin(dx1, dy1, dx2, dy2, dx3, dy3);

			stack.Clear();
		}


		/// <summary>
		/// {dxa dya dxb dyb dxc dyc}+ dxd dyd
		/// </summary>
		private void RCurveLine(StoreScope stack, GraphicPath path)
		{
			double dxa, dya, dxb, dyb, dxc, dyc;

			// Curves are read from the bottom of the stack while at least eight values remain, so
			// the last two values always form the closing line.
			while (stack.Count >= 8)
			{
				dxa = stack.PopBottom();
				dya = stack.PopBottom();
				dxb = stack.PopBottom();
				dyb = stack.PopBottom();
				dxc = stack.PopBottom();
				dyc = stack.PopBottom();

				path.ShowAddin(dxa, dya, dxb, dyb, dxc, dyc);
			}

			dxa = stack.PopBottom();
			dya = stack.PopBottom();

			path.ConnectProcess(dxa, dya);

			stack.Clear();
		}


		/// <summary>
		/// {dxa dya}+ dxb dyb dxc dyc dxd dyd
		/// </summary>
		private void RLineCurve(StoreScope stack, GraphicPath path)
		{
			double dxa, dyb, dxc, dyd, dxe, dye;

			// Lines are consumed while eight or more values remain, so the last six always form
			// the closing curve.
			while (stack.Count >= 8)
			{
				dxa = stack.PopBottom();
				dyb = stack.PopBottom();

				path.ConnectProcess(dxa, dyb);
			}

			dxa = stack.PopBottom();
			dyb = stack.PopBottom();
			dxc = stack.PopBottom();
			dyd = stack.PopBottom();
			dxe = stack.PopBottom();
			dye = stack.PopBottom();

			path.ShowAddin(dxa, dyb, dxc, dyd, dxe, dye);

			stack.Clear();
		}


		/// <summary>
		/// dx1? {dya dxb dyb dyc}+
		/// </summary>
		private void VVCurveTo(StoreScope stack, GraphicPath path)
		{
			double dxa = 0;

			// An odd count means a leading extra operand, which applies only to the first curve
			// and is reset to zero after it.
			if (stack.Count % 2 == 1)
			{
				dxa = stack.PopBottom();
			}

			double dya, dxb, dyb, dyc;

			while (stack.Count >= 4)
			{
				dya = stack.PopBottom();
				dxb = stack.PopBottom();
				dyb = stack.PopBottom();
				dyc = stack.PopBottom();

				path.ShowAddin(dxa, dya, dxb, dyb, 0, dyc);

				dxa = 0;
			}

			stack.Clear();
		}


		/// <summary>
		/// dy1? {dxa dxb dyb dxc}+
		/// </summary>
		private void HHCurveTo(StoreScope stack, GraphicPath path)
		{
			double dya = 0;

			if (stack.Count % 2 == 1)
			{
				dya = stack.PopBottom();
			}

			double dxa, dyb, dxb, dxc;

			while (stack.Count >= 4)
			{
				dxa = stack.PopBottom();
				dyb = stack.PopBottom();
				dxb = stack.PopBottom();
				dxc = stack.PopBottom();

				path.ShowAddin(dxa, dya, dyb, dxb, dxc, 0);

				dya = 0;
			}

			stack.Clear();
		}


		/// <summary>
		/// dy1 dx2 dy2 dx3
		/// </summary>
		private void VHCurveTo(StoreScope stack, GraphicPath path)
		{
			var dx3 = stack.Pop();
			var dy2 = stack.Pop();
			var dx2 = stack.Pop();
			var dy1 = stack.Pop();

			path.ShowAddin(0, dy1, dx2, dy2, dx3, 0);

			stack.Clear();
		}


		/// <summary>
		/// dx1 dx2 dy2 dy3
		/// </summary>
		private void HVCurveTo(StoreScope stack, GraphicPath path)
		{
			var dy3 = stack.Pop();
			var dy2 = stack.Pop();
			var dx2 = stack.Pop();
			var dx1 = stack.Pop();

			path.ShowAddin(dx1, 0, dx2, dy2, 0, dy3);

			stack.Clear();
		}


		/// <summary>
		/// dxa dya dxb dyb dxc dyc dxd dyd dxe dye dxf dyf
		/// </summary>
		private void Flex(StoreScope stack, GraphicPath path)
		{
			double dxa, dya, dxb, dyb, dxc, dyc, dxd, dyd, dxe, dye, dxf, dyf;

			dxa = stack.PopBottom();
			dya = stack.PopBottom();

			dxb = stack.PopBottom();
			dyb = stack.PopBottom();

			dxc = stack.PopBottom();
			dyc = stack.PopBottom();

			dxd = stack.PopBottom();
			dyd = stack.PopBottom();

			dxe = stack.PopBottom();
			dye = stack.PopBottom();

			dxf = stack.PopBottom();
			dyf = stack.PopBottom();

			path.ShowAddin(dxa, dya, dxb, dyb, dxc, dyc);
			path.ShowAddin(dxd, dyd, dxe, dye, dxf, dyf);
			stack.Clear();
		}


		/// <summary>
		/// dx1 dx2 dy2 dx3 dx4 dx5 dx6
		/// </summary>
		private void HFlex(StoreScope stack, GraphicPath path)
		{
			double dx1, dx2, dy2, dx3, dx4, dx5, dx6;

			dx1 = stack.PopBottom();
			dx2 = stack.PopBottom();
			dy2 = stack.PopBottom();
			dx3 = stack.PopBottom();
			dx4 = stack.PopBottom();
			dx5 = stack.PopBottom();
			dx6 = stack.PopBottom();

			path.ShowAddin(dx1, 0, dx2, dy2, dx3, 0);
			path.ShowAddin(dx4, 0, dx5, 0, dx6, 0);

			stack.Clear();
		}


		/// <summary>
		/// dx1 dy1 dx2 dy2 dx3 dy3 dx4 dy4 dx5 dy5 d6
		/// </summary>
		private void Flex1(StoreScope stack, GraphicPath path)
		{
			double dx1, dx2, dx3, dx4, dx5;
			double dy1, dy2, dy3, dy4, dy5;

			dx1 = stack.PopBottom();
			dy1 = stack.PopBottom();

			dx2 = stack.PopBottom();
			dy2 = stack.PopBottom();

			dx3 = stack.PopBottom();
			dy3 = stack.PopBottom();

			dx4 = stack.PopBottom();
			dy4 = stack.PopBottom();

			dx5 = stack.PopBottom();
			dy5 = stack.PopBottom();

			// The sum of the five deltas decides the axis for the last point: d6 goes along
			// whichever axis moved further, and the other coordinate stays zero.
			double f2dx = dx1 + dx2 + dx3 + dx4 + dx5;
			double f2dy = dy1 + dy2 + dy3 + dy4 + dy5;

			double d6 = stack.PopBottom();

			double xnumber = 0, ynumber = 0;


			if (Math.Abs(f2dx) > Math.Abs(f2dy))
			{
				xnumber = d6;
			}
			else
			{
				ynumber = d6;
			}

			path.ShowAddin(dx1, dy1, dx2, dy2, dx3, dy3);
			path.ShowAddin(dx4, dy4, dx5, dy5, xnumber, ynumber);
			stack.Clear();
		}


		/// <summary>
		/// dx1 dy1 dx2 dy2 dx3 dx4 dx5 dy5 dx6
		/// </summary>
		private void HFlex1(StoreScope stack, GraphicPath path)
		{
			double dx1, dx2, dx3, dx4, dx5, dx6;
			double dy1, dy2, dy5;

			dx1 = stack.PopBottom();
			dy1 = stack.PopBottom();

			dx2 = stack.PopBottom();
			dy2 = stack.PopBottom();

			dx3 = stack.PopBottom();

			dx4 = stack.PopBottom();

			dx5 = stack.PopBottom();
			dy5 = stack.PopBottom();

			dx6 = stack.PopBottom();

			path.ShowAddin(dx1, dy1, dx2, dy2, dx3, 0);
			path.ShowAddin(dx4, 0, dx5, dy5, dx6, 0);
			stack.Clear();
		}


		/// <summary>
		/// finish/close path
		/// </summary>
		private void ClosePath(StoreScope stack, GraphicPath path)
		{
			path.NavigateWindow();
		}

		/// <summary>
		/// end of character
		/// </summary>
		private void EndChar(StoreScope stack, GraphicPath path)
		{
			path.NavigateWindow();
		}


		/// <summary>
		/// asb adx ady bchar achar seac: draws the base character and the accent moved by adx, ady
		/// </summary>
		private void Seac(StoreScope stack, StoreScope results, GraphicPath path, Dictionary<int, int> subrCalls)
		{
			this.seacDepth++;

			// The count is raised before this check and lowered only after a full run, so
			// returning here leaves it raised. At eight levels, further nested accents are
			// skipped.
			if (this.seacDepth >= 8)
				return;

			byte[] accentData, baseData;
			double accentX, accentY;
			ReadAccentArguments(stack, out accentData, out baseData, out accentX, out accentY);

			if (accentData != null && baseData != null)
			{
				// The base character is drawn first. SortAspect then applies the adx, ady offset
				// before the accent is drawn, so the accent lands at the shifted position.
				RunCharString(baseData, 0, stack, results, path, subrCalls);
				path.SortAspect(accentX, accentY);

				RunCharString(accentData, 0, stack, results, path, subrCalls);
			}

			this.seacDepth--;
		}


		/// <summary>
		/// reads the accent offset and the charstrings of the base and accent characters.
		/// </summary>
		private void ReadAccentArguments(StoreScope stack, out byte[] accentData, out byte[] baseData, out double accentX, out double accentY)
		{
			int accentChar = 0;
			int baseChar = 0;

			accentX = accentY = 0;
			accentData = baseData = null;

			// Fewer than four operands leaves both charstrings null, and nothing is drawn. Extra
			// bottom values are dropped, leaving exactly four.
			if (stack.Count >= 4)
			{
				while (stack.Count >= 5)
				{
					stack.PopBottom();
				}

				accentX = stack.PopBottom();
				accentY = stack.PopBottom();
				baseChar = (int)stack.PopBottom();
				accentChar = (int)stack.PopBottom();
				baseData = font.GetCharString(baseChar);
				accentData = font.GetCharString(accentChar);
			}
		}


		/// <summary>
		/// return from a subroutine.
		/// </summary>
		private void Return()
		{
		}


		/// <summary>
		/// subr# callsubr: runs the subroutine unless it is already being run
		/// </summary>
		private void CallSubr(int depth, StoreScope stack, StoreScope results, GraphicPath path, Dictionary<int, int> subrCalls)
		{
			int subrNumber = (int)stack.Pop();

			// A subroutine that is already running is skipped. This stops direct or mutual
			// recursion that would otherwise overflow the call stack.
			if (subrCalls.ContainsKey(subrNumber))
				return;

			subrCalls[subrNumber] = subrNumber;

			byte[] subrData = font.GetSubr(subrNumber);

			if (subrData != null)
			{
				RunCharString(subrData, depth, stack, results, path, subrCalls);
			}

			// The entry is removed after the run, so the same subroutine can be called again later
			// in sequence.
			subrCalls.Remove(subrNumber);
		}


		/// <summary>
		/// arg1 ... argn n othersubr# callothersubr: handles the flex and hint replacement subroutines.
		/// </summary>
		private void CallOtherSubr(StoreScope stack, StoreScope results, GraphicPath path)
		{
			var cmd = (int)stack.Pop();
			var count = stack.Pop();

			switch (cmd)
			{
				case 0:
					var y = (int)stack.Pop();
					var x = (int)stack.Pop();
					var flexHeight = stack.Pop();

					// The two flex curves are drawn only when exactly seven points were collected.
					// The first two points are summed to form the first control point.
					if (flexIndex == 7)
					{
						double dxa1 = flexPoints[0].X;
						double dya1 = flexPoints[0].Y;

						double dxb = dxa1 + flexPoints[1].X;
						double dyb = dya1 + flexPoints[1].Y;

						double dxc = flexPoints[2].X;
						double dyc = flexPoints[2].Y;

						double dxd = flexPoints[3].X;
						double dyd = flexPoints[3].Y;

						path.ShowAddin(dxb, dyb, dxc, dyc, dxd, dyd);

						double dxe = flexPoints[4].X;
						double dye = flexPoints[4].Y;

						double dxf = flexPoints[5].X;
						double dyf = flexPoints[5].Y;

						double dxg = flexPoints[6].X;
						double dyg = flexPoints[6].Y;

						path.ShowAddin(dxe, dye, dxf, dyf, dxg, dyg);
					}

					// Flex state is cleared whether or not the curves were drawn, and the end
					// point is placed on the results for the following pop operations.
					flexActive = false;
					flexIndex = 0;

					// y is pushed first and then x, so the pops that follow take x first.
					results.Push(y);

					results.Push(x);
					break;

				case 1:
					flexActive = true;
					flexIndex = 0;
					break;

				case 2:
					flexIndex++;
					break;

				case 3:
					// Pushes the value 3 onto the results, so a later pop yields 3 and subroutine
					// 3 is selected for the hint replacement.
					results.Push(3);
					break;
			}
		}


		/// <summary>
		/// moves the top item of the other subroutine results onto the stack
		/// </summary>
		private void Pop(StoreScope stack, StoreScope results)
		{
			if (results.Count > 0)
			{
				double x = results.Pop();

				stack.Push(x);
			}
			else
			{
				// An empty results stack yields 0 instead of failing, which keeps operand counts
				// balanced.
				stack.Push(0);
			}
		}



		/// <summary>
		/// replaces the top items on stack with a&amp;&amp;b ? 1 : 0
		/// </summary>
		private void And(StoreScope stack)
		{
			double b = stack.Pop();
			double a = stack.Pop();

			if (a != 0.0 && b != 0.0)
			{
				stack.Push(1);

				return;
			}
			else
			{
				stack.Push(0);
			}
		}


		/// <summary>
		/// replaces the top items on stack with a||b
		/// </summary>
		private void Or(StoreScope stack)
		{
			double a = stack.Pop();
			double b = stack.Pop();

			if (b != 0.0 || a != 0.0)
			{
				stack.Push(1);
			}
			else
			{
				stack.Push(0);
			}
		}


		/// <summary>
		/// replaces the top item on stack with !a
		/// </summary>
		private void Not(StoreScope stack)
		{
			double a = stack.Pop();

			if (a != 0)
			{
				stack.Push(0);
			}
			else
			{
				stack.Push(1);
			}
		}

		/// <summary>
		/// replaces the top items on stack with a==b?1:0
		/// </summary>
		private void Eq(StoreScope stack)
		{
			double a = stack.Pop();
			double b = stack.Pop();

			if (b == a)
			{
				stack.Push(1);
			}
			else
			{
				stack.Push(0);
			}
		}


		/// <summary>
		/// s1 s2 v1 v2 ifelse → s1 if v1 &lt;= v2, otherwise s2
		/// </summary>
		private void IfElse(StoreScope stack)
		{
			double v2, v1, s2, s1;

			v2 = stack.Pop();
			v1 = stack.Pop();
			s2 = stack.Pop();
			s1 = stack.Pop();


			if (v1 <= v2)
			{
				stack.Push(s1);
			}
			else
			{
				stack.Push(s2);
			}
		}


		/// <summary>
		/// a i put → ; records a at transient array location i
		/// </summary>
		private void Put(StoreScope stack)
		{
			var i = (int)stack.Pop();
			var a = stack.Pop();

			// An index outside 0..63 is ignored, and the value is lost.
			if (i >= 0 && i < transientArray.Length)
			{
				transientArray[i] = a;
			}
		}


		/// <summary>
		/// i get → x ; pushes x obtained from transient array location i
		/// </summary>
		private void Get(StoreScope stack)
		{
			var i = (int)stack.Pop();

			// An index outside the array pushes nothing, which leaves the stack one value shorter.
			if (i >= 0 && i < transientArray.Length)
			{
				stack.Push(transientArray[i]);
			}
		}



		/// <summary>
		/// num abs → absolute value
		/// </summary>
		private void Abs(StoreScope stack)
		{
			double num = stack.Pop();

			stack.Push(Math.Abs(num));
		}


		/// <summary>
		/// num1 num2 add → sum
		/// </summary>
		private void Add(StoreScope stack)
		{
			double dx1 = stack.Pop();
			double dx2 = stack.Pop();

			stack.Push(dx2 + dx1);
		}


		/// <summary>
		/// num1 num2 sub → num1 - num2
		/// </summary>
		private void Sub(StoreScope stack)
		{
			double dxB = stack.Pop();
			double dxA = stack.Pop();

			stack.Push(dxA - dxB);
		}


		/// <summary>
		/// num1 num2 div → quotient
		/// </summary>
		private void Div(StoreScope stack)
		{
			double num1 = stack.Pop();
			double num2 = stack.Pop();

			// Division by zero pushes 0 instead of infinity. num1 is the divisor because it was
			// pushed last, so 10 2 div gives 5.
			if (num1 == 0)
			{
				stack.Push(0);
			}
			else
			{
				stack.Push(num2 / num1);
			}
		}


		/// <summary>
		/// num1 neg → negation of num1
		/// </summary>
		private void Neg(StoreScope stack)
		{
			double dxB = stack.Pop();

			stack.Push(-dxB);
		}


		/// <summary>
		///  → rand
		/// </summary>
		private void RandomNumber(StoreScope stack)
		{
			double random = (float)(new Random()).NextDouble();

			// A draw of exactly zero is replaced by 1, so the result always lies in (0, 1].
			if (random == 0)
			{
				random = 1;
			}

			stack.Push(random);
		}

		/// <summary>
		/// num1 num2 mul → product
		/// </summary>
		private void Mul(StoreScope stack)
		{
			double num2 = stack.Pop();
			double num1 = stack.Pop();

			stack.Push(num1 * num2);
		}


		/// <summary>
		/// num sqrt → root
		/// </summary>
		private void Sqrt(StoreScope stack)
		{
			double num = stack.Pop();
			// Negative inputs are clamped to zero, so the root is never NaN.
			if (num < 0)
			{
				num = 0;
			}

			stack.Push((float)Math.Sqrt(num));
		}


		/// <summary>
		/// any drop →
		/// </summary>
		private void Drop(StoreScope stack)
		{
			stack.Pop();
		}


		/// <summary>
		/// num1 num2 exch → num2 num1
		/// </summary>
		private void Exch(StoreScope stack)
		{
			double dxB = stack.Pop();
			double dxA = stack.Pop();


			stack.Push(dxB);
			stack.Push(dxA);
		}


		/// <summary>
		/// numX ... num1 num0 i index → numX ... num1 num0 numi
		/// </summary>
		private void Index(StoreScope stack)
		{
			int index = (int)stack.Pop();

			// An index that is negative or beyond the stack depth falls back to 0, which
			// duplicates the top value.
			if (index < 0 || index >= stack.Count)
			{
				index = 0;
			}

			// Position 0 is the top of the stack; with three values and index 1, element 1 from
			// the bottom is copied.
			stack.Push(stack[(stack.Count - index) - 1]);
		}



		/// <summary>
		/// numN ... num0 N j roll → num(j−1)modN ... num0 numN…​num(j)modN
		/// </summary>
		private void Roll(StoreScope stack)
		{
			int shift = (int)stack.Pop();
			int count = (int)stack.Pop();

			// A count of zero or less leaves the stack unchanged.
			if (count > 0)
			{
				stack.Roll(count, shift);
			}
		}


		/// <summary>
		/// any dup → any any
		/// </summary>
		private void Dup(StoreScope stack)
		{
			stack.Push(stack.Peek());
		}


		/// <summary>
		/// Subroutine numbers currently being run, used to detect recursion within one glyph.
		/// </summary>
		private Dictionary<int, int> subrCalls;


		/// <summary>
		/// Nesting level of accent operators in the current glyph, capped at eight.
		/// </summary>
		private int seacDepth;


		private byte[] buffer;


		private BookmarkInfo font;


		/// <summary>
		/// Storage for the put and get operators. It is not cleared between glyphs, so values
		/// persist.
		/// </summary>
		private double[] transientArray;


		private bool flexActive;


		/// <summary>
		/// Move deltas collected between flex start and end; slot 0 is the reference point, and
		/// slots 1 to 6 are the curve points.
		/// </summary>
		private PdfPoint[] flexPoints;


		private int flexIndex;
	}
}
