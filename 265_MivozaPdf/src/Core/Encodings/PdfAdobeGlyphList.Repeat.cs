/*
 * Holds one static table, mapping string keys to single characters, for the partial class.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using Mivoza.Pdf.Core;
using System.Runtime.CompilerServices;

namespace Mivoza.Pdf.Core.Encodings
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class PdfAdobeGlyphList
    {

        #region Fields
        
        /// <summary>
        /// Static, so all instances share it; it stays null until something assigns it.
        /// </summary>
        static Dictionary<string, char> addressPosition;
        
        #endregion
    }
}
