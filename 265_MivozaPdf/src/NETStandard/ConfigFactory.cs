// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.NETStandard
{
    /// <summary>AES in ECB mode, one 16-byte block per call (the 256-bit handler's /Perms entry).</summary>
    public partial class ConfigFactory
    {
        private bool forEncryption;
        private byte[] key;

        internal void ConnectPackage(bool forEncryption, byte[] key)
        {
            this.forEncryption = forEncryption;
            this.key = key;
        }

        internal int AddWindow(byte[] input, int inputOffset, byte[] output, int outputOffset)
        {
            // A CBC chain that starts from a zero vector is ECB for its first block.
            var blockCipher = new AesHelper();
            blockCipher.Initialize(forEncryption, new byte[16], key);
            blockCipher.Transform(input, inputOffset, output, outputOffset);
            return 16;
        }
    }
}
