/*
 * Holds eight internal integer fields behind an empty constructor; the class has no logic, so each
 * field's meaning comes from the code using it.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal class ConfigSerializer
    {
        internal int captionHandle;
        internal int lastColor;

        internal int filterSet;
        internal int userDataCollection;

        internal int line;
        internal int childWindow;

		internal int lineDisposed;
        internal int syncObjectMap;
		internal int childFilter;

        internal ConfigSerializer()
        {
        }
    }
}
