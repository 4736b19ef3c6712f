/*
 * A store of string values keyed by string, read with Get and written with Set.
 */
namespace PriraTor.Connectors.Sdk.Client
{
    public interface ILocalSettingsStore
    {
        string Get(string key);
        void Set(string key, string value);
    }
}
