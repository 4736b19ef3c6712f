/*
 * Enum of five members numbered 0 through 4, internal by default.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    enum SymbolStream
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
        handlerLength = 4,
    }
}
