using System;
using System.IO;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Serilog;

namespace PriraTor.WebApps.Licensing
{
    /// <summary>
    /// Checks SHA-256 with RSA signatures against a public key.
    /// </summary>
    public class SignatureChecker : ISignatureChecker
    {
        private readonly ILogger _logger;

        #region Members

        /// <summary>
        /// Any change here must match the algorithm used to sign licenses, or every license fails.
        /// </summary>
        private const string CheckAlg = "SHA-256withRSA";

        private RsaKeyParameters _key;

        #endregion

        /// <summary>
        /// Construct Signature thing
        /// </summary>
        /// <param name="key"></param>
        /// <param name="logger"></param>
        public SignatureChecker(Stream key, ILogger logger = null)
        {
            _logger = logger ?? Log.ForContext<SignatureChecker>();
            loadKey(key);
        }

        /// <summary>
        /// Load the key using bouncy castles PemReader.
        /// </summary>
        /// <param name="key">in PEM format - please don't forget '-----BEGIN PUBLIC KEY-----' header and '-----END PUBLIC KEY-----' footer</param>
        private void loadKey(Stream key)
        {
            _logger.Debug("Loading key");
            using (var reader = new StreamReader(key))
            {
                object obj = new PemReader(reader).ReadObject();
                // Throws InvalidCastException if the PEM holds something other than an RSA public
                // key.
                _key = (RsaKeyParameters)obj;
            }

            _logger.Verbose("Loaded: {@key}", _key);
        }

        /// <summary>
        /// Verify the Base64 encoded signature of the data against the loaded public key.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="signature"></param>
        /// <returns></returns>
        public bool Verify(Stream data, string signature)
        {
            using (var copy = new MemoryStream())
            {
                data.CopyTo(copy);
                copy.Position = 0;
                _logger.Debug("Verifying signature with algorithm: {alg}", CheckAlg);
                var checker = SignerUtilities.GetSigner(CheckAlg);

                // False means verify mode, which takes a public key rather than a private one.
                checker.Init(false, _key);
                // The cast limits data to int range; larger streams would not fit a MemoryStream
                // array anyway.
                checker.BlockUpdate(copy.ToArray(), 0, (int)copy.Length);

                _logger.Debug("Signature to verify: {signature}", signature);
                // Malformed Base64 throws FormatException instead of returning false.
                return checker.VerifySignature(Convert.FromBase64String(signature));
            }
        }
    }
}
