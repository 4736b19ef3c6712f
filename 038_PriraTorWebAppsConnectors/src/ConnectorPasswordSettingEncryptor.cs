/*
 * Encrypts connector setting values as part of a transform chain, the reverse of the decryptor.
 * Only Password-editor settings go through the encryption helper; any other editor's value comes
 * back unchanged.
 */
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Encryption;

namespace PriraTor.WebApps.Connectors
{
    public class ConnectorPasswordSettingEncryptor : IConnectorSettingValueTransform
    {
        private readonly IEncryptionHelper _encryptionHelper;

        public ConnectorPasswordSettingEncryptor(IEncryptionHelper encryptionHelper)
        {
            _encryptionHelper = encryptionHelper;
        }

        public string Transform(ISetting definition, string value)
        {
            if (definition.SettingEditor != SettingEditors.Password)
            {
                return value;
            }

            return _encryptionHelper.Encrypt(value);
        }
    }
}
