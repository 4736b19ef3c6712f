/*
 * Keeps external API endpoint instances in the cached settings of SettingsManager and converts
 * them to and from the administration model. Reads map each cached entry to a new object and
 * decrypt the values of secret settings. Create and Update encrypt secret values before storing
 * them, then call Save(true). Delete only sets the Deleted flag, and GetAll and Get do not filter
 * on that flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.ExternalApi;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Util.Enumerable;

namespace PriraTor.WebApps.ExternalApi.Legacy;

public class ExternalApiEndpointInstanceRepository : IExternalApiEndpointInstanceRepository
{
    private readonly SettingsManager _settingsManager;
    private readonly IEncryptionHelper _encryption;

    public ExternalApiEndpointInstanceRepository(SettingsManager settingsManager, IEncryptionHelper encryption)
    {
        _settingsManager = settingsManager;
        _encryption = encryption;
    }

    public IEnumerable<Administration.ExternalApi.ExternalApiEndpointInstance> GetAll()
        => _settingsManager.Cached.ExternalApis.Instances.Select(mapEndpoint);

    private Administration.ExternalApi.ExternalApiEndpointInstance mapEndpoint(
        Administration.Infrastructure.Models.ExternalApiEndpointInstance endpointInstance) => new()
    {
        Id = endpointInstance.Id,
        Name = endpointInstance.Name,
        Description = endpointInstance.Description,
        Deleted = endpointInstance.Deleted,
        Enabled = endpointInstance.Enabled,
        EndpointId = endpointInstance.EndpointId,
        Settings = mapSettings(endpointInstance.Settings).ToArray()
    };

    /// <summary>
    /// Decrypting direction: secret settings have Value and every entry of Values decrypted, while
    /// non-secret ones are copied. A null Values stays null because of the null-conditional
    /// operator.
    /// </summary>
    private IEnumerable<Administration.ExternalApi.EndpointSetting> mapSettings(
        IEnumerable<Administration.ExternalApi.EndpointSetting> settings) => settings.Select(setting => new
        Administration.ExternalApi.EndpointSetting
        {
            Id = setting.Id,
            Secret = setting.Secret,
            Value = setting.Secret ? _encryption.Decrypt(setting.Value) : setting.Value,
            Values = !setting.Secret ? setting.Values?.ToArray() : setting.Values?.Select(s => _encryption.Decrypt(s)).ToArray(),
        });

    public Administration.ExternalApi.ExternalApiEndpointInstance? Get(Guid id)
    {
        // Returns null when no cached instance has the id, rather than throwing as Update and
        // Delete do.
        if (_settingsManager.Cached.ExternalApis.Instances.FirstOrDefault(i => i.Id == id) is { } instance)
            return mapEndpoint(instance);

        return null;
    }

    public async Task<Guid> Create(Administration.ExternalApi.ExternalApiEndpointInstance instance)
    {
        // The id always comes from here; any Id already set on the incoming instance is ignored.
        var newId = Guid.NewGuid();
        _settingsManager.Cached.ExternalApis.Instances.Add(new()
        {
            Id = newId,
            Name = instance.Name,
            Description = instance.Description,
            Enabled = instance.Enabled,
            EndpointId = instance.EndpointId,
            Settings = mapSettings(instance).ToList(),
        });

        await _settingsManager.Save(true);
        return newId;
    }

    public async Task Update(Administration.ExternalApi.ExternalApiEndpointInstance instance)
    {
        // A missing id throws. EndpointId and Deleted are not copied from the incoming instance,
        // so they keep their stored values.
        if (_settingsManager.Cached.ExternalApis.Instances.FirstOrDefault(i => i.Id == instance.Id) is not { } p)
            throw new InvalidOperationException();

        p.Name = instance.Name;
        p.Description = instance.Description;
        p.Enabled = instance.Enabled;

        var mappedSettings = mapSettings(instance);
        // The stored settings are kept before the property is replaced, so each incoming setting
        // can be matched by Id against its already encrypted stored version. A stored setting
        // whose Id is absent from the incoming list is dropped.
        var oldSettings = p.Settings;
        p.Settings = mappedSettings
            .Select(s =>
            {
                if (oldSettings.FirstOrDefault(setting => setting.Id == s.Id) is not { } oldSetting)
                    return s;

                // A secret setting whose incoming Value is null, or whose Values is empty, is
                // swapped for the stored one when that stored one had data. For example, if
                // setting A was stored with an encrypted Value and arrives with Value null, the
                // stored copy is kept unchanged. Non-secret settings always take the incoming
                // data.
                return s.Secret && ((s.Value == null && oldSetting.Value != null) ||
                                    (s.Values?.Any() == false && oldSetting.Values?.Any() == true))
                    ? oldSetting
                    : s;
            })
            .NonNull()
            .ToList();

        await _settingsManager.Save(true);
    }

    /// <summary>
    /// Encrypting counterpart of the overload above, used before data is written to the settings.
    /// </summary>
    private IEnumerable<Administration.ExternalApi.EndpointSetting> mapSettings(Administration.ExternalApi.ExternalApiEndpointInstance instance) =>
        instance.Settings.Select(setting => new Administration.ExternalApi.EndpointSetting
        {
            Id = setting.Id,
            Values = setting.Secret
                ? setting.Values?.Select(s => _encryption.Encrypt(s)).ToArray()
                : setting.Values?.ToArray(),
            Secret = setting.Secret,
            Value = setting.Secret ? _encryption.Encrypt(setting.Value) : setting.Value,
        });

    public async Task Delete(Guid id)
    {
        if (_settingsManager.Cached.ExternalApis.Instances.FirstOrDefault(p => p.Id == id) is not { } instance)
            throw new InvalidOperationException($"Could not find instance {id}");

        instance.Deleted = true;

        await _settingsManager.Save(true);
    }
}
