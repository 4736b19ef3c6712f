/*
 * PNG chunk type names packed as big-endian 32-bit integers, so ImageSet can switch directly on
 * the chunk types it reads.
 */
namespace Mivoza.Pdf.NETStandard
{
    class TemplateStream
    {
        internal const int addressPosition = 0x49484452; // IHDR
        internal const int activeWrapper = 0x504C5445; // PLTE
        internal const int activeSyncObject = 0x49444154; // IDAT
        internal const int previousValues = 0x49454E44; // IEND
        internal const int handlerLength = 0x74524E53; // tRNS
    }
}
