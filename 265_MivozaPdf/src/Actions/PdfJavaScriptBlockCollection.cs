// Missing from the shipped part: written for the build from its callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf.Actions
{
    /// <summary>A named document-level JavaScript block.</summary>
    public class PdfJavaScriptBlock
    {
        public PdfJavaScriptBlock() { }
        public PdfJavaScriptBlock(string name, string javaScript) { Name = name; JavaScript = javaScript; }
        public string Name { get; set; }
        public string JavaScript { get; set; }
    }

    /// <summary>The document's JavaScript blocks (the /JavaScript name tree).</summary>
    public partial class PdfJavaScriptBlockCollection : Collection<PdfJavaScriptBlock>
    {
        /// <summary>
        /// Filled by DeleteBuilder and read through SortCommand; it stays null until DeleteBuilder
        /// has run.
        /// </summary>
        private PdfCosArray names;

        public PdfJavaScriptBlockCollection() { }

        /// <summary>
        /// Loads every entry of the catalog's /JavaScript name tree. An entry is still added, with
        /// its name and null code, when its value is not a dictionary or its /JS is neither a
        /// string nor a stream with data.
        /// </summary>
        internal PdfJavaScriptBlockCollection(PdfCosDictionaryContainer catalog)
        {
            foreach (var kv in PdfNameTree.Read(PdfNameTree.Tree(catalog, "/JavaScript")))
            {
                PdfCosDictionary action = kv.Value as PdfCosDictionary;
                string code = null;
                if (action != null)
                {
                    PdfCosObject jsObj = action["/JS"];
                    if (jsObj is PdfCosString s) code = s.Value;
                    else if (jsObj is PdfCosStream st && st.InternalStream != null)
                    {
                        // The stream is rewound first so an earlier read does not shorten the
                        // result. Latin-1 maps each byte to exactly one char, so the bytes come
                        // through unchanged.
                        st.InternalStream.Position = 0;
                        byte[] b = new byte[st.InternalStream.Length];
                        st.InternalStream.Read(b, 0, b.Length);
                        code = System.Text.Encoding.Latin1.GetString(b);
                    }
                }
                Add(new PdfJavaScriptBlock(kv.Key, code));
            }
        }

        /// <summary>
        /// Linear scan using case-sensitive ==. Returns the first block with that name, or null if
        /// there is none.
        /// </summary>
        public PdfJavaScriptBlock this[string name]
        {
            get { foreach (PdfJavaScriptBlock b in this) if (b.Name == name) return b; return null; }
        }

        /// <summary>
        /// Rebuilds names from the current contents as a flat array that alternates a name string
        /// and a JavaScript action dictionary, the key/value layout of a name tree's /Names array.
        /// Null names or code are written as empty strings.
        /// </summary>
        internal void DeleteBuilder()
        {
            names = new PdfCosArray();
            foreach (PdfJavaScriptBlock b in this)
            {
                names.Add(new PdfCosString(b.Name ?? ""));
                PdfCosDictionary action = new PdfCosDictionary();
                action["/S"] = new PdfCosName("/JavaScript");
                action["/JS"] = new PdfCosString(b.JavaScript ?? "");
                names.Add(action);
            }
        }

        internal PdfCosObject SortCommand => names;
    }
}
