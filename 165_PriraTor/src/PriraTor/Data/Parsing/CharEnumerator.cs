/*
 * Walks a fixed character array one position at a time with one-character lookahead, and serves as
 * the single cursor that every SQL token parser reads and advances.
 */
using System;

namespace PriraTor.Data.Parsing
{
    public class CharEnumerator
    {
        private readonly char[] _chars;
        private int _index;

        public CharEnumerator(string value)
        : this(value.ToCharArray())
        {
        }

        public CharEnumerator(char[] chars)
        {
            _chars = chars ?? throw new ArgumentNullException("chars can not be null", "chars");
            Reset();
        }

        public void Reset()
        {
            // Starts before the first element, so MoveNext must be called before Current is read;
            // on an empty array HasNext is false and MoveNext returns false.
            _index = -1;
        }

        public bool MoveNext()
        {
            if (HasNext)
            {
                _index++;
                return (true);
            }
            return (false);
        }

        public char PeekNext()
        {
            // Callers must check HasNext first, because at the last element this index is past the
            // end of the array.
            return (_chars[_index + 1]);
        }

        public bool HasNext
        {
            get { return (_index < _chars.Length - 1); }
        }

        public char Current
        {
            get { return (_chars[_index]); }
        }
    }
}
