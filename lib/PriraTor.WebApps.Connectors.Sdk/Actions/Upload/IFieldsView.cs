using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    public interface IFieldsView<T> : IReadOnlyList<T>
    {
        /// <summary>
        /// Items can be found by name as well as by position.
        /// </summary>
        T this[string name] { get; }

        bool Contains(string name);
    }
}
