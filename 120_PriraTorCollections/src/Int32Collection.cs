/*
 * Parses delimited text into int arrays and tests two int arrays for shared values. Split returns
 * null instead of throwing on empty input or a bad piece, unless told to drop bad pieces.
 * ArraysIntersect passes the common values back through an out list.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Collections.Extensions;

namespace PriraTor.Collections
{
    public static class Int32Collection
    {
        #region Int32
        
        /// <summary>
        /// Splits on commas only, keeps empty pieces and stops at any invalid one, so "1,,2" yields
        /// null.
        /// </summary>
        public static int[] Split(string value)
        {
            return Split(value, false, false, new char[] {','}, -1);
        }
        
        /// <summary>
        /// Returns null for null or empty input, for any failed piece when ignore_invalid_values is
        /// false, or when no piece survives. An element_limit of -1 means no cap on the piece
        /// count.
        /// </summary>
        public static int[] Split(string value, bool remove_spaces, bool ignore_invalid_values, char[] delimiter_characters, int element_limit)
        {
            string[] _string_array;
            int[] _return = null;
            bool _error = false;
            
            if (value != null && value.Length > 0)
            {
                // remove_spaces selects RemoveEmptyEntries, which drops empty pieces between
                // adjacent delimiters. " 1, 2" still parses because int.TryParse allows
                // surrounding whitespace.
                if (remove_spaces == true)
                {
                    if (element_limit == -1)
                    {
                        _string_array = value.Split(delimiter_characters, System.StringSplitOptions.RemoveEmptyEntries);
                    }
                    else
                    {
                        _string_array = value.Split(delimiter_characters, element_limit, System.StringSplitOptions.RemoveEmptyEntries);
                    }
                }
                else
                {
                    if (element_limit == -1)
                    {
                        _string_array = value.Split(delimiter_characters, System.StringSplitOptions.None);
                    }
                    else
                    {
                        _string_array = value.Split(delimiter_characters, element_limit, System.StringSplitOptions.None);
                    }
                }
                int _out_value;
                bool _try_parse;
                for (int i = 0; i < _string_array.Length; i++)
                {
                    // If invalid values are not ignored, the first failure ends the scan.
                    // Otherwise the piece is nulled for filtering below, so "1,x,3" gives [1,3].
                    _try_parse = int.TryParse(_string_array[i], out _out_value);
                    if (_try_parse == false)
                    {
                        _error = true;
                        if (!ignore_invalid_values)
                        {
                            break;
                        }
                        else
                        {
                            _string_array[i] = null;
                        }
                    }
                }
                if (ignore_invalid_values == true && _error == true)
                {
                    _string_array = _string_array.ExceptNulls().ToArray();
                    _error = false;
                }
                // The result is built only when no error remains. A lone piece must also parse
                // again.
                if (_error == false && _string_array.Length > 0)
                {
                    _try_parse = int.TryParse(_string_array[0], out _out_value);
                    if (_string_array.Length != 1 || _try_parse == true)
                    {
                        _return = new int[_string_array.Length];
                        for (int i = 0; i < _string_array.Length; i++)
                        {
                            _return[i] = int.Parse(_string_array[i]);
                        }
                    }
                }
            }
            return _return;
        }
        /// <summary>
        /// Returns <b>True</b> if <b>long_array_1</b> contains overlapping Int32 values when compared to/with <b>long_array_2</b>. The function also returns a list of the duplicate values in the <b>duplicate_values</b> out parameter.
        /// </summary>
        public static bool ArraysIntersect(int[] long_array_1, int[] long_array_2, out List<int> duplicate_values)
        {
            // A null first array gives a null list and false, and a null second array counts as
            // empty. Intersect keeps distinct values in first-array order, so {1,2,2,3} and
            // {2,3,4} give [2,3] and true.
            duplicate_values = long_array_1?.Intersect(long_array_2 ?? new int[0]).ToList();
            return duplicate_values?.Any() == true;
        }
        
        #endregion
    }
}
