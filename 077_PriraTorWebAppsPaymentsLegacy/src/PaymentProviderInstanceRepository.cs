/*
 * Stores payment provider instances in the settings manager's cached settings and converts between
 * that stored form and the administration model. Reads go through mapProvider and the first
 * mapSettings overload, which decrypt secret values. Writes go through the second overload, which
 * encrypts secret values and base64-encodes encoded ones. Create, Update and Delete each change
 * the cached list in place and then call Save(true) to persist it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Util.Enumerable;

namespace PriraTor.WebApps.Payments.Legacy
{
    public class PaymentProviderInstanceRepository : Administration.Payments.IPaymentProviderInstanceRepository
    {
        private readonly Administration.Infrastructure.SettingsManager _settingsManager;
        private readonly Encryption.IEncryptionHelper _encryption;

        public PaymentProviderInstanceRepository(SettingsManager settingsManager, Encryption.IEncryptionHelper encryption)
        {
            _settingsManager = settingsManager;
            _encryption = encryption;
        }

        /// <summary>
        /// Returns every stored instance, including ones marked Deleted, because no filter is
        /// applied. The mapping is lazy and runs again on each enumeration.
        /// </summary>
        public IEnumerable<Administration.Payments.PaymentProviderInstance> GetAll()
        {
            return _settingsManager.Cached.Payments.Instances.Select(mapProvider);
        }

        private Administration.Payments.PaymentProviderInstance mapProvider(Administration.Infrastructure.Models.PaymentProviderInstance providerInstance)
        {
            return new Administration.Payments.PaymentProviderInstance()
            {
                Id = providerInstance.Id,
                Name = providerInstance.Name,
                Description = providerInstance.Description,
                Deleted = providerInstance.Deleted,
                Enabled = providerInstance.Enabled,
                ProviderId = providerInstance.ProviderId,
                Settings = mapSettings(providerInstance.Settings).ToArray()
            };
        }

        /// <summary>
        /// This is the read-side mapping. Only secret settings are decrypted, so settings marked
        /// Encoded come back in their stored base64 form.
        /// </summary>
        private IEnumerable<Administration.Payments.ProviderSetting> mapSettings(IEnumerable<Administration.Payments.ProviderSetting> settings)
        {
            return settings.Select(setting => new Administration.Payments.ProviderSetting()
            {
                Id = setting.Id,
                Secret = setting.Secret,
                Value = setting.Secret ? _encryption.Decrypt(setting.Value) : setting.Value,
                Values = setting.Secret ? setting.Values?.Select(s => _encryption.Decrypt(s)).ToArray() : setting.Values?.ToArray(),
                Encoded = setting.Encoded
            });
        }

        /// <summary>
        /// Returns null when no instance has the id, whereas Update and Delete throw.
        /// </summary>
        public Administration.Payments.PaymentProviderInstance Get(Guid id)
        {
            var provider = _settingsManager.Cached.Payments.Instances.FirstOrDefault(i => i.Id == id);
            if (provider != null)
                return mapProvider(provider);
            return null;
        }

        public async Task<Guid> Create(Administration.Payments.PaymentProviderInstance instance)
        {
            // The id is generated here, so any Id on the incoming instance is ignored, and Deleted
            // keeps its default.
            Guid newId = Guid.NewGuid();
            _settingsManager.Cached.Payments.Instances.Add(new Administration.Infrastructure.Models.PaymentProviderInstance()
            {
                Id = newId,
                Name = instance.Name,
                Description = instance.Description,
                Enabled = instance.Enabled,
                ProviderId = instance.ProviderId,
                Settings = mapSettings(instance).ToList()
            });
            await _settingsManager.Save(true);
            return newId;
        }

        public async Task Update(Administration.Payments.PaymentProviderInstance instance)
        {
            var provider = _settingsManager.Cached.Payments.Instances.FirstOrDefault(i => i.Id == instance.Id);
            if (provider == null)
                throw new InvalidOperationException();

            // Only name, description, enabled state and settings are updated. ProviderId and
            // Deleted keep their stored values.
            provider.Name = instance.Name;
            provider.Description = instance.Description;
            provider.Enabled = instance.Enabled;
            var newSettings = mapSettings(instance);
            // The old list is captured before the assignment below replaces provider.Settings.
            // ToList then runs every lookup against this old list.
            var oldSettings = provider.Settings;
            // For example, an incoming secret setting with Value "" and Values null keeps its
            // stored setting. If no stored setting has that Id, null comes back and NonNull drops
            // it, so a blank new secret is not saved. The Value test reads the raw incoming
            // setting because s.Value already holds the encrypted form. The emptiness test on
            // s.Values still works because encryption keeps the element count.
            provider.Settings = newSettings.Select(s =>
            {
                // Settings are matched by Id, and oldSetting is null when there is no match.
                var oldSetting = oldSettings.FirstOrDefault(setting => setting.Id == s.Id);
                // Secret values are never sent back in update calls, so a secret setting with no
                // Values and no Value counts as "not sent" and keeps the stored setting.
                if (s.Secret && s.Values?.Any() != true
                    && string.IsNullOrEmpty(instance.Settings.FirstOrDefault(i => i.Id == s.Id)?.Value))
                {
                    // We don't receive secret values in update calls - only non-secret values will be continue to be included (they will be read-only in the UI).
                    // If no secret values were provided in the update, update the setting to have our existing value.
                    return oldSetting;
                }
                return s;
            }).NonNull().ToList();
            await _settingsManager.Save(true);
        }

        /// <summary>
        /// This is the write-side mapping, which turns an incoming instance into the stored form.
        /// It is lazy, so callers materialize it with ToList.
        /// </summary>
        private IEnumerable<Administration.Payments.ProviderSetting> mapSettings(Administration.Payments.PaymentProviderInstance instance)
        {
            return instance.Settings.Select(setting =>
            {
                string? value = null;
                string[]? values = null;
                if (setting.Secret)
                {
                    // Encrypt all secret values
                    value = _encryption.Encrypt(setting.Value);
                    values = setting.Values?.Select(s => _encryption.Encrypt(s)).ToArray();
                }
                else if (setting.Encoded)
                {
                    // Base64 encode non-secret values that are deemed "encoded"
                    if (setting.Value != null)
                        value = Util.Encoding.Base64Helpers.ToBase64(setting.Value);
                    // Values is encoded even when Value is null, and a null Values stays null.
                    values = setting.Values?.Select(s => Util.Encoding.Base64Helpers.ToBase64(s)).ToArray();
                }
                else
                {
                    // Non secret, non encoded values are passed through "as is"
                    value = setting.Value;
                    values = setting.Values?.ToArray();
                }
                return new Administration.Payments.ProviderSetting()
                {
                    Id = setting.Id,
                    Secret = setting.Secret,
                    Encoded = setting.Encoded,
                    Value = value,
                    Values = values,
                };
            });
        }

        /// <summary>
        /// This is a soft delete: the instance stays in the list with Deleted set, so Get and
        /// GetAll still return it.
        /// </summary>
        public async Task Delete(Guid id)
        {
            var provider = _settingsManager.Cached.Payments.Instances.FirstOrDefault(p => p.Id == id);
            if (provider == null)
                throw new InvalidOperationException($"Could not find instance {id}");
            provider.Deleted = true;
            await _settingsManager.Save(true);
        }
    }
}
