/*
 * Static helpers convert signed bytes to unsigned ones, convert text to and from UTF-8, and
 * perform right shifts that fill with zeros. The nested ViewToken splits a string at delimiters
 * and also serves as a non-generic enumerator. Its MoveNext only peeks through HasMoreTokens,
 * while reading Current consumes a token, so each MoveNext must be followed by exactly one read of
 * Current.
 */
using System;
using System.Collections;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
    internal class PluginQueue
    {
        public PluginQueue()
        {
        }

        /// <summary>
        /// Returns null for null input. Each value keeps its bit pattern, so -1 becomes 255 and
        /// -128 becomes 128.
        /// </summary>
        internal static byte[] ToByteArray(sbyte[] data)
        {

            byte[] buf = null;

            if (data != null)
            {
                buf = new byte[data.Length];

                for (int pos = 0; pos < data.Length; pos++)
                {
                    buf[pos] = (byte)data[pos];
                }
            }

            return buf;
        }

        internal static byte[] ToByteArray(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        internal static char[] DecodeUtf8(byte[] data)
        {
            return Encoding.UTF8.GetChars(data);
        }

        /// <summary>
        /// For negative input, ~shift masked to its low five bits is 31 - shift, so 2 &lt;&lt; that
        /// adds 2^(32 - shift) to the arithmetic result, with int wrap-around. Example: -8 &gt;&gt;
        /// 1 is -4; adding 2^31 wraps to 2147483644, which is 0xFFFFFFF8 shifted right by one with
        /// a zero fill. With shift 0, the added 2 &lt;&lt; 31 is 0.
        /// </summary>
        internal static int UnsignedShiftRight(int value, int shift)
        {
            if (value >= 0)
            {
                return value >> shift;
            }

            return (value >> shift) + (2 << ~shift);
        }

        /// <summary>
        /// The 64-bit version uses the same step: ~shift masks to 63 - shift, which adds 2^(64 -
        /// shift).
        /// </summary>
        internal static long UnsignedShiftRight(long value, int shift)
        {
            if (value >= 0L)
            {
                return value >> shift;
            }

            return (value >> shift) + (2L << ~shift);
        }

        internal class ViewToken : IEnumerator
        {
            readonly char[] chars;
            long position = 0;
            readonly bool returnDelimiters = false;
            /// <summary>
            /// NextToken() uses this set, and each NextToken(string) call replaces it with the set
            /// that call received.
            /// </summary>
            private string delimiters = " \t\n\r\f";

            internal ViewToken(string text)
            {
                this.chars = text.ToCharArray();
                this.returnDelimiters = false;
            }


            bool IEnumerator.MoveNext()
            {
                return MoveNext();
            }


            void IEnumerator.Reset()
            {
                Reset();
            }


            object IEnumerator.Current
            {
                get { return Current; }
            }


            internal object Current
            {
                get { return NextToken(); }
            }

            internal bool MoveNext()
            {
                return HasMoreTokens();
            }


            internal void Reset()
            {
            }


            internal string NextToken()
            {
                return NextToken(this.delimiters);
            }


            /// <summary>
            /// Throws ArgumentOutOfRangeException when the position is already at the end, which is
            /// how HasMoreTokens detects exhaustion; an empty input string therefore yields no
            /// tokens.
            /// </summary>
            internal string NextToken(string delimiters)
            {
                this.delimiters = delimiters;

                if (this.position == this.chars.Length)
                {
                    throw new ArgumentOutOfRangeException();
                }

                char[] tokenSpec = delimiters.ToCharArray();

                if ((Array.IndexOf<char>(tokenSpec, this.chars[this.position]) != -1) && this.returnDelimiters)
                {
                    string returnTok = this.chars[this.position++] + "";
                    return returnTok;
                }

                return ReadToken(tokenSpec);
            }


            internal bool HasMoreTokens()
            {
                // Save search position:
                long oldSearchPos = this.position;

                try
                {
                    // Skip token, this moves search position so we need to save it:
                    string skipToken = NextToken();
                }
                catch (ArgumentOutOfRangeException)
                {
                    return false;
                }
                finally
                {
                    // Restore saved search position, for future calls to seek and get methods:
                    this.position = oldSearchPos;
                }

                return true;
            }

            private string ReadToken(char[] delimiterChars)
            {
                string returnTok = "";

                long savePos = this.position;

                // Skips leading delimiters. If only delimiters remain, the position is restored
                // and the exception signals that no token is left, for example when reading "ab  "
                // after "ab".
                while (Array.IndexOf<char>(delimiterChars, this.chars[this.position]) != -1)
                {
                    if (++this.position == this.chars.Length)
                    {
                        this.position = savePos; // Restore saved position.
                        throw new ArgumentOutOfRangeException();
                    }
                }

                // Until char matches terminating token char(s) do append char:
                while (Array.IndexOf<char>(delimiterChars, this.chars[this.position]) == -1)
                {
                    returnTok += this.chars[this.position];

                    // The token ends at the next delimiter, which stays unread for the following
                    // call, or at the end of the text.
                    if (++this.position == this.chars.Length)
                    {
                        break;
                    }
                }

                return returnTok;
            }
        }
    }
}
