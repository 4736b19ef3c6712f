// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.NETStandard
{
    internal partial class ComponentProvider : Mivoza.Pdf.NetStandard.CblcIndexSubTable
    {
        // The AES security handler's block cipher under this name: CBC, one block per call.
        private AesHelper blockCipher;

        internal void DeployDatabase(bool forEncryption, byte[] iv, byte[] key)
        {
            blockCipher = new AesHelper();
            blockCipher.Initialize(forEncryption, iv, key);
        }

        internal int OpenMemory(byte[] input, int inputOffset, byte[] output, int outputOffset)
        {
            blockCipher.Transform(input, inputOffset, output, outputOffset);
            return 16;
        }
    }
}
