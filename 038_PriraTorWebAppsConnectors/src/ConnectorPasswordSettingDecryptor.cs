/*
 * Decrypts connector setting values as part of a transform chain. Only settings whose editor is
 * Password go through the encryption helper; values of every other editor are returned exactly as
 * given.
 */
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Encryption;

namespace PriraTor.WebApps.Connectors
{
    public class ConnectorPasswordSettingDecryptor : IConnectorSettingValueTransform
    {
        private readonly IEncryptionHelper _encryptionHelper;

        public ConnectorPasswordSettingDecryptor(IEncryptionHelper encryptionHelper)
        {
            _encryptionHelper = encryptionHelper;
        }

        public string Transform(ISetting definition, string value)
        {
            if (definition.SettingEditor != SettingEditors.Password)
            {
                return value;
            }

            return _encryptionHelper.Decrypt(value);
        }
    }
}
