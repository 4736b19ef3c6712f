/*
 * Read-only list of settings that can also be indexed, tested for and located by string id.
 */
using System.Collections.Generic;

namespace PriraTor.Core.Integrations;

public interface IIntegrationSettings : IReadOnlyList<IIntegrationSetting>
{
    IIntegrationSetting this[string id] { get; }

    bool Contains(string id);

    int IndexOf(string id);
}
