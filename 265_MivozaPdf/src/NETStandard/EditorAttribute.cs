/*
 * Holds five integer fields that start at zero and carry no behavior.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class EditorAttribute
    {
        internal int captionHandle;
        internal int lastColor;
        internal int filterSet;
        internal int userDataCollection;
        internal int line;
    }
}
