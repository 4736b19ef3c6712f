/*
 * Base class for the row blenders. Each virtual method composites count source pixels onto a
 * destination span under a per-pixel coverage mask. Every body here is empty, so calling a method
 * that a subclass does not override leaves the destination unchanged.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal class ConfigManager : Mivoza.Pdf.Render.NETStandard.EmulatorEventArgs
    {
        public ConfigManager()
        {
        }

        internal virtual void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
            // The seven-argument int form forwards false to the eight-argument form, which is
            // itself empty. A blend class that overrides the seven-argument form bypasses this
            // forwarding entirely.
            Blend32BitRow(destination, destinationOffset, count, source, sourceOffset, coverage, coverageOffset, false);
        }

        internal virtual void Blend32BitRow(int[] destination, int destinationOffset, int count, int[] source, int sourceOffset, byte[] coverage, int coverageOffset, bool syncObjectMap)
        {
        }

        internal virtual void Blend32BitRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
        }

        internal virtual void BlendGray8Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
        }

        internal virtual void BlendGrayAlphaRow(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
        }

        internal virtual void BlendRgb24Row(byte[] destination, int destinationOffset, int count, byte[] source, int sourceOffset, byte[] coverage, int coverageOffset)
        {
        }
    }
}
