/*
 * Internal enum of three members numbered 0, 1 and 2.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    internal enum EditorAttribute
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
    }
}
