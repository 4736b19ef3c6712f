/*
 * Pairs one block's data bytes with its error correction bytes.
 */
namespace Mivoza.Pdf.NETStandard
{
    // A pair of data bytes and error correction bytes.
    internal sealed class VectorEditor
    {
        private DriveHelper dataBytes;
        private DriveHelper errorCorrectionBytes;

        /// <summary>
        /// Both references are stored as given, not copied, and the getters return those same
        /// instances.
        /// </summary>
        internal VectorEditor(DriveHelper dataBytes, DriveHelper errorCorrectionBytes)
        {
            this.dataBytes = dataBytes;
            this.errorCorrectionBytes = errorCorrectionBytes;
        }

        internal DriveHelper GetDataBytes()
        {
            return dataBytes;
        }

        internal DriveHelper GetErrorCorrectionBytes()
        {
            return errorCorrectionBytes;
        }
    }
}
