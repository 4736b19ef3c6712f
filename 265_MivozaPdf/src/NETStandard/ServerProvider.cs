// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.NETStandard
{
    /// <summary>Hands out the initialization vectors of the AES security handler.</summary>
    public partial class ServerProvider
    {
        // Each string or stream gets a vector of its own; the caller's fresh random bytes are it.
        internal byte[] HidePackage(byte[] initializationVector) => (byte[])initializationVector.Clone();
    }
}
