using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using PriraTor.Core;
using PriraTor.Core.StartupAndExit;

/*===========================================================================
  Console Entry Point (DI + Routing)
===========================================================================*/
class Program
{
    static async Task<int> Main(string[] args)
    {
        // Register the CodePages encoding provider to support code page 1252 (Windows-1252)
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        // The provider is registered first because GenerateAppKey calls
        // Encoding.GetEncoding(1252), which on .NET 9 throws unless code-page encodings are
        // registered.
        AssemblyVersionQuery assemblyVersionQuery = new();
        // The key depends on Revision, so a build with a different revision produces a different
        // key.
        var build = assemblyVersionQuery.Version;        

        // determine app identifier from the product name and build revision
        string appId = GenerateAppKey("PriraTor", build.Revision);

        // Delegate to common DI + Routing engine
        return await RoutingConsole.Start(
            args,             // raw args
            appId             // key for internal obfuscation
        );
    }

    /// <summary>
    /// Produce a deterministic 16-character obfuscated key from 2 inputs,
    /// decoded from Windows-1252 bytes.
    /// Ensures no 0x00 appears in the output.
    /// </summary>
    /// <param name="app">Application identifier (case-sensitive).</param>
    /// <param name="build">Build identifier.</param>
    /// <returns>16-char mask, guaranteed to have no embedded 0x00.</returns>
    internal static string GenerateAppKey(string app, int build)
    {
        const int keySize = 16;   // desired key length
        var bytes = new List<byte>();  // we'll build each char from this value

        // An empty app makes the modulo below divide by zero.
        int appLen = app.Length;
        for (int i = 0; i < keySize; i++)
        {
            // Pick two different char positions, wrapping around app.Length
            int idx1 = i % appLen;
            // This mirrors idx1 from the other end. For "PriraTor" at i=0, idx1=0 ('F', 70) and
            // idx2=7 ('o', 111). With build 0 that gives (0+70-16+111)%255 = 165.
            int idx2 = (keySize - 1 - i) % appLen;

            // Core formula: (build + app[idx1] - (16 - i) + app[idx2]) % 255
            int raw = (build + app[idx1] - (keySize - i) + app[idx2]) % 255;

            // Clamp to byte so it always fits current encoding
            byte b = (byte)raw;

            // Avoid 0x00 in the key
            if (b == 0) b = 1;

            // While raw stays non-negative, % 255 keeps it in 0..254, so the byte cast does not
            // wrap and 0xFF never appears.
            bytes.Add(b);
        }
        
        // Use Windows-1252 encoding (code page 1252).
        var enc = Encoding.GetEncoding(1252);

        return enc.GetString(bytes.ToArray());
    }
}
