/*
 * Collects bytes in a fixed 65536-byte array and writes them to a stream on demand. A caller fills
 * addressPosition directly, using activeSyncObject as its cursor. It then copies that cursor into
 * previousValues before calling FlushPending, which writes exactly previousValues bytes and resets
 * both counters to zero.
 */
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Represents a compression manager.
    /// </summary>
    internal class RegistryFactory
    {
        /// <summary>
        /// Represents an internal data buffer.
        /// </summary>
        internal byte[] addressPosition;
        /// <summary>
        /// Represents the size of the pending buffer.
        /// </summary>
        internal int activeWrapper;
        /// <summary>
        /// Represents next index in the pending buffer.
        /// </summary>
        internal int activeSyncObject;
        /// <summary>
        /// Represents a number of pending bytes in the buffer.
        /// </summary>
        internal int previousValues;
        private System.IO.Stream outputStream;

        /// <summary>
        /// Creates a new instance of the <see cref="RegistryFactory"/> class.
        /// </summary>
        /// <param name="outputStream">A <see cref="System.IO.Stream"/> instance.</param>
        internal RegistryFactory(System.IO.Stream outputStream)
        {
            this.outputStream = outputStream;
            // The capacity is kept in activeWrapper so that users of the buffer can compute their
            // headroom from it.
            this.activeWrapper = 0x00010000;
            this.addressPosition = new byte[this.activeWrapper];
            this.activeSyncObject = 0;
            this.previousValues = 0;
        }

        /// <summary>
        /// Flushes pending data to the output writer.
        /// </summary>
        internal bool FlushPending()
        {
            // With nothing pending, the stream is not touched; the method returns true in every
            // case.
            if (this.previousValues > 0)
            {
                this.outputStream.Write(this.addressPosition, 0, this.previousValues);
                this.previousValues = 0;
                this.activeSyncObject = 0;
            }

            return true;
        }
    }
}
