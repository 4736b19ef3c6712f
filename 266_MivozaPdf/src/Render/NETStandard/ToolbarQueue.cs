/*
 * Turns a font's charstring byte programs into a GraphicPath for one character code. GetGlyph
 * fetches the bytes, resets the per-glyph state, runs InterpretCharString with an operand stack
 * and a separate othersubr result stack, and then scales the path by 1 / ReduceRegistry. The
 * interpreter decodes number bytes onto the stack and dispatches operator bytes to handlers. Each
 * handler pops its operands and feeds the path. Subroutine calls and seac recurse into the
 * interpreter. The instance fields carry the active-subroutine set, the accent nesting depth and
 * the flex points across those recursive calls.
 */
using System;
using System.Collections.Generic;

using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal class ToolbarQueue
	{
		/// <summary>
		/// Holds the subroutine indices on the current call chain. It is used as a set, with each
		/// value equal to its key.
		/// </summary>
		private Dictionary<int, int> subroutineCalls;
		/// <summary>
		/// Counts nested seac calls so that accent composition cannot recurse without bound.
		/// </summary>
		private int accentDepth;
		private byte[] workBuffer;
		private TemplateHelper font;
		/// <summary>
		/// Storage for put/get: 64 slots addressed by index, with out-of-range indices ignored.
		/// </summary>
		private double[] transientArray;
		/// <summary>
		/// While flexActive is true, moveto operators record a point at flexPointIndex instead of
		/// moving the path. Othersubr 1 turns flex on, othersubr 2 advances the index, and
		/// othersubr 0 draws the seven stored points.
		/// </summary>
		private bool flexActive;
		private PdfPoint[] flexPoints;
		private int flexPointIndex;

		internal ToolbarQueue(TemplateHelper font)
		{
			this.font = font;
			this.workBuffer = new byte[32];
			this.transientArray = new double[64];
			this.flexPoints = new PdfPoint[7];
			this.subroutineCalls = new Dictionary<int, int>();
		}

		internal GlyphDefinition GetGlyph(int charCode)
		{
			var glyphDefinition = new GlyphDefinition();

			// Only one-byte codes are handled, so codes of 256 or more get an empty definition.
			if (charCode >= 256)
			{
				return glyphDefinition;
			}

			var buffer = font.InsertStream(charCode);

			// If the font has no charstring for the code, the definition comes back with no path.
			if (buffer != null)
			{
				// These fields persist between glyphs, so they are reset before each
				// interpretation.
				this.subroutineCalls.Clear();
				this.accentDepth = 0;
				this.flexActive = false;
				this.flexPointIndex = 0;
				// Seeds the path with an item of command 1 whose two coordinates are both zero.
				GraphicPathItem graphicsPathItem = new GraphicPathItem();
				graphicsPathItem.ItemCommand = 1;
				graphicsPathItem.Points = new double[2];
				GraphicPath graphicPath = new GraphicPath(graphicsPathItem);
				MemoryFactory memoryFactory = new MemoryFactory();
				MemoryFactory memoryFactory2 = new MemoryFactory();
				InterpretCharString(buffer, 0, memoryFactory, memoryFactory2, graphicPath, this.subroutineCalls);
				// Scales charstring units down uniformly. For example, a ReduceRegistry of 1000
				// gives a factor of 0.001, so a coordinate of 500 becomes 0.5.
				PdfMatrix matrix1 = new PdfMatrix(1d / font.ReduceRegistry, 0d, 0d, 1d / font.ReduceRegistry, 0d, 0d);
				graphicPath.InsertDevice(matrix1);
				glyphDefinition.BuildDrive.Add(graphicPath);
			}

			return glyphDefinition;
		}

		private void InterpretCharString(byte[] charString, int depth, MemoryFactory stack, MemoryFactory otherSubrStack, GraphicPath path, Dictionary<int, int> activeSubroutines)
		{
			var contextLoop = true;
			int ch = 0;
			double number1 = 0.0;

			for (int i = 0; i < charString.Length; i++)
			{
				ch = charString[i];

				// Single-byte number: the value is byte minus 139. So 32 gives -107, 139 gives 0
				// and 246 gives 107.
				if (ch >= 32 && ch <= 246)
				{
					number1 = ch - 139;
					stack.Push(number1);
					continue;
				}
				else if (ch >= 247 && ch <= 250)
				{
					// Two-byte positive number: (b0-247)*256 + b1 + 108. For example, 247,0 gives
					// 108 and 250,255 gives 1131. A truncated pair clears the stack and ends this
					// string.
					if (i + 1 < charString.Length)
					{
						int nextByte = charString[i + 1];
						number1 = ((ch - 247) * 256) + nextByte + 108;
						stack.Push(number1);
						i++;
					}
					else
					{
						stack.Clear();
						break;
					}
					continue;
				}
				else if (ch >= 251 && ch <= 254)
				{
					if (i + 1 < charString.Length)
					{
						int nextByte = charString[i + 1];
						// Two-byte negative number, the mirror of the positive form: 251,0 gives
						// -108 and 254,255 gives -1131.
						number1 = -(((ch) - 251) * 256) - nextByte - 108;
						stack.Push(number1);
						i++;
					}
					else
					{
						stack.Clear();
						break;
					}
					continue;
				}

				switch (ch)
				{
					// These codes consume no operands and leave the stack as it is.
					case 2: //reserved.
						break;
					case 15: //reserved.
						break;
					case 16: //reserved.
						break;
					case 17: //reserved.
						break;
					case 19: //hintmask
						break;
					case 20: //cntrmask
						break;
					case 23: //reserved.
						break;
					case 24: //reserved.
						break;
					case 25: //reserved.
						break;
					case 26: //reserved.
						break;
					case 27: //reserved.
						break;
					case 29: //reserved.
						break;
					// Reads a 32-bit big-endian integer from the next four bytes. The top bit
					// lands in the sign, so 00 00 01 00 gives 256. When fewer than four bytes
					// remain, the stack is cleared and this break leaves only the switch, so
					// reading goes on at the next byte.
					case 255:
						if (i + 4 < charString.Length)
						{

							number1 = (charString[i + 1] << 24) + (charString[i + 2] << 16) + (charString[i + 3] << 8) + charString[i + 4];
						}
						else
						{
							stack.Clear();
							break;
						}

						stack.Push(number1);
						i = i + 4;
						continue;
					// Reads a 16-bit signed big-endian value through the short cast, so FF FE
					// gives -2. When fewer than two bytes remain, the stack is cleared and reading
					// goes on.
					case 28:
						if (i + 2 < charString.Length)
						{
							number1 = unchecked((short)((charString[i + 1] << 8) + charString[i + 2]));
							stack.Push(number1);
							i = i + 2;
						}
						else
						{
							stack.Clear();
						}
						continue;
					case 1: //hstem
						this.HorizontalStem(stack);
						break;
					case 3: //vstem
						this.VerticalStem(stack);
						break;
					case 4: //vmoveto    
						this.VerticalMoveTo(stack, path, ref contextLoop);
						break;
					case 5: //rlineto
						this.RelativeLineTo(stack, path);
						break;
					case 6: //hlineto
						this.HorizontalLineTo(stack, path);
						break;
					case 7: //vlineto
						this.VerticalLineTo(stack, path);
						break;
					case 8: //rrcurveto
						this.RelativeCurveTo(stack, path);
						break;
					case 9: //closepath
						this.ClosePath(stack, path);
						break;
					case 10: //callsubr
						// The depth value is passed through unchanged. Recursion is limited only
						// by the active-subroutine set.
						this.CallSubroutine(depth, stack, otherSubrStack, path, activeSubroutines);
						break;
					case 11: //return
						this.Return();
						break;
					case 12:
						// Escape operator: the second byte selects the operation, and unlisted
						// second bytes are consumed without effect. A trailing 12 with no second
						// byte clears the stack.
						if (i + 1 < charString.Length)
						{
							switch (charString[i + 1])
							{
								case 1: //vstem3                            
									this.VerticalStem3(stack);
									break;
								case 2: //hstem3                            
									this.HorizontalStem3(stack);
									break;
								case 6: //seac                            
									this.AccentedCharacter(stack, otherSubrStack, path, activeSubroutines);
									break;
								case 7: //sbw                            
									this.SideBearingWidth(stack, path);
									break;
								case 12: //div
									this.Divide(stack);
									break;
								case 16: //callothersubr
									this.CallOtherSubroutine(stack, otherSubrStack, path);
									break;
								case 17: //pop
									this.Pop(stack, otherSubrStack);
									break;
								case 33: //setcurrentpoint
									this.SetCurrentPoint(stack, path);
									break;
							}
							// Skips the second byte so that it is not read again as an operator.
							i++;
						}
						else
						{
							stack.Clear();
						}
						break;
					case 13: //hsbw
						this.HorizontalSideBearingWidth(stack, path);
						break;
					// Endchar does not leave the loop, so any bytes after it are still
					// interpreted.
					case 14: //endchar
						this.EndChar(stack, path);
						break;
					case 18: //hstemhm
						this.HorizontalStem(stack);
						break;
					case 21: //rmoveto
						this.RelativeMoveTo(stack, path, ref contextLoop);
						break;
					case 22: //hmoveto
						this.HorizontalMoveTo(stack, path, ref contextLoop);
						break;
					case 30: //vhcurveto
						this.VerticalHorizontalCurveTo(stack, path);
						break;
					case 31: //hvcurveto 
						this.HorizontalVerticalCurveTo(stack, path);
						break;
				}
			}

		}

		/// <summary>
		/// Stem hints do not change the geometry. The operands are popped, and the stack is then
		/// cleared.
		/// </summary>
		private void HorizontalStem(MemoryFactory stack)
		{
			stack.Pop();
			double number1 = stack.Pop();
			stack.Clear();
		}

		/// <summary>
		/// The three-stem variants likewise only drain and clear the stack.
		/// </summary>
		private void HorizontalStem3(MemoryFactory stack)
		{
			double number1 = stack.Pop();
			double number2 = stack.Pop();
			double number3 = stack.Pop();
			stack.Pop();
			double number5 = stack.Pop();
			double number6 = stack.Pop();
			stack.Clear();
		}

		private void VerticalStem(MemoryFactory stack)
		{
			stack.Pop();
			double number1 = stack.Pop();
			stack.Clear();
		}

		private void VerticalStem3(MemoryFactory stack)
		{
			double number1 = stack.Pop();
			double number2 = stack.Pop();
			double number3 = stack.Pop();
			stack.Pop();
			double number5 = stack.Pop();
			double number6 = stack.Pop();
			stack.Clear();
		}

		/// <summary>
		/// Mask length in bytes is ceil(hintCount / 8). For example, 9 hints give (8/8)+1 = 2
		/// bytes, 8 hints give 1 byte and 0 hints give 0 bytes. Any pending operands are first
		/// treated as stems.
		/// </summary>
		private int CountHintMaskBytes(MemoryFactory stack, ref int hintCount, ref bool hasWidth)
		{
			int subrCount = 0;

			if (stack.Count > 0)
			{
				VerticalStem(stack);
			}

			if (hintCount > 0)
			{
				subrCount = ((hintCount - 1) / 8) + 1;
			}

			stack.Clear();
			return subrCount;
		}

		private int CountCounterMaskBytes(MemoryFactory stack, ref int hintCount, ref bool hasWidth)
		{
			int gsubrCount = 0;

			if (stack.Count > 0)
			{
				VerticalStem(stack);
			}

			if (hintCount > 0)
			{
				gsubrCount = ((hintCount - 1) / 8 + 1);
			}

			stack.Clear();
			return gsubrCount;
		}

		/// <summary>
		/// Setcurrentpoint consumes its two operands and leaves the path unchanged.
		/// </summary>
		private void SetCurrentPoint(MemoryFactory stack, GraphicPath path)
		{
			stack.Pop();
			double number1 = stack.Pop();
			stack.Clear();
		}

		/// <summary>
		/// Operands are sbx then wx. The width wx on top is discarded, and sbx goes to QuoteOutline
		/// with y = 0. For example, the stack [50, 500] calls QuoteOutline(50, 0).
		/// </summary>
		private void HorizontalSideBearingWidth(MemoryFactory stack, GraphicPath path)
		{
			stack.Pop();
			double number1 = stack.Pop();
			path.QuoteOutline(number1, 0);
			stack.Clear();
		}

		/// <summary>
		/// Operands are sbx sby wx wy. The four pops take them from the top down, so QuoteOutline
		/// gets (sbx, sby), and both widths are dropped.
		/// </summary>
		private void SideBearingWidth(MemoryFactory stack, GraphicPath path)
		{
			double number1 = stack.Pop();
			double number2 = stack.Pop();
			double number3 = stack.Pop();
			double number4 = stack.Pop();
			path.QuoteOutline(number4, number3);
			stack.Clear();
		}

		/// <summary>
		/// Pops dy and then dx, and passes them in push order. For example, [10, 20] gives (10,
		/// 20). During flex the point is stored instead, unless the index is outside 0 to 6, in
		/// which case the move goes to the path.
		/// </summary>
		private void RelativeMoveTo(MemoryFactory stack, GraphicPath path, ref bool firstMove)
		{
			double number1 = stack.Pop();
			double number2 = stack.Pop();

			if (this.flexActive && this.flexPointIndex >= 0 && this.flexPointIndex < 7)
			{
				flexPoints[flexPointIndex] = new PdfPoint();
				flexPoints[flexPointIndex].X = number2;
				flexPoints[flexPointIndex].Y = number1;
			}
			else
			{
				path.AttachContext(number2, number1);
			}

			stack.Clear();
		}

		private void HorizontalMoveTo(MemoryFactory stack, GraphicPath path, ref bool firstMove)
		{
			double number1 = stack.Pop();

			if (this.flexActive && this.flexPointIndex >= 0 && this.flexPointIndex < 7)
			{
				flexPoints[flexPointIndex] = new PdfPoint();
				// The x value passes through float, so it keeps only single precision.
				flexPoints[flexPointIndex].X = (float)number1;
				flexPoints[flexPointIndex].Y = 0.0;
			}
			else
			{
				path.AttachContext(number1, 0);
			}

			stack.Clear();
		}

		private void VerticalMoveTo(MemoryFactory stack, GraphicPath path, ref bool firstMove)
		{
			double number1 = stack.Pop();

			if (this.flexActive && this.flexPointIndex >= 0 && this.flexPointIndex < 7)
			{
				flexPoints[flexPointIndex] = new PdfPoint();
				flexPoints[flexPointIndex].X = 0.0;
				flexPoints[flexPointIndex].Y = number1;
			}
			else
			{
				path.AttachContext(0, number1);
			}

			stack.Clear();
		}

		/// <summary>
		/// Operands [dx, dy] reach ChangeBookmark as (dx, dy).
		/// </summary>
		private void RelativeLineTo(MemoryFactory stack, GraphicPath path)
		{
			double number1 = stack.Pop();
			double number2 = stack.Pop();
			path.ChangeBookmark(number2, number1);
			stack.Clear();
		}

		private void HorizontalLineTo(MemoryFactory stack, GraphicPath path)
		{
			double number1 = stack.Pop();
			path.ChangeBookmark(number1, 0);
			stack.Clear();
		}

		private void VerticalLineTo(MemoryFactory stack, GraphicPath path)
		{
			double number1 = stack.Pop();
			path.ChangeBookmark(0, number1);
		}

		/// <summary>
		/// Six operands are popped in reverse and passed in push order. For example, [1,2,3,4,5,6]
		/// gives ConnectConfig(1,2,3,4,5,6).
		/// </summary>
		private void RelativeCurveTo(MemoryFactory stack, GraphicPath path)
		{
			double number1 = stack.Pop();
			double number2 = stack.Pop();
			double number3 = stack.Pop();
			double number4 = stack.Pop();
			double number5 = stack.Pop();
			double number6 = stack.Pop();
			path.ConnectConfig(number6, number5, number4, number3, number2, number1);
			stack.Clear();
		}

		/// <summary>
		/// Reads from the bottom and draws a curve from each six values while at least 8 remain,
		/// then a line from the next two. For example, 8 values give one curve and then one line.
		/// </summary>
		private void RelativeCurveLine(MemoryFactory stack, GraphicPath path)
		{
			double number1;
			double number2;

			while (stack.Count >= 8)
			{
				number1 = stack.PopBottom();
				number2 = stack.PopBottom();
				double number3 = stack.PopBottom();
				double number4 = stack.PopBottom();
				double number5 = stack.PopBottom();
				double number6 = stack.PopBottom();
				path.ConnectConfig(number1, number2, number3, number4, number5, number6);
			}

			number1 = stack.PopBottom();
			number2 = stack.PopBottom();
			path.ChangeBookmark(number1, number2);
			stack.Clear();
		}

		/// <summary>
		/// Reads from the bottom and draws a line from each pair while at least 8 remain, then a
		/// curve from the next six. For example, 10 values give two lines and then one curve.
		/// </summary>
		private void RelativeLineCurve(MemoryFactory stack, GraphicPath path)
		{
			double number1;
			double number2;
			double number3;
			double number4;
			double number5;
			double number6;

			while (stack.Count >= 8)
			{
				number1 = stack.PopBottom();
				number2 = stack.PopBottom();
				path.ChangeBookmark(number1, number2);
			}

			number1 = stack.PopBottom();
			number2 = stack.PopBottom();
			number3 = stack.PopBottom();
			number4 = stack.PopBottom();
			number5 = stack.PopBottom();
			number6 = stack.PopBottom();
			path.ConnectConfig(number1, number2, number3, number4, number5, number6);
			stack.Clear();
		}

		private void VerticalVerticalCurveTo(MemoryFactory stack, GraphicPath path)
		{
			// With an odd count, the first value is an extra dx used by the first curve only. For
			// example, [5,10,20,30,40] gives ConnectConfig(5,10,20,30,0,40).
			double odd = 0.0;
			if (stack.Count % 2 == 1)
			{
				odd = stack.PopBottom();
			}

			while (stack.Count >= 4)
			{
				double number2 = stack.PopBottom();
				double number3 = stack.PopBottom();
				double number4 = stack.PopBottom();
				double number5 = stack.PopBottom();
				path.ConnectConfig(odd, number2, number3, number4, 0, number5);
				odd = 0;
			}

			stack.Clear();
		}

		private void HorizontalHorizontalCurveTo(MemoryFactory stack, GraphicPath path)
		{
			// With an odd count, the first value is an extra dy used by the first curve only. For
			// example, [5,10,20,30,40] gives ConnectConfig(10,5,20,30,40,0).
			double odd = 0.0;
			if (stack.Count % 2 == 1)
			{
				odd = stack.PopBottom();
			}

			while (stack.Count >= 4)
			{
				double number2 = stack.PopBottom();
				double number3 = stack.PopBottom();
				double number4 = stack.PopBottom();
				double number5 = stack.PopBottom();
				path.ConnectConfig(number2, odd, number3, number4, number5, 0);
				odd = 0;
			}

			stack.Clear();
		}

		/// <summary>
		/// Uses only the top four operands [a,b,c,d], giving ConnectConfig(0,a,b,c,d,0). Anything
		/// below them is dropped by Clear.
		/// </summary>
		private void VerticalHorizontalCurveTo(MemoryFactory stack, GraphicPath path)
		{
			double number1 = stack.Pop();
			double number2 = stack.Pop();
			double number3 = stack.Pop();
			double number4 = stack.Pop();
			path.ConnectConfig(0, number4, number3, number2, number1, 0);
			stack.Clear();
		}

		/// <summary>
		/// Maps the top four operands [a,b,c,d] to ConnectConfig(a,0,b,c,0,d).
		/// </summary>
		private void HorizontalVerticalCurveTo(MemoryFactory stack, GraphicPath path)
		{
			double number1 = stack.Pop();
			double number2 = stack.Pop();
			double number3 = stack.Pop();
			double number4 = stack.Pop();
			path.ConnectConfig(number4, 0, number3, number2, 0, number1);
			stack.Clear();
		}

		/// <summary>
		/// Takes twelve values from the bottom as two curves. Clear discards whatever remains, such
		/// as a trailing depth value.
		/// </summary>
		private void Flex(MemoryFactory stack, GraphicPath path)
		{
			double number1 = stack.PopBottom();
			double number2 = stack.PopBottom();
			double number3 = stack.PopBottom();
			double number4 = stack.PopBottom();
			double number5 = stack.PopBottom();
			double number6 = stack.PopBottom();
			path.ConnectConfig(number1, number2, number3, number4, number5, number6);
			number1 = stack.PopBottom();
			number2 = stack.PopBottom();
			number3 = stack.PopBottom();
			number4 = stack.PopBottom();
			number5 = stack.PopBottom();
			number6 = stack.PopBottom();
			path.ConnectConfig(number1, number2, number3, number4, number5, number6);
			stack.Clear();
		}

		/// <summary>
		/// Seven values form two curves that share the fixed zero y offsets written below.
		/// </summary>
		private void HorizontalFlex(MemoryFactory stack, GraphicPath path)
		{
			double number1 = stack.PopBottom();
			double number2 = stack.PopBottom();
			double number3 = stack.PopBottom();
			double number4 = stack.PopBottom();
			double number5 = stack.PopBottom();
			double number6 = stack.PopBottom();
			double number7 = stack.PopBottom();
			path.ConnectConfig(number1, 0, number2, number3, number4, 0);
			path.ConnectConfig(number5, 0, number6, 0, number7, 0);
			stack.Clear();
		}

		private void Flex1(MemoryFactory stack, GraphicPath path)
		{
			double number1 = stack.PopBottom();
			double number2 = stack.PopBottom();
			double number3 = stack.PopBottom();
			double number4 = stack.PopBottom();
			double number5 = stack.PopBottom();
			double number6 = stack.PopBottom();
			double number7 = stack.PopBottom();
			double number8 = stack.PopBottom();
			double number9 = stack.PopBottom();
			double number10 = stack.PopBottom();
			// The final operand becomes dx6 when the horizontal span dominates, and dy6 otherwise.
			// For example, dx sums of 100 against dy sums of 10 make it dx6, with dy6 = 0.
			double length = number1 + number3 + number5 + number7 + number9;
			double height = number2 + number4 + number6 + number8 + number10;
			double flex = stack.PopBottom();
			double dx6 = 0;
			double dy6 = 0;

			if (Math.Abs(length) > Math.Abs(height))
			{
				dx6 = flex;
			}
			else
			{
				dy6 = flex;
			}

			path.ConnectConfig(number1, number2, number3, number4, number5, number6);
			path.ConnectConfig(number7, number8, number9, number10, dx6, dy6);
			stack.Clear();
		}

		private void HorizontalFlex1(MemoryFactory stack, GraphicPath path)
		{
			double number1 = stack.PopBottom();
			double number2 = stack.PopBottom();
			double number3 = stack.PopBottom();
			double number4 = stack.PopBottom();
			double number5 = stack.PopBottom();
			double number6 = stack.PopBottom();
			double number7 = stack.PopBottom();
			double number8 = stack.PopBottom();
			double number9 = stack.PopBottom();

			path.ConnectConfig(number1, number2, number3, number4, number5, 0);
			path.ConnectConfig(number6, 0, number7, number8, number9, 0);
			stack.Clear();
		}

		private void ClosePath(MemoryFactory stack, GraphicPath path)
		{
			path.IncreaseControl();
		}

		/// <summary>
		/// Closepath and endchar both finish with IncreaseControl.
		/// </summary>
		private void EndChar(MemoryFactory stack, GraphicPath path)
		{
			path.IncreaseControl();
		}

		private void AccentedCharacter(MemoryFactory stack, MemoryFactory otherSubrStack, GraphicPath path, Dictionary<int, int> activeSubroutines)
		{
			this.accentDepth++;

			// A call that finds the depth at 8 or more draws nothing.
			if (this.accentDepth >= 8)
			{
				return;
			}

			byte[] buffer1;
			byte[] buffer2;
			ReadAccentedCharacterArguments(stack, out buffer1, out buffer2, out double flex, out double value);

			if (buffer1 != null && buffer2 != null)
			{
				// The second-from-top code's string runs first, then DisableEmulator gets the two
				// offsets, and then the top code's string runs. All three share the same stacks
				// and active-subroutine set.
				InterpretCharString(buffer2, 0, stack, otherSubrStack, path, activeSubroutines);
				path.DisableEmulator(flex, value);
				InterpretCharString(buffer1, 0, stack, otherSubrStack, path, activeSubroutines);
			}

			this.accentDepth--;
		}

		private void ReadAccentedCharacterArguments(MemoryFactory stack, out byte[] charString1, out byte[] charString2, out double resultSecondFlex, out double resultFlex)
		{
			int index1 = 0;
			int index2 = 0;
			resultSecondFlex = resultFlex = 0;
			charString1 = charString2 = null;

			// With fewer than four operands, both strings stay null and nothing is drawn. Extra
			// bottom operands are dropped, so for seac's asb adx ady bchar achar only asb is
			// discarded.
			if (stack.Count >= 4)
			{
				while (stack.Count >= 5)
				{
					stack.PopBottom();
				}

				resultSecondFlex = stack.PopBottom();
				resultFlex = stack.PopBottom();
				index2 = (int)stack.PopBottom();
				index1 = (int)stack.PopBottom();
				charString2 = font.CleanBuilder(index2);
				charString1 = font.CleanBuilder(index1);
			}
		}

		/// <summary>
		/// No action is needed here, because a subroutine ends when InterpretCharString reaches the
		/// end of its byte array.
		/// </summary>
		private void Return()
		{
		}

		private void CallSubroutine(int depth, MemoryFactory stack, MemoryFactory otherSubrStack, GraphicPath path, Dictionary<int, int> activeSubroutines)
		{
			int index = (int)stack.Pop();

			// An index already on the current call chain is skipped, which stops cyclic subroutine
			// calls.
			if (activeSubroutines.ContainsKey(index))
			{
				// loop!!!!!
				return;
			}

			activeSubroutines[index] = index;

			var buffer = font.DisableAspect(index);

			if (buffer != null)
			{
				InterpretCharString(buffer, depth, stack, otherSubrStack, path, activeSubroutines);
			}

			// Removing the index after the call lets the same subroutine be called again in
			// sequence.
			bool f = activeSubroutines.Remove(index);
		}

		private void CallOtherSubroutine(MemoryFactory stack, MemoryFactory otherSubrStack, GraphicPath path)
		{
			// The othersubr number is on top, and the argument count sits below it. Only case 0
			// pops further arguments.
			int cmd = (int)stack.Pop();
			double odd = stack.Pop();

			switch (cmd)
			{
				case 0: //End of flex: draw the collected points as two curves.
					int index1 = (int)stack.Pop();
					int index2 = (int)stack.Pop();
					double value = stack.Pop();

					// Curves are drawn only after exactly seven flex points have been collected.
					// Point 0 is added to point 1's offset. For example, (10,0) and (5,2) give the
					// first delta (15,2).
					if (this.flexPointIndex == 7)
					{
						double residualDx1 = this.flexPoints[0].X;
						double residualDy1 = this.flexPoints[0].Y;

						double residualDx2 = residualDx1 + this.flexPoints[1].X;
						double residualDy2 = residualDy1 + this.flexPoints[1].Y;

						double residualDx3 = this.flexPoints[2].X;
						double residualDy3 = this.flexPoints[2].Y;

						double dx4 = this.flexPoints[3].X;
						double dy4 = flexPoints[3].Y;

						path.ConnectConfig(residualDx2, residualDy2, residualDx3, residualDy3, dx4, dy4);

						residualDx2 = this.flexPoints[4].X;
						residualDy2 = this.flexPoints[4].Y;

						residualDx3 = this.flexPoints[5].X;
						residualDy3 = this.flexPoints[5].Y;

						dx4 = this.flexPoints[6].X;
						dy4 = flexPoints[6].Y;

						path.ConnectConfig(residualDx2, residualDy2, residualDx3, residualDy3, dx4, dy4);
					}

					this.flexActive = false;
					this.flexPointIndex = 0;
					// Pushing in this order means that two following pop operators restore the two
					// values in their original stack order.
					otherSubrStack.Push(index1);
					otherSubrStack.Push(index2);
					break;
				case 1: //Start of flex.                                        
					this.flexActive = true;
					this.flexPointIndex = 0;
					break;
				case 2: //Next flex point.                                    
					this.flexPointIndex++;
					break;
				case 3: //Hint replacement.
					// The next pop operator will then push 3 onto the operand stack.
					otherSubrStack.Push(3);
					break;
			}
		}

		private void Pop(MemoryFactory stack, MemoryFactory otherSubrStack)
		{
			// When no othersubr results are left, pop pushes 0.
			if (otherSubrStack.Count > 0)
			{
				double epsilon = otherSubrStack.Pop();
				stack.Push(epsilon);
			}
			else
			{
				stack.Push(0);
			}
		}

		private void And(MemoryFactory stack)
		{
			double operand1 = stack.Pop();
			double operand2 = stack.Pop();

			// Any nonzero operand counts as true, and the result is 1 or 0.
			if (operand2 != 0 && operand1 != 0)
			{
				stack.Push(1);
			}
			else
			{
				stack.Push(0);
			}
		}

		private void Or(MemoryFactory stack)
		{
			double operand1 = stack.Pop();
			double operand2 = stack.Pop();

			if (operand2 != 0 || operand1 != 0)
			{
				stack.Push(1);
			}
			else
			{
				stack.Push(0);
			}
		}

		private void Not(MemoryFactory stack)
		{
			double operand = stack.Pop();

			if (operand != 0)
			{
				stack.Push(0);
			}
			else
			{
				stack.Push(1);
			}
		}

		private void Equal(MemoryFactory stack)
		{
			double operand = stack.Pop();
			double epsilon = stack.Pop();

			if (epsilon == operand)
			{
				stack.Push(1);
			}
			else
			{
				stack.Push(0);
			}
		}

		private void IfElse(MemoryFactory stack)
		{
			double v2 = stack.Pop();
			double operand = stack.Pop();
			double v1 = stack.Pop();
			double epsilon = stack.Pop();

			// For s1 s2 v1 v2, pushes s1 when v1 <= v2 and s2 otherwise. For example, [7, 9, 1, 2]
			// pushes 7.
			if (operand <= v2)
			{
				stack.Push(epsilon);
			}
			else
			{
				stack.Push(v1);
			}
		}

		private void Put(MemoryFactory stack)
		{
			int idx = (int)stack.Pop();
			double operand = stack.Pop();

			// Both operands are always consumed, even when the index is out of range.
			if (idx >= 0 && idx < this.transientArray.Length)
			{
				this.transientArray[idx] = operand;
			}
		}

		private void Get(MemoryFactory stack)
		{
			int index = (int)stack.Pop();

			// An out-of-range index pushes nothing, so the stack shrinks by one.
			if (index >= 0 && index < this.transientArray.Length)
			{
				stack.Push(this.transientArray[index]);
			}
		}

		private void Abs(MemoryFactory stack)
		{
			double operand = stack.Pop();
			stack.Push(Math.Abs(operand));
		}

		private void Add(MemoryFactory stack)
		{
			double operand1 = stack.Pop();
			double operand0 = stack.Pop();
			stack.Push(operand0 + operand1);
		}

		private void Subtract(MemoryFactory stack)
		{
			double operand1 = stack.Pop();
			double operand0 = stack.Pop();
			stack.Push(operand0 - operand1);
		}

		private void Divide(MemoryFactory stack)
		{
			double operand1 = stack.Pop();
			double operand0 = stack.Pop();

			// Division by zero yields 0 instead of infinity. For example, [10, 4] gives 2.5.
			if (operand1 == 0)
			{
				stack.Push(0);
			}
			else
			{
				stack.Push(operand0 / operand1);
			}
		}

		private void Negate(MemoryFactory stack)
		{
			double operand = stack.Pop();
			stack.Push(-operand);
		}

		private void PushRandom(MemoryFactory stack)
		{
			var random = new Random();
			var vip = (float)random.NextDouble();

			// The pushed value lies in (0, 1], because an exact 0 is replaced by 1.
			if (vip == 0)
			{
				vip = 1;
			}

			stack.Push(vip);
		}

		private void Multiply(MemoryFactory stack)
		{
			double operand1 = stack.Pop();
			double v0 = stack.Pop();
			stack.Push(v0 * operand1);
		}

		private void Sqrt(MemoryFactory stack)
		{
			double operand = stack.Pop();

			// Negative inputs are clamped to 0 before the square root, and the result is narrowed
			// to float.
			if (operand < 0)
			{
				operand = 0;
			}

			stack.Push((float)Math.Sqrt(operand));
		}

		private void Drop(MemoryFactory stack)
		{
			stack.Pop();
		}

		private void Exchange(MemoryFactory stack)
		{
			double operand = stack.Pop();
			double v0 = stack.Pop();
			stack.Push(operand);
			stack.Push(v0);
		}

		private void Index(MemoryFactory stack)
		{
			int index = (int)stack.Pop();

			// An index that is negative or not below Count falls back to 0.
			if (index < 0 || index >= stack.Count)
			{
				index = 0;
			}

			stack.Push(stack[stack.Count - index - 1]);
		}

		private void Roll(MemoryFactory stack)
		{
			int v1 = (int)stack.Pop();
			int v0 = (int)stack.Pop();

			// A count of zero or less consumes both operands without rolling.
			if (v0 > 0)
			{
				stack.Roll(v0, v1);
			}
		}

		private void Duplicate(MemoryFactory stack)
		{
			stack.Push(stack.Peek());
		}
	}
}
