/*
 * Wraps a PDF group dictionary: a new group gets a dictionary with Type Group, an existing
 * dictionary is wrapped as given, and BatchBuildIcon picks the subclass from its S entry.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a Group XObject.
    /// </summary>
    public partial class PdfGroupXObject
    {
        #region Private Fields
        /// <summary>
        /// Group cos dictionary
        /// </summary>
        protected PdfCosDictionary cosGroup;
        #endregion

        internal PdfGroupXObject()
        {
            cosGroup = new PdfCosDictionaryContainer();
            cosGroup[PdfNames.Type] = PdfNames.Group;
        }

        /// <summary>
        /// Keeps the given dictionary itself, so edits through this object change it.
        /// </summary>
        internal PdfGroupXObject(PdfCosDictionary cosDictionary)
        {
            cosGroup = cosDictionary;
        }

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return cosGroup;
            }
        }


        /// <summary>
        /// An S of /Transparency yields a PdfTransparencyGroup; any other or missing S yields a
        /// plain PdfGroupXObject, so the result is never null.
        /// </summary>
        internal static PdfGroupXObject BatchBuildIcon(PdfCosDictionary cosDictionary)
        {
            PdfGroupXObject group = null;
            if (cosDictionary.GetKeyValueAsString(PdfNames.S, "") == "/Transparency")
            {
                group = new PdfTransparencyGroup(cosDictionary);
            }
            else
            {
                group = new PdfGroupXObject(cosDictionary);
            }
            return group;
        }

    }
}
