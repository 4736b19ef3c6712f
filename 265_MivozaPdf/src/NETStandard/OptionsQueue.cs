/*
 * Tokenizes PDF syntax read byte by byte from a PdfStream. NextToken skips whitespace and
 * comments, looks at the first significant byte and hands off to ReadName, ReadLiteralString,
 * ReadHexString or ReadNumber, reporting the token kind as a DirectoryService value. Each reader
 * fills a caller-supplied buffer and returns the byte count, so the buffer size caps how much of
 * one token is read. Readers stop on a delimiter by stepping back one byte with Seek(-1), leaving
 * it for the next call. This needs a seekable stream and makes the stream position the only state
 * carried between calls.
 */
using FormInvoker = Mivoza.Pdf.NETStandard.FormInvoker;
using System.IO;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
	class OptionsQueue
	{
		private PdfStream stream;

		internal OptionsQueue(PdfStream stream)
			: base()
		{

			this.stream = stream;

		} // OptionsQueue

		/// <summary>
		/// Takes int byte values, so the -1 that ReadByte returns at end of stream is never a hex
		/// digit.
		/// </summary>
		internal static bool IsHexDigit(int value)
		{
			return
				value >= '0' && value <= '9' ||
				value >= 'A' && value <= 'F' ||
				value >= 'a' && value <= 'f';
		}
		/// <summary>
		/// Converts one hex digit to 0..15, e.g. 'c' gives 'c' - 'a' + 10 = 12; any other value
		/// gives 0, and ReadHexString only passes bytes it has already matched as digits.
		/// </summary>
		internal static int HexValue(int value)
		{
			if (value >= '0' && value <= '9')
			{
				return value - '0';
			}

			if (value >= 'A' && value <= 'F')
			{
				return value - 'A' + 10;
			}

			if (value >= 'a' && value <= 'f')
			{
				return value - 'a' + 10;
			}

			return 0x00;
		}

		/// <summary>
		/// Stores value only while room remains and returns the new count, so bytes that do not fit
		/// are dropped instead of throwing.
		/// </summary>
		private static int AppendByte(byte[] buffer, int n, byte value)
		{
			if (n < buffer.Length)
				buffer[n++] = value;

			return n;
		}

		/// <summary>
		/// Classifies a bare word by exact match against R, false, null, obj, endobj, stream,
		/// endstream, startxref, true, trailer and xref; checking length first keeps "objx" from
		/// matching obj. Anything else, including length 0, yields firstManager.
		/// </summary>
		internal static DirectoryService GetKeywordType(byte[] buffer, int length)
		{
			if (length > 0)
			{
				int v1 = buffer[0];

				switch (v1)
				{
					// 82 is the code of 'R'.
					case 82:
						if (length == 1 && buffer[0] == 'R')
						{
							return DirectoryService.filterSet;
						}

						break; // R
					case 'f':
						if (length == 5 && buffer[0] == 'f' && buffer[1] == 'a' && buffer[2] == 'l' && buffer[3] == 's' && buffer[4] == 'e')
						{
							return DirectoryService.line;
						}

						break; // false
					case 'n':
						if (length == 4 && buffer[0] == 'n' && buffer[1] == 'u' && buffer[2] == 'l' && buffer[3] == 'l')
						{
							return DirectoryService.childFilter;
						}

						break; // null
					case 'o':
						if (length == 3 && buffer[0] == 'o' && buffer[1] == 'b' && buffer[2] == 'j')
						{
							return DirectoryService.lineDisposed;
						}

						break; // obj
					case 'e':
						if (length == 6 && buffer[0] == 'e' && buffer[1] == 'n' && buffer[2] == 'd' && buffer[3] == 'o' && buffer[4] == 'b' && buffer[5] == 'j')
						{
							return DirectoryService.syncObjectMap;
						}

						if (length == 9 && buffer[0] == 'e' && buffer[1] == 'n' && buffer[2] == 'd' && buffer[3] == 's' && buffer[4] == 't' && buffer[5] == 'r' && buffer[6] == 'e' && buffer[7] == 'a' && buffer[8] == 'm')
						{
							return DirectoryService.firstFilter;
						}

						break;
					case 's':
						if (length == 6 && buffer[0] == 's' && buffer[1] == 't' && buffer[2] == 'r' && buffer[3] == 'e' && buffer[4] == 'a' && buffer[5] == 'm')
						{
							return DirectoryService.windowSet;
						}

						if (length == 9 && buffer[0] == 's' && buffer[1] == 't' && buffer[2] == 'a' && buffer[3] == 'r' && buffer[4] == 't' && buffer[5] == 'x' && buffer[6] == 'r' && buffer[7] == 'e' && buffer[8] == 'f')
						{
							return DirectoryService.currentCategory;
						}

						break;
					case 't':
						if (length == 4 && buffer[0] == 't' && buffer[1] == 'r' && buffer[2] == 'u' && buffer[3] == 'e')
						{
							return DirectoryService.userDataCollection;
						}

						if (length == 7 && buffer[0] == 't' && buffer[1] == 'r' && buffer[2] == 'a' && buffer[3] == 'i' && buffer[4] == 'l' && buffer[5] == 'e' && buffer[6] == 'r')
						{
							return DirectoryService.childWindow;
						}

						break;
					case 'x':
						if (length == 4 && buffer[0] == 'x' && buffer[1] == 'r' && buffer[2] == 'e' && buffer[3] == 'f')
						{
							return DirectoryService.filterLength;
						}

						break;
				}
			}

			return DirectoryService.firstManager;
		}

		/// <summary>
		/// Consumes bytes until FormInvoker.IsWhiteSpace rejects one, then steps back so the caller
		/// reads that byte again; at end of stream nothing is stepped back.
		/// </summary>
		internal void SkipWhitespace()
		{
			int input;

			do
			{
				input = stream.ReadByte();

			} while (FormInvoker.IsWhiteSpace(input));

			if (input != -1)
			{
				long dummy;

				dummy = stream.Seek(-1, SeekOrigin.Current);
			}

		} // SkipWhitespace

		/// <summary>
		/// Consumes everything up to and including the first '\n' or '\r', or up to end of stream.
		/// For a CR LF pair only the CR is taken here, and NextToken then treats the LF as
		/// whitespace.
		/// </summary>
		internal void SkipComment()
		{
			int input;

			do
			{
				input = stream.ReadByte();

				if (input == '\n')
					break;

			} while (input != '\r' && input != -1);

		} // SkipComment

		/// <summary>
		/// Reads a number whose first byte is still in the stream. tokenType stays captionHandle
		/// unless a '.' appears, which sets lastColor and allows only digits after it. "-12.5 x"
		/// stores "-12.5", returns 5 and leaves the stream on the space; if the first byte cannot
		/// start a number it is stepped back and 0 is returned.
		/// </summary>
		internal int ReadNumber(byte[] buffer, out DirectoryService tokenType)
		{
			int n = 0;
			tokenType = DirectoryService.captionHandle;

			bool omitFollowingPart = false;
			bool foundNumber = false;

			int i = this.stream.ReadByte();
			switch (i)
			{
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
					buffer[n++] = (byte)i;
					foundNumber = true;
					break;
				case '.':
					buffer[n++] = (byte)i;
					tokenType = DirectoryService.lastColor;
					omitFollowingPart = true;
					break;
				case -1:
					break;
				default:
					long dummy = this.stream.Seek(-1, System.IO.SeekOrigin.Current);
					break;
			}

			if (foundNumber)
			{
				while (n < buffer.Length)
				{
					bool exitLoop = false;

					i = this.stream.ReadByte();
					switch (i)
					{
						// Signs are accepted after the first byte too, so "1-2" is read as one
						// three-byte token.
						case '+':
						case '-':
							buffer[n++] = (byte)i;
							break;
						case '.':
							buffer[n++] = (byte)i;
							tokenType = DirectoryService.lastColor;
							omitFollowingPart = true;
							exitLoop = true;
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
							buffer[n++] = (byte)i;
							break;
						case -1:
							exitLoop = true;
							break;
						default:
							long dummy = this.stream.Seek(-1, System.IO.SeekOrigin.Current);
							exitLoop = true;
							break;
					} // switch

					if (exitLoop)
						break;

				} // while
			}

			// Entered both for a leading '.' and for a '.' after digits; ".5" stores '.' in the
			// first switch and '5' here.
			if (omitFollowingPart)
			{
				while (n < buffer.Length)
				{
					bool exitLoop = false;

					i = this.stream.ReadByte();
					switch (i)
					{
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
							buffer[n++] = (byte)i;
							break;
						case -1:
							exitLoop = true;
							break;
						default:
							long dummy = this.stream.Seek(-1, System.IO.SeekOrigin.Current);
							exitLoop = true;
							break;
					} // switch

					if (exitLoop)
						break;

				} // while
			}

			return n;

		} // ReadNumber

		/// <summary>
		/// Reads a name after its '/' was consumed, stopping at end of stream or at whitespace or a
		/// delimiter, which is stepped back. '#' plus two hex digits stores one decoded byte, so
		/// "A#42C" stores 'A', (4 &lt;&lt; 4) + 2 = 66 ('B'), 'C'.
		/// </summary>
		internal int ReadName(byte[] buffer)
		{
			int n = 0;
			bool exitLoop = false;

			while (n < buffer.Length)
			{
				int i = this.stream.ReadByte();

				switch (i)
				{
					case -1:
						exitLoop = true;
						break;
					case '\0':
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
					{
						long dummy = this.stream.Seek(-1, System.IO.SeekOrigin.Current);
						exitLoop = true;
					}
					break;
					case '#':
					{
						// Becomes false when the byte after '#' is not a hex digit; then '#' and
						// that byte are stored literally and reading continues.
						bool containsS1 = true;

						int a = -1;
						int b = -1;

						int first = this.stream.ReadByte();
						switch (first)
						{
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
								a = (first - '0') << 4;
								break;
							case 'A':
							case 'B':
							case 'C':
							case 'D':
							case 'E':
							case 'F':
								a = ((first - 'A') + 0x0A) << 4;
								break;
							case 'a':
							case 'b':
							case 'c':
							case 'd':
							case 'e':
							case 'f':
								a = ((first - 'a') + 0x0A) << 4;
								break;
							case -1:
								n = AppendByte(buffer, n, (byte)'#');
								n = AppendByte(buffer, n, (byte)first);
								exitLoop = true;
								break;
							default:
								n = AppendByte(buffer, n, (byte)'#');
								n = AppendByte(buffer, n, (byte)first);
								containsS1 = false;
								break;
						} // switch

						if (exitLoop || !containsS1)
							break;

						int second = this.stream.ReadByte();
						switch (second)
						{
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
								b = second - '0';
								break;
							case 'A':
							case 'B':
							case 'C':
							case 'D':
							case 'E':
							case 'F':
								b = (second - 'A') + 0x0A;
								break;
							case 'a':
							case 'b':
							case 'c':
							case 'd':
							case 'e':
							case 'f':
								b = (second - 'a') + 0x0A;
								break;
							case -1:
								n = AppendByte(buffer, n, (byte)'#');
								n = AppendByte(buffer, n, (byte)first);
								exitLoop = true;
								break;
							// A non-hex second byte keeps '#', the first digit and that byte as
							// they are.
							default:
								n = AppendByte(buffer, n, (byte)'#');
								n = AppendByte(buffer, n, (byte)first);
								n = AppendByte(buffer, n, (byte)second);
								break;
						} // switch

						// a and b are both set only when both digits were hex, so their sum is a
						// single byte from 0 to 255.
						if (!exitLoop && a != -1 && b != -1)
							n = AppendByte(buffer, n, (byte)(a + b));
					}
					break;
					default:
						buffer[n++] = (byte)i;
						break;
				} // switch

				if (exitLoop)
					break;
			} // while

			return n;

		} // ReadName

		/// <summary>
		/// Reads a literal string after its opening '(' was consumed, so the depth starts at 1.
		/// Unescaped nested parentheses are stored, and the ')' that brings the depth to 0 ends the
		/// string without being stored. Each ending case leaves the loop by setting n to
		/// buffer.Length, with lengthToRead keeping the real count.
		/// </summary>
		internal int ReadLiteralString(byte[] buffer)
		{
			int n = 0;
			int lengthToRead = buffer.Length;

			int parenthesis = 1;

			int i = 0;
			int sum = 0;

			while (n < buffer.Length)
			{
				i = this.stream.ReadByte();

				switch (i)
				{
					case '\\':
					{
						i = this.stream.ReadByte();
						switch (i)
						{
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
								// Up to three digits are combined in base 8: "\101" gives 1*64 +
								// 0*8 + 1 = 65. A byte that ends the sequence early is stepped
								// back and read as ordinary text.
								sum = i - '0';

								i = this.stream.ReadByte();
								if (i >= '0' && i <= '9')
								{
									sum = (sum * 8) + (i - '0');
									i = this.stream.ReadByte();
									if (i >= '0' && i <= '9')
									{
										sum = (sum * 8) + (i - '0');
									}
									else if (i != -1)
									{
										long dummy = this.stream.Seek(-1, System.IO.SeekOrigin.Current);
									}
								}
								else if (i != -1)
								{
									long dummy = this.stream.Seek(-1, System.IO.SeekOrigin.Current);
								}

								buffer[n++] = (byte)sum;
							}
							break;
							case 'n':
								buffer[n++] = (byte)'\n';
								break;
							case 'r':
								buffer[n++] = (byte)'\r';
								break;
							case 't':
								buffer[n++] = (byte)'\t';
								break;
							case 'b':
								buffer[n++] = (byte)'\b';
								break;
							case 'f':
								buffer[n++] = (byte)'\f';
								break;
							case '(':
								buffer[n++] = (byte)'(';
								break;
							case ')':
								buffer[n++] = (byte)')';
								break;
							case '\\':
								buffer[n++] = (byte)'\\';
								break;
							case -1:
							{
								lengthToRead = n;
								n = buffer.Length;
							}
							break;
							// A backslash before a line break continues the line: CR, CR LF and LF
							// are all dropped, and the byte after a lone CR is stepped back.
							case '\r':
							{
								bool skipNewLine = true;

								i = this.stream.ReadByte();
								if (i == '\n' || i == -1)
								{
									skipNewLine = false;
								}

								if (skipNewLine)
								{
									long dummy = this.stream.Seek(-1, System.IO.SeekOrigin.Current);
								}
							}
							break;
							case '\n':
								break;
							// Any other escaped byte is stored without its backslash, so "\q"
							// stores 'q'.
							default:
								buffer[n++] = (byte)i;
								break;
						} // switch

					}
					break;
					case '(':
					{
						parenthesis++;
						buffer[n++] = (byte)'(';
					}
					break;
					case ')':
					{
						parenthesis--;

						if (parenthesis == 0)
						{
							lengthToRead = n;
							n = buffer.Length;
						}
						else
						{
							buffer[n++] = (byte)')';
						}

					}
					break;
					case -1:
					{
						lengthToRead = n;
						n = buffer.Length;
					}
					break;
					default:
					{
						buffer[n++] = (byte)i;
					}
					break;
				} // switch
			} // while

			// If the buffer fills before the string ends, the loop stops with lengthToRead still
			// holding the full buffer length.
			return lengthToRead;

		} // ReadLiteralString

		/// <summary>
		/// Decodes hex digit pairs after the opening '&lt;' until '&gt;' or end of stream, skipping
		/// whitespace and any other non-hex byte; "4E 6F&gt;" gives 0x4E, 0x6F. typedChar marks a
		/// high digit pending in numHolder, and a digit still pending at '&gt;' is dropped. If the
		/// buffer fills first, buffer.Length is returned and the rest stays unread.
		/// </summary>
		internal int ReadHexString(byte[] buffer)
		{
			int n = 0;
			int lengthToWrite = buffer.Length;

			bool typedChar = false;
			int numHolder = 0;

			while (n < buffer.Length)
			{
				int i = this.stream.ReadByte();

				switch (i)
				{
					case '\0':
					case '\t':
					case '\n':
					case '\f':
					case '\r':
					case ' ':
					{
						break;
					}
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
					case 'A':
					case 'B':
					case 'C':
					case 'D':
					case 'E':
					case 'F':
					case 'a':
					case 'b':
					case 'c':
					case 'd':
					case 'e':
					case 'f':
					{
						if (typedChar)
						{
							buffer[n] = (byte)((numHolder * 16) + HexValue(i));
							n++;
						}
						else
						{
							numHolder = HexValue(i);
						}

						typedChar = !typedChar;

					}
					break;
					case -1:
					case '>':
					{
						lengthToWrite = n;
						n = buffer.Length;
					}
					break;
					default:
					{
						break;
					}
				} // switch
			} // while

			return lengthToWrite;
		} // ReadHexString

		/// <summary>
		/// Returns the token length with its kind in tokenType. The single-byte tokens '[', ']',
		/// '{', '}' and the pairs "&lt;&lt;" and "&gt;&gt;" return 0 bytes, and end of stream
		/// returns idList with 0.
		/// </summary>
		internal int NextToken(byte[] buffer, out DirectoryService tokenType)
		{
			int n = 0;
			int i = 0;

			bool couldHaveMore = true;

			while (couldHaveMore)
			{
				i = this.stream.ReadByte();

				switch (i)
				{
					case -1:
					{
						tokenType = DirectoryService.idList;
						return n;
					}
					// Whitespace calls SkipWhitespace and the loop reads again, so leading blanks
					// never reach the buffer.
					case '\0':
					case '\t':
					case '\f':
					case ' ':
					{
						SkipWhitespace();
					} break;
					case '%':
					{
						SkipComment();
					} break;
					case '/':
					{
						n = ReadName(buffer);
						tokenType = DirectoryService.pathAvailable;
						return n;
					}
					case '(':
					{
						n = ReadLiteralString(buffer);
						tokenType = DirectoryService.childCancel;
						return n;
					}
					// A lone ')' or a single '>' sets previousLock and leaves the loop, so -1 is
					// returned instead of a length.
					case ')':
					{
						tokenType = DirectoryService.previousLock;
						couldHaveMore = false;
					} break;
					case '<':
					{
						// One byte of lookahead: a second '<' gives generatorID; otherwise that
						// byte is stepped back and a hex string is read.
						i = this.stream.ReadByte();

						if (i == '<')
						{
							tokenType = DirectoryService.generatorID;
						}
						else
						{
							long dummy = this.stream.Seek(-1, System.IO.SeekOrigin.Current);
							n = ReadHexString(buffer);

							tokenType = DirectoryService.childCancel;
						}

						return n;
					}
					case '>':
					{
						i = this.stream.ReadByte();
						if (i == '>')
						{
							tokenType = DirectoryService.nextUserData;
							return n;
						}

						tokenType = DirectoryService.previousLock;
						couldHaveMore = false;

					} break;
					case '[':
					{
						tokenType = DirectoryService.childCaption;
						return n;
					}
					case ']':
					{
						tokenType = DirectoryService.captionInstance;
						return n;
					}
					case '{':
					{
						tokenType = DirectoryService.addressList;
						return n;
					}
					case '}':
					{
						tokenType = DirectoryService.nodeMap;
						return n;
					}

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
					case '+':
					case '-':
					{
						// The first byte is stepped back so ReadNumber sees the sign, digit or '.'
						// itself.
						long dummy = this.stream.Seek(-1, System.IO.SeekOrigin.Current);
						n = ReadNumber(buffer, out tokenType);
						return n;
					}
					case '\n':
					case '\r':
					{
						SkipWhitespace();
					} break;
					default:
					{
						// Any other byte starts a bare word, read with ReadName and classified by
						// GetKeywordType, so "obj" yields lineDisposed and an unknown word yields
						// firstManager.
						this.stream.Seek(-1, System.IO.SeekOrigin.Current);
						n = ReadName(buffer);

						tokenType = GetKeywordType(buffer, n);
						return n;
					}
				} // switch
			} // while

			tokenType = DirectoryService.previousLock;
			return -1;

		} // NextToken
	} // OptionsQueue
}
