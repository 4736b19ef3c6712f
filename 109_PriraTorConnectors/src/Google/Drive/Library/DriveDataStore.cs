/*
 * An in-memory IDataStore for the Google API library that keeps one dictionary per value type,
 * keyed by the type's name. Everything is lost when the instance goes away. Every operation
 * completes synchronously and returns an already finished task.
 */
using Google.Apis.Util.Store;

namespace PriraTor.Connectors.Google.Drive.Library
{
    public class DriveDataStore : IDataStore
    {
        readonly Dictionary<string, object> _stores;

        public DriveDataStore()
        {
            _stores = new Dictionary<string, object>();
        }

        /// <summary>
        /// Creates the per-type dictionary on first use. Callers always pass typeof(T).ToString()
        /// as the name, so the cast back to Dictionary&lt;string, T&gt; matches what was added.
        /// </summary>
        private Dictionary<string, T> GetStore<T>(string name)
        {
            if (!_stores.ContainsKey(name))
            {
                _stores.Add(name, new Dictionary<string, T>());
            }

            return (_stores[name] as Dictionary<string, T>);
        }

        public Task ClearAsync()
        {
            _stores.Clear();
            return Task.CompletedTask;
        }

        public Task DeleteAsync<T>(string key)
        {
            var store = GetStore<T>(typeof(T).ToString());
            if (store.ContainsKey(key))
            {
                store.Remove(key);
            }

            return Task.CompletedTask;
        }

        public Task<T> GetAsync<T>(string key)
        {
            var store = GetStore<T>(typeof(T).ToString());
            // A missing key returns default(T), such as null for reference types, rather than
            // throwing.
            store.TryGetValue(key, out T value);

            return Task.FromResult(value);
        }

        public Task StoreAsync<T>(string key, T value)
        {
            var store = GetStore<T>(typeof(T).ToString());
            store[key] = value;

            return Task.CompletedTask;
        }
    }
}
