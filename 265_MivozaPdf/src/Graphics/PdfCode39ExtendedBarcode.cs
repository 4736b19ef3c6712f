/*
 * Converts arbitrary ASCII text into a Code39 Extended barcode by rewriting each input character
 * as one or two characters from the basic Code39 set. Initialize widens the accepted input to all
 * 128 ASCII codes and fills the activeFilter table. GetDataToEncode then reads that table to
 * expand the input. The two methods share only activeFilter, so Initialize must run before
 * GetDataToEncode; otherwise the table is null and the lookup throws NullReferenceException.
 */
using System.Collections.Generic;
using System.Text;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a Code39 Extended barcode.
    /// Data in the Code39 type extended barcode may consist of any ASCII characters.
    /// </summary>
    public class PdfCode39ExtendedBarcode: PdfCode39Barcode
    {
        /// <summary>
        /// Contains translation table.
        /// </summary>
        Dictionary<char, char[]> activeFilter;

        /// <summary>
        /// Initializes a new instance of the PdfCode39ExtendedBarcode class.
        /// Format: Code39 Ext.
        /// </summary>
        public PdfCode39ExtendedBarcode()
            : base()
        {

        }

        /// <summary>
        /// Initializes a new instance of the PdfCode39ExtendedBarcode class with the specified data.
        /// Format: Code39 Ext.
        /// </summary>
        /// <param name="data">The data that should be encoded in barcode.</param>
        public PdfCode39ExtendedBarcode(string data)
            : base(data)
        {

        }

        /// <summary>
        /// Initializes barcode
        /// </summary>
        protected override void Initialize()
        {
            // Calling the base first lets the assignments below replace any value the base sets
            // for the same fields. In the reverse order the base could overwrite the extended
            // allowedSymbols.
            base.Initialize();

            // Lists every code from 0x00 to 0x7F in ascending order, 128 characters in all. The
            // table built below has exactly these 128 keys, so each character accepted here has a
            // translation.
            allowedSymbols = "\x00\x01\x02\x03\x04\x05\x06\x07\x08\x09\x0A\x0B\x0C\x0D\x0E\x0F\x10\x11\x12\x13" +
                "\x14\x15\x16\x17\x18\x19\x1A\x1B\x1C\x1D\x1E\x1F !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJK" +
                "LMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x7F";

            // A new table is built on each Initialize call, so calling it again discards the
            // previous mapping.
            activeFilter = new Dictionary<char, char[]>();

            // NUL is the one code below 0x1B that uses a '%' prefix. Codes 0x01 through 0x1A map
            // in order to '$' followed by 'A' through 'Z', so 0x01 becomes "$A" and 0x1A becomes
            // "$Z".
            activeFilter['\x00'] = new char[]{ '%', 'U' };
            activeFilter['\x01'] = new char[]{ '$', 'A' };
            activeFilter['\x02'] = new char[]{ '$', 'B' };
            activeFilter['\x03'] = new char[]{ '$', 'C' };
            activeFilter['\x04'] = new char[]{ '$', 'D' };
            activeFilter['\x05'] = new char[]{ '$', 'E' };
            activeFilter['\x06'] = new char[]{ '$', 'F' };
            activeFilter['\x07'] = new char[]{ '$', 'G' };
            activeFilter['\x08'] = new char[]{ '$', 'H' };
            activeFilter['\x09'] = new char[]{ '$', 'I' };
            activeFilter['\x0A'] = new char[]{ '$', 'J' };
            activeFilter['\x0B'] = new char[]{ '$', 'K' };
            activeFilter['\x0C'] = new char[]{ '$', 'L' };
            activeFilter['\x0D'] = new char[]{ '$', 'M' };
            activeFilter['\x0E'] = new char[]{ '$', 'N' };
            activeFilter['\x0F'] = new char[]{ '$', 'O' };
            activeFilter['\x10'] = new char[]{ '$', 'P' };
            activeFilter['\x11'] = new char[]{ '$', 'Q' };
            activeFilter['\x12'] = new char[]{ '$', 'R' };
            activeFilter['\x13'] = new char[]{ '$', 'S' };
            activeFilter['\x14'] = new char[]{ '$', 'T' };
            activeFilter['\x15'] = new char[]{ '$', 'U' };
            activeFilter['\x16'] = new char[]{ '$', 'V' };
            activeFilter['\x17'] = new char[]{ '$', 'W' };
            activeFilter['\x18'] = new char[]{ '$', 'X' };
            activeFilter['\x19'] = new char[]{ '$', 'Y' };
            activeFilter['\x1A'] = new char[]{ '$', 'Z' };
            // Codes 0x1B through 0x1F continue the '%' series, becoming "%A" through "%E".
            activeFilter['\x1B'] = new char[]{ '%', 'A' };
            activeFilter['\x1C'] = new char[]{ '%', 'B' };
            activeFilter['\x1D'] = new char[]{ '%', 'C' };
            activeFilter['\x1E'] = new char[]{ '%', 'D' };
            activeFilter['\x1F'] = new char[]{ '%', 'E' };
            // Space, the digits and the uppercase letters are already basic Code39 characters, so
            // they map to single-element arrays holding themselves.
            activeFilter[' '] = new char[]{ ' ' };
            // The punctuation from '!' to '/' uses the '/' prefix with 'A' through 'O' in order.
            // For example, '!' becomes "/A" and '/' becomes "/O". The colon further down also uses
            // this prefix and becomes "/Z".
            activeFilter['!'] = new char[]{ '/', 'A' };
            activeFilter['\"'] = new char[]{ '/', 'B' };
            activeFilter['#'] = new char[]{ '/', 'C' };
            activeFilter['$'] = new char[]{ '/', 'D' };
            activeFilter['%'] = new char[]{ '/', 'E' };
            activeFilter['&'] = new char[]{ '/', 'F' };
            activeFilter['\''] = new char[]{ '/', 'G' };
            activeFilter['('] = new char[]{ '/', 'H' };
            activeFilter[')'] = new char[]{ '/', 'I' };
            activeFilter['*'] = new char[]{ '/', 'J' };
            activeFilter['+'] = new char[]{ '/', 'K' };
            activeFilter[','] = new char[]{ '/', 'L' };
            activeFilter['-'] = new char[]{ '/', 'M' };
            activeFilter['.'] = new char[]{ '/', 'N' };
            activeFilter['/'] = new char[]{ '/', 'O' };
            activeFilter['0'] = new char[]{ '0' };
            activeFilter['1'] = new char[]{ '1' };
            activeFilter['2'] = new char[]{ '2' };
            activeFilter['3'] = new char[]{ '3' };
            activeFilter['4'] = new char[]{ '4' };
            activeFilter['5'] = new char[]{ '5' };
            activeFilter['6'] = new char[]{ '6' };
            activeFilter['7'] = new char[]{ '7' };
            activeFilter['8'] = new char[]{ '8' };
            activeFilter['9'] = new char[]{ '9' };
            activeFilter[':'] = new char[]{ '/', 'Z' };
            // The characters ';' through '?' take '%F' through '%J'. '@' jumps to "%V".
            activeFilter[';'] = new char[]{ '%', 'F' };
            activeFilter['<'] = new char[]{ '%', 'G' };
            activeFilter['='] = new char[]{ '%', 'H' };
            activeFilter['>'] = new char[]{ '%', 'I' };
            activeFilter['?'] = new char[]{ '%', 'J' };
            activeFilter['@'] = new char[]{ '%', 'V' };
            activeFilter['A'] = new char[]{ 'A' };
            activeFilter['B'] = new char[]{ 'B' };
            activeFilter['C'] = new char[]{ 'C' };
            activeFilter['D'] = new char[]{ 'D' };
            activeFilter['E'] = new char[]{ 'E' };
            activeFilter['F'] = new char[]{ 'F' };
            activeFilter['G'] = new char[]{ 'G' };
            activeFilter['H'] = new char[]{ 'H' };
            activeFilter['I'] = new char[]{ 'I' };
            activeFilter['J'] = new char[]{ 'J' };
            activeFilter['K'] = new char[]{ 'K' };
            activeFilter['L'] = new char[]{ 'L' };
            activeFilter['M'] = new char[]{ 'M' };
            activeFilter['N'] = new char[]{ 'N' };
            activeFilter['O'] = new char[]{ 'O' };
            activeFilter['P'] = new char[]{ 'P' };
            activeFilter['Q'] = new char[]{ 'Q' };
            activeFilter['R'] = new char[]{ 'R' };
            activeFilter['S'] = new char[]{ 'S' };
            activeFilter['T'] = new char[]{ 'T' };
            activeFilter['U'] = new char[]{ 'U' };
            activeFilter['V'] = new char[]{ 'V' };
            activeFilter['W'] = new char[]{ 'W' };
            activeFilter['X'] = new char[]{ 'X' };
            activeFilter['Y'] = new char[]{ 'Y' };
            activeFilter['Z'] = new char[]{ 'Z' };
            // The characters '[' through '_' take "%K" through "%O". The backquote jumps to "%W".
            activeFilter['['] = new char[]{ '%', 'K' };
            activeFilter['\\'] = new char[]{ '%', 'L' };
            activeFilter[']'] = new char[]{ '%', 'M' };
            activeFilter['^'] = new char[]{ '%', 'N' };
            activeFilter['_'] = new char[]{ '%', 'O' };
            activeFilter['`'] = new char[]{ '%', 'W' };
            // Each lowercase letter becomes '+' followed by its uppercase form, so 'a' becomes
            // "+A" and 'z' becomes "+Z".
            activeFilter['a'] = new char[]{ '+', 'A' };
            activeFilter['b'] = new char[]{ '+', 'B' };
            activeFilter['c'] = new char[]{ '+', 'C' };
            activeFilter['d'] = new char[]{ '+', 'D' };
            activeFilter['e'] = new char[]{ '+', 'E' };
            activeFilter['f'] = new char[]{ '+', 'F' };
            activeFilter['g'] = new char[]{ '+', 'G' };
            activeFilter['h'] = new char[]{ '+', 'H' };
            activeFilter['i'] = new char[]{ '+', 'I' };
            activeFilter['j'] = new char[]{ '+', 'J' };
            activeFilter['k'] = new char[]{ '+', 'K' };
            activeFilter['l'] = new char[]{ '+', 'L' };
            activeFilter['m'] = new char[]{ '+', 'M' };
            activeFilter['n'] = new char[]{ '+', 'N' };
            activeFilter['o'] = new char[]{ '+', 'O' };
            activeFilter['p'] = new char[]{ '+', 'P' };
            activeFilter['q'] = new char[]{ '+', 'Q' };
            activeFilter['r'] = new char[]{ '+', 'R' };
            activeFilter['s'] = new char[]{ '+', 'S' };
            activeFilter['t'] = new char[]{ '+', 'T' };
            activeFilter['u'] = new char[]{ '+', 'U' };
            activeFilter['v'] = new char[]{ '+', 'V' };
            activeFilter['w'] = new char[]{ '+', 'W' };
            activeFilter['x'] = new char[]{ '+', 'X' };
            activeFilter['y'] = new char[]{ '+', 'Y' };
            activeFilter['z'] = new char[]{ '+', 'Z' };
            // The last five codes, '{' through 0x7F, take "%P" through "%T".
            activeFilter['{'] = new char[]{ '%', 'P' };
            activeFilter['|'] = new char[]{ '%', 'Q' };
            activeFilter['}'] = new char[]{ '%', 'R' };
            activeFilter['~'] = new char[]{ '%', 'S' };
            activeFilter['\x7F'] = new char[]{ '%', 'T' };
        }

        /// <summary>
        /// Returns the data to be encoded basing on inital data. Allows to modify the data according to barcode type encoding rules.
        /// </summary>
        /// <param name="originalData">The initial data to process.</param>
        /// <returns>Processed data to encode.</returns>
        protected override string GetDataToEncode(string originalData)
        {
            // Each input character adds one or two characters, so an input of n characters gives
            // an output of between n and 2n characters.
            StringBuilder result = new StringBuilder();
            
            // An empty input skips the loop and returns an empty string. A null input throws at
            // the Length access.
            for(int i = 0; i < originalData.Length; i++)
            {
                // The dictionary indexer throws KeyNotFoundException for any character outside
                // 0x00–0x7F, for example 'é'. Traced example: "a1!" looks up "+A", "1" and "/A" in
                // turn.
                char[] filtered = activeFilter[originalData[i]];

                if(filtered != null)
                {
                    // Appends every character of the entry in order, so the shift prefix ('$',
                    // '%', '/' or '+') comes before its letter.
                    for(int j = 0; j < filtered.Length; j++)
                    {
                        result.Append(filtered[j]);
                    }
                }
            }

            // The result contains only basic Code39 characters: digits, uppercase letters, space,
            // '$', '%', '/' and '+'. The "a1!" example gives "+A1/A".
            return result.ToString();
        }
    }
}
