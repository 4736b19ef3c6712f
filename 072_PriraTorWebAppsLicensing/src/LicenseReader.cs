using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Serilog;

namespace PriraTor.WebApps.Licensing
{
    /// <summary>
    /// Turns a license XML stream into a License whose Valid flag records whether its signature
    /// matched.
    /// </summary>
    public class LicenseReader
    {
        #region Members

        private readonly ISignatureChecker _checker;
        private readonly ILogger _logger;
        /// <summary>
        /// XmlSerializer is costly to build, so one instance is shared by every reader.
        /// </summary>
        private static readonly XmlSerializer Reader = new XmlSerializer(typeof(License));

        #endregion

        /// <summary>
        /// Create with sig
        /// </summary>
        /// <param name="checker">You decide what validation you want, this lib merely reads XML!</param>
        /// <param name="logger"></param>
        public LicenseReader(ISignatureChecker checker, ILogger logger = null)
        {
            _checker = checker;
            _logger = logger ?? Log.ForContext<LicenseReader>();
        }

        /// <summary>
        /// Static factory
        /// </summary>
        /// <param name="key"></param>
        /// <param name="logger"></param>
        /// <returns></returns>
        public static LicenseReader Create(Stream key, ILogger logger = null)
        {
            logger = logger ?? Log.ForContext<LicenseReader>();
            logger.Debug("Static factory creating reader with default checker");
            //also showing how to guard log statements against EXPENSIVE operations if the log level is not enabled
            if (!logger.IsEnabled(Serilog.Events.LogEventLevel.Verbose))
                return new LicenseReader(new SignatureChecker(key), logger);

            // The key is copied so it can be read twice, once for the log and once for the
            // checker.
            using (var copy = new MemoryStream())
            {
                key.CopyTo(copy);
                copy.Position = 0;

                var reader = new StreamReader(copy);
                
                logger.Verbose("Public key:\n{key}", reader.ReadToEnd());
                
                // Rewinding is required, or the checker would read an empty stream after the log
                // read it all.
                copy.Position = 0;

                return new LicenseReader(new SignatureChecker(copy), logger);
            }
        }

        /// <summary>
        /// Read the license XML and verify the license signature.
        /// </summary>
        /// <param name="license">The stream from the license file (XML)</param>
        /// <returns></returns>
        public License Import(Stream license)
        {
            _logger.Information("Importing license");
            using (var copy = new MemoryStream())
            {
                // Copying to a MemoryStream lets the input be any stream, including one that
                // cannot seek.
                license.CopyTo(copy);
                copy.Position = 0;
                var lic = (License)Reader.Deserialize(copy);

                var signature = lic.Signature;
                _logger.Debug("Expecting signature signature {signature}", signature);
                // The signature was computed over the license without its own value, so it must be
                // cleared before reserializing.
                lic.Signature = null;
                bool validity;
                using (var lcopy = new MemoryStream())
                {
                    //reserialize the XML to write out the normalised XML 
                    var settings = new XmlWriterSettings();
                    using (var xmlWriter = XmlWriter.Create(lcopy, settings))
                    {
                        // Empty namespaces stop the serializer adding xmlns attributes, so the
                        // bytes match what was signed.
                        Reader.Serialize(xmlWriter, lic, new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty }));
                        
                        // Serialize leaves the position at the end; rewinding lets the log and the
                        // checker read from the start.
                        lcopy.Position = 0;
                        if (_logger.IsEnabled(Serilog.Events.LogEventLevel.Verbose))
                        {
                            //also showing how to guard log statements against EXPENSIVE operations if the log level is not enabled
                            var reader = new StreamReader(lcopy);
                            var contents = reader.ReadToEnd();
                            _logger.Verbose("Check license: \n{license}", contents);
                            
                            // Rewinding again after logging, otherwise Verify would see no data
                            // and report the license invalid.
                            lcopy.Position = 0;
                        }

                        validity = _checker.Verify(lcopy, signature);
                        if (validity)
                        {
                            _logger.Information("License is valid");
                        }
                        else
                        {
                            _logger.Warning("License failed signature check");
                        }
                    }
                }
                // The original signature is put back so the caller gets the license as it was
                // read.
                lic.Signature = signature;
                lic.Valid = validity;

                return lic;
            }
        }
    }
}
