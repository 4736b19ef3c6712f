/*
 * Internal enum of four members, explicitly numbered 0 through 3.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    internal enum ActivatorInfo
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
    }
}
