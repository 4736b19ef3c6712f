using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Core
{
    /// <summary>
    /// A connector's settings, reachable by index, by id or in order.
    /// </summary>
    public interface ISettingCollectionBase<TSetting> : IEnumerable<TSetting>
        where TSetting : ISettingBase
    {
        int Count { get; }
        TSetting this[int index] { get; }
        TSetting this[string id] { get; }
        bool Contains(string id);
        int IndexOf(string id);
    }
}
