/*
 * Splits a PdfStream into tokens one at a time. NextToken reads a byte, skips whitespace and %
 * comments, and then, by that first byte, hands off to ReadName, ReadLiteralString, ReadHexString
 * or ReadNumber, or returns a delimiter kind at once. Bare words go through ReadName and then
 * MatchKeyword. Each reader fills the caller's buffer and returns the count of bytes written.
 * Where a reader stops on a byte that belongs to the next token, it seeks back one byte so the
 * next call reads that byte again. The stream's position is the only state kept between calls, and
 * the stream must support seeking backwards.
 */
using System.IO;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NETStandard
{
	internal class DomainLoader
	{
		/// <summary>
		/// Read cursor shared by every method: after each call it sits just past the token read, or
		/// on the delimiter that ended it.
		/// </summary>
		private PdfStream stream;

		internal DomainLoader(PdfStream stream)
		{
			this.stream = stream;
		}

		/// <summary>
		/// Accepts ASCII '0'-'9' (48-57), 'A'-'F' (65-70) and 'a'-'f' (97-102). ReadName checks
		/// this before HexValue, so a '#' escape is only decoded from real hex digits.
		/// </summary>
		internal static bool IsHexDigit(int c)
		{
			if (c >= 48 && c <= 57)
			{
				return true;
			}
			if (c >= 65 && c <= 70)
			{
				return true;
			}
			return c >= 97 && c <= 102;
		}

		/// <summary>
		/// Returns the value of a hex digit, for example 'c' (99) gives 99 - 97 + 10 = 12. Any
		/// non-hex input gives 0, so callers check with IsHexDigit first.
		/// </summary>
		internal static int HexValue(int c)
		{
			if (c >= 48)
			{
				if (c <= 57)
				{
					return c - 48;
				}
			}
			if (c >= 65 && c <= 70)
			{
				return c - 65 + 10;
			}
			if (c >= 97 && c <= 102)
			{
				return c - 97 + 10;
			}
			return 0;
		}

		/// <summary>
		/// Maps a bare word to its keyword kind by exact length and byte match, switching on the
		/// first byte to narrow the candidates. For example, the three bytes "obj" give
		/// ContextHelper.nextColor, while "objx" or an empty buffer falls through to
		/// ContextHelper.keywordsMap. Only the first length bytes are compared, so stale bytes past
		/// length are ignored.
		/// </summary>
		internal static ContextHelper MatchKeyword(byte[] buffer, int length)
		{
			if (length > 0)
			{
				int first = buffer[0];
				switch (first)
				{
				case 'R':
					if (length == 1 && buffer[0] == 'R')
					{
						return ContextHelper.activeSyncObject;
					}
					break;
				case 't':
					if (length == 4 && buffer[0] == 't' && buffer[1] == 'r' && buffer[2] == 'u' && buffer[3] == 'e')
					{
						return ContextHelper.previousValues;
					}
					if (length == 7 && buffer[0] == 't' && buffer[1] == 'r' && buffer[2] == 'a' && buffer[3] == 'i' && buffer[4] == 'l' && buffer[5] == 'e' && buffer[6] == 'r')
					{
						return ContextHelper.outputCache;
					}
					break;
				case 'f':
					if (length == 5 && buffer[0] == 'f' && buffer[1] == 'a' && buffer[2] == 'l' && buffer[3] == 's' && buffer[4] == 'e')
					{
						return ContextHelper.handlerLength;
					}
					break;
				case 'n':
					if (length == 4 && buffer[0] == 'n' && buffer[1] == 'u' && buffer[2] == 'l' && buffer[3] == 'l')
					{
						return ContextHelper.windowCache;
					}
					break;
				case 'o':
					if (length == 3 && buffer[0] == 'o' && buffer[1] == 'b' && buffer[2] == 'j')
					{
						return ContextHelper.nextColor;
					}
					break;
				case 'e':
					if (length == 6 && buffer[0] == 'e' && buffer[1] == 'n' && buffer[2] == 'd' && buffer[3] == 'o' && buffer[4] == 'b' && buffer[5] == 'j')
					{
						return ContextHelper.optionsList;
					}
					if (length == 9 && buffer[0] == 'e' && buffer[1] == 'n' && buffer[2] == 'd' && buffer[3] == 's' && buffer[4] == 't' && buffer[5] == 'r' && buffer[6] == 'e' && buffer[7] == 'a' && buffer[8] == 'm')
					{
						return ContextHelper.previousLog;
					}
					break;
				case 's':
					if (length == 6 && buffer[0] == 's' && buffer[1] == 't' && buffer[2] == 'r' && buffer[3] == 'e' && buffer[4] == 'a' && buffer[5] == 'm')
					{
						return ContextHelper.queryCollection;
					}
					if (length == 9 && buffer[0] == 's' && buffer[1] == 't' && buffer[2] == 'a' && buffer[3] == 'r' && buffer[4] == 't' && buffer[5] == 'x' && buffer[6] == 'r' && buffer[7] == 'e' && buffer[8] == 'f')
					{
						return ContextHelper.parentUri;
					}
					break;
				case 'x':
					if (length == 4 && buffer[0] == 'x' && buffer[1] == 'r' && buffer[2] == 'e' && buffer[3] == 'f')
					{
						return ContextHelper.sessionLength;
					}
					break;
				}
			}
			return ContextHelper.keywordsMap;
		}

		/// <summary>
		/// Reads until the first byte EditorInfo.IsWhiteSpace rejects and pushes that byte back. At
		/// end of stream (-1) nothing was consumed, so the seek is skipped.
		/// </summary>
		internal void SkipWhitespace()
		{
			int current;
			bool isWhitespace;
			do
			{
				current = stream.ReadByte();
				isWhitespace = EditorInfo.IsWhiteSpace(current);
			}
			while (isWhitespace);
			if (current != -1)
			{
				stream.Seek(-1L, SeekOrigin.Current);
			}
		}

		/// <summary>
		/// Consumes a comment through its first line-end byte (10 or 13) or to end of stream. For a
		/// CR LF ending only the CR is consumed, and the LF is left for NextToken's whitespace
		/// case.
		/// </summary>
		internal void SkipComment()
		{
			int current;
			do
			{
				current = stream.ReadByte();
			}
			while (current != 10 && current != 13 && current != -1);
		}

		/// <summary>
		/// Copies a numeric token into buffer and sets tokenType to ContextHelper.addressPosition,
		/// or to ContextHelper.activeWrapper once a '.' is seen. A leading sign or digit runs the
		/// integer loop, which hands over to the fraction loop at '.', while a leading '.' goes
		/// straight to the fraction loop. Trace for "-12.5 ": '-', '1' and '2' are copied, '.'
		/// switches loops, '5' is copied and the space is pushed back, returning 5. The buffer must
		/// hold at least one byte, since the first byte is stored without a length check.
		/// </summary>
		internal int ReadNumber(byte[] buffer, out ContextHelper tokenType)
		{
			int length = 0;
			tokenType = ContextHelper.addressPosition;
			bool hasFraction = false;
			bool hasInteger = false;
			int current = stream.ReadByte();
			if (current != -1)
			{
				switch (current)
				{
				case '.':
					buffer[length++] = (byte)current;
					tokenType = ContextHelper.activeWrapper;
					hasFraction = true;
					break;
				case '+':
				case '-':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					buffer[length++] = (byte)current;
					hasInteger = true;
					break;
				default:
					// Not the start of a number, so the byte is pushed back and 0 is returned with
					// the integer kind.
					stream.Seek(-1L, SeekOrigin.Current);
					break;
				}
			}
			if (hasInteger)
			{
				bool done = false;
				// Stops when the buffer is full, and any remaining digits stay in the stream for
				// the next call.
				while (length < buffer.Length)
				{
					current = stream.ReadByte();
					if (current != -1)
					{
						switch (current)
						{
						case '.':
							buffer[length++] = (byte)current;
							tokenType = ContextHelper.activeWrapper;
							hasFraction = true;
							done = true;
							break;
						case '0':
						case '1':
						case '2':
						case '3':
						case '4':
						case '5':
						case '6':
						case '7':
						case '8':
						case '9':
						case '+':
						case '-':
							buffer[length++] = (byte)current;
							break;
						default:
							stream.Seek(-1L, SeekOrigin.Current);
							done = true;
							break;
						}
					}
					else
					{
						done = true;
					}
					if (done)
					{
						break;
					}
				}
			}
			if (hasFraction)
			{
				bool done = false;
				while (length < buffer.Length)
				{
					current = stream.ReadByte();
					if (current != -1)
					{
						if (current >= '0' && current <= '9')
						{
							buffer[length++] = (byte)current;
						}
						else
						{
							stream.Seek(-1L, SeekOrigin.Current);
							done = true;
						}
					}
					else
					{
						done = true;
					}
					if (done)
					{
						break;
					}
				}
			}
			return length;
		}

		/// <summary>
		/// Copies bytes up to the first delimiter, whitespace byte or end of stream, and pushes the
		/// delimiter back so NextToken sees it next. A '#' followed by two hex digits becomes one
		/// byte: "#20" gives (2 &lt;&lt; 4) + 0 = 32, so "A#20B" yields A, space, B. If a byte
		/// after '#' is not a hex digit, the '#' and the bytes read are copied as they are.
		/// </summary>
		internal int ReadName(byte[] buffer)
		{
			int length = 0;
			bool done = false;
			while (length < buffer.Length)
			{
				int current = stream.ReadByte();
				switch (current)
				{
				case -1:
					done = true;
					break;
				case 0:
				case '\t':
				case '\n':
				case '\f':
				case '\r':
				case ' ':
				case '%':
				case '(':
				case ')':
				case '/':
				case '<':
				case '>':
				case '[':
				case ']':
				case '{':
				case '}':
					stream.Seek(-1L, SeekOrigin.Current);
					done = true;
					break;
				case '#':
				{
					bool valid = true;
					int high = -1;
					int low = -1;
					int first = stream.ReadByte();
					if (first == -1)
					{
						length = AppendByte(buffer, length, '#');
						length = AppendByte(buffer, length, first);
						done = true;
					}
					else if (IsHexDigit(first))
					{
						high = HexValue(first) << 4;
					}
					else
					{
						length = AppendByte(buffer, length, '#');
						length = AppendByte(buffer, length, first);
						valid = false;
					}
					if (!done && valid)
					{
						int second = stream.ReadByte();
						if (second == -1)
						{
							length = AppendByte(buffer, length, '#');
							length = AppendByte(buffer, length, first);
							done = true;
						}
						else if (IsHexDigit(second))
						{
							low = HexValue(second);
						}
						else
						{
							length = AppendByte(buffer, length, '#');
							length = AppendByte(buffer, length, first);
							length = AppendByte(buffer, length, second);
						}
					}
					if (!done && high != -1 && low != -1)
					{
						// Needs no bounds check: no AppendByte ran in this pass, and the loop only
						// runs while length is below the buffer's size.
						buffer[length++] = (byte)(high + low);
					}
					break;
				}
				default:
					buffer[length++] = (byte)current;
					break;
				}
				if (done)
				{
					break;
				}
			}
			return length;
		}

		/// <summary>
		/// Bounds-checked write for the '#' fallback, which can add up to three bytes in one loop
		/// pass. A byte that does not fit is dropped, and length comes back unchanged.
		/// </summary>
		private static int AppendByte(byte[] buffer, int length, int value)
		{
			if (length < buffer.Length)
			{
				buffer[length++] = (byte)value;
			}
			return length;
		}

		/// <summary>
		/// Reads a literal string after the opening '(' up to the matching ')'. Nested parentheses
		/// are counted and kept. If the buffer fills first, the string is cut at the buffer's
		/// length and the rest of it is skipped.
		/// </summary>
		internal int ReadLiteralString(byte[] buffer)
		{
			int length = 0;
			int result = -1;
			// depth starts at 1 for the '(' that NextToken already consumed.
			int depth = 1;
			int octal = 0;
			int current = 0;
			while (length < buffer.Length)
			{
				current = stream.ReadByte();
				switch (current)
				{
				// Setting length to buffer.Length ends the loop. result already holds the real
				// count and is not negative, so the skip step after the loop is bypassed.
				case -1:
					result = length;
					length = buffer.Length;
					continue;
				case '(':
					depth++;
					buffer[length++] = (byte)current;
					continue;
				case ')':
					depth--;
					if (depth == 0)
					{
						result = length;
						length = buffer.Length;
						continue;
					}
					buffer[length++] = (byte)current;
					continue;
				case '\\':
					current = stream.ReadByte();
					switch (current)
					{
					case -1:
						result = length;
						length = buffer.Length;
						continue;
					default:
						buffer[length++] = (byte)current;
						continue;
					// A backslash before a line end is a line continuation and adds no byte.
					case '\n':
						continue;
					case 'n':
						buffer[length++] = 10;
						continue;
					case 'r':
						buffer[length++] = 13;
						continue;
					case 't':
						buffer[length++] = 9;
						continue;
					case 'b':
						buffer[length++] = 8;
						continue;
					case 'f':
						buffer[length++] = 12;
						continue;
					case '(':
						buffer[length++] = 40;
						continue;
					case ')':
						buffer[length++] = 41;
						continue;
					case '\\':
						buffer[length++] = 92;
						continue;
					// Up to three digits are folded in base 8, so \101 gives (1*8+0)*8+1 = 65. The
					// first non-digit is pushed back, and the value is cut to one byte.
					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
						octal = current - 48;
						current = stream.ReadByte();
						if (current >= 48 && current <= 57)
						{
							octal = octal * 8 + (current - 48);
							current = stream.ReadByte();
							if (current >= 48 && current <= 57)
							{
								octal = octal * 8 + (current - 48);
							}
							else if (current != -1)
							{
								stream.Seek(-1L, SeekOrigin.Current);
							}
						}
						else if (current != -1)
						{
							stream.Seek(-1L, SeekOrigin.Current);
						}
						buffer[length++] = (byte)octal;
						continue;
					// A backslash before CR or CR LF is also a continuation. The LF after the CR
					// is consumed, and any other byte is pushed back.
					case '\r':
						{
							current = stream.ReadByte();
							if (current != 10 && current != -1)
							{
								stream.Seek(-1L, SeekOrigin.Current);
							}
							continue;
						}
					}
				default:
					buffer[length++] = (byte)current;
					continue;
				}
			}
			// While skipping, each escaped byte is consumed whole, so an escaped ')' does not
			// change depth.
			if (result < 0)
			{
				result = length;
				while (depth > 0 && (current = stream.ReadByte()) != -1)
				{
					if (current == '\\')
					{
						stream.ReadByte();
					}
					else if (current == '(')
					{
						depth++;
					}
					else if (current == ')')
					{
						depth--;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Reads a hex string up to '&gt;'. Bytes that are not hex digits are skipped. An odd final
		/// digit is dropped, since a byte is only written after its second digit. As with
		/// ReadLiteralString, if the buffer fills before '&gt;', the rest up to '&gt;' is skipped.
		/// </summary>
		internal int ReadHexString(byte[] buffer)
		{
			int length = 0;
			int result = -1;
			bool highRead = false;
			int high = 0;
			while (length < buffer.Length)
			{
				int current = stream.ReadByte();
				switch (current)
				{
				case -1:
					result = length;
					length = buffer.Length;
					continue;
				default:
					continue;
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
				case 'a':
				case 'b':
				case 'c':
				case 'd':
				case 'e':
				case 'f':
				case 'A':
				case 'B':
				case 'C':
				case 'D':
				case 'E':
				case 'F':
					// Two digits make one byte: for "4F", '4' sets high = 4, and at 'F' the byte
					// 4*16+15 = 79 is written.
					if (highRead)
					{
						buffer[length] = (byte)(high * 16 + HexValue(current));
						length++;
					}
					else
					{
						high = HexValue(current);
					}
					highRead = !highRead;
					continue;
				case '>':
					result = length;
					length = buffer.Length;
					continue;
				case 10:
				case 12:
				case 13:
				case 0:
				case 32:
					continue;
				}
			}
			if (result < 0)
			{
				result = length;
				int next;
				do
				{
					next = stream.ReadByte();
				}
				while (next != '>' && next != -1);
			}
			return result;
		}

		/// <summary>
		/// Returns the byte count of the token copied into buffer, with its kind in tokenType. The
		/// tokens '[', ']', '{', '}', '&lt;&lt;' and '&gt;&gt;', and end of stream, return 0 and
		/// write nothing. A ')' or a single '&gt;' ends the loop and returns -1 with
		/// ContextHelper.rootLine, so callers must handle a negative count.
		/// </summary>
		internal int NextToken(byte[] buffer, out ContextHelper tokenType)
		{
			int result = 0;
			int current = 0;
			bool reading = true;
			while (reading)
			{
				current = stream.ReadByte();
				switch (current)
				{
				case ' ':
				case 0:
				case '\t':
				case '\n':
				case '\f':
				case '\r':
					// The first whitespace byte is already consumed, and SkipWhitespace eats the
					// rest of the run before the loop reads again.
					SkipWhitespace();
					continue;
				case '%':
					SkipComment();
					continue;
				case '/':
					result = ReadName(buffer);
					tokenType = ContextHelper.parentFont;
					return result;
				case '(':
					result = ReadLiteralString(buffer);
					tokenType = ContextHelper.cancelPosition;
					return result;
				case ')':
					tokenType = ContextHelper.rootLine;
					reading = false;
					continue;
				case '<':
					current = stream.ReadByte();
					if (current == '<')
					{
						tokenType = ContextHelper.generatorCount;
					}
					else
					{
						// Pushes back the byte after '<' so ReadHexString sees it. For the empty
						// string "<>" that byte is '>', and the result is 0.
						stream.Seek(-1L, SeekOrigin.Current);
						result = ReadHexString(buffer);
						tokenType = ContextHelper.cancelPosition;
					}
					return result;
				case '>':
					current = stream.ReadByte();
					if (current != '>')
					{
						tokenType = ContextHelper.rootLine;
						reading = false;
						continue;
					}
					tokenType = ContextHelper.currentTimer;
					return result;
				case '[':
					tokenType = ContextHelper.namesLength;
					return result;
				case ']':
					tokenType = ContextHelper.containerInstance;
					return result;
				case '{':
					tokenType = ContextHelper.filterHeader;
					return result;
				case '}':
					tokenType = ContextHelper.rootCancel;
					return result;
				case -1:
					tokenType = ContextHelper.childHandler;
					return result;
				case '+':
				case '-':
				case '.':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
				{
					// The first character is pushed back so that ReadNumber can read the sign,
					// digit or '.' itself.
					stream.Seek(-1L, SeekOrigin.Current);
					result = ReadNumber(buffer, out tokenType);
					return result;
				}
				default:
				{
					// Any other byte starts a bare word, which is read like a name and then
					// matched, so "true" gives ContextHelper.previousValues.
					stream.Seek(-1L, SeekOrigin.Current);
					result = ReadName(buffer);
					tokenType = MatchKeyword(buffer, result);
					return result;
				}
				}
			}
			// Reached only through the ')' and single '>' cases, which clear reading instead of
			// returning.
			tokenType = ContextHelper.rootLine;
			return -1;
		}
	}
}
