using PriraTor.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Generic collection type for primary configuration objects that allows these objects to be references
    /// indexed by Name or Uid (these lookups are case invariant). 
    /// 
    /// This collection can be used for child objects when the plugin is a parent providing additional non-configuration functionality.
    /// </summary>
    /// <typeparam name="T">The type of object being stored - must be IPrimaryConfigurationObject</typeparam>
    public class PrimaryConfigurationCollection<T> : IList<T> where T : class, IPrimaryConfigurationObject<T>
    {
        // use list for order (no concept of removal/insertion with dictionaries)
        private List<T> _items = new List<T>();
        /// <summary>
        /// Uids use invariant-culture case-insensitive keys, while names use the separate
        /// CaseInsensitiveDictionary.
        /// </summary>
        private InvariantCaseInsensitiveDictionary<T> _uidDictionary = new InvariantCaseInsensitiveDictionary<T>();
        private CaseInsensitiveDictionary<T> _nameDictionary = new CaseInsensitiveDictionary<T>();

        public int Count { get { return _items.Count; } }
        public bool IsReadOnly => ((IList<T>)_items).IsReadOnly;

        /// <summary>
        /// Setting by index replaces the list entry and updates the name and uid dictionaries;
        /// if the new item cannot be added, the old item is put back.
        /// </summary>
        public T this[int index]
        {
            get => _items[index];
            set
            {
                var old_item = _items[index];
                RemoveAt(index);
                try
                {
                    Insert(index, value);
                }
                catch
                {
                    Insert(index, old_item);
                    throw;
                }
            }
        }

        /// <summary>
        /// Indexer property that does a case-insensitive index look up for the object.
        /// Useful for finding "the proxy server" without having to know the Uid, or to use
        /// a static string identifier in one or two speific use cases.
        /// </summary>
        /// <param name="name">The case-insensitive item name</param>
        public T this[string name] => _nameDictionary[name];

        /// <summary>
        /// Indexer property to look up the case-invariant (non system culture sensitive, non-case sensitive) uid 
        /// </summary>
        /// <param name="uid">The invariant lookup key to find the object with defined Uid property</param>
        public T ItemByUid(string uid) => _uidDictionary[uid];

        /// <summary>
        /// Perform a case-insensitive name lookup for the item
        /// </summary>
        /// <param name="name">The item name lookup key</param>
        /// <param name="item"> The item (NOTE: this value will be null if false is returned</param>
        /// <returns>True when the item is found, false otherwise</returns>
        public bool TryGetByName(string name, out T item) => _nameDictionary.TryGetValue(name, out item);

        /// <summary>
        /// Perform a case-insensitive uid lookup for the item.
        /// </summary>
        /// <param name="uid">The item uid lookup key</param>
        /// <param name="item"> The item (NOTE: this value will be null if false is returned</param>
        /// <returns>True when the item is found, false otherwise</returns>
        public bool TryGetByUid(string uid, out T item) => _uidDictionary.TryGetValue(uid, out item);

        /// <summary>
        /// Perform a case-insensitive name lookup for the item
        /// </summary>
        /// <param name="name">The item name lookup key</param>
        /// <returns>The item with matching name, null if not found</returns>
        public T ItemOrNullByName(string name) => _nameDictionary.TryGetValue(name, out T item) ? item : null;

        /// <summary>
        /// Perform a case-insensitive uid lookup for the item
        /// </summary>
        /// <param name="uid">The uid item lookup key</param>
        /// <returns>The item with matching uid, null if not found</returns>
        public T ItemOrNullByUid(string uid) => _uidDictionary.TryGetValue(uid, out T item) ? item : null;

        /// <summary>
        /// Perform a case-insentive name or uid lookup for an item (with preference for looking up by uid first)
        /// </summary>
        /// <param name="named_reference">The named reference that contains name/uid to lookup</param>
        /// <returns>The item with matching uid or name, null if not found</returns>
        public T ItemOrNullByNamedReference(NamedObjectReference<T> named_reference)
        {
            // Uid is preferred because names can be renamed, while the uid lookup still finds the
            // item after a rename.
            var item = ItemOrNullByUid(named_reference.Uid);

            // if not found by uid, try by name
            if (item == null)
            {
                item = ItemOrNullByName(named_reference.Name);
            }

            return item;
        }

        public bool ContainsName(string name) => _nameDictionary.ContainsKey(name);

        public bool ContainsUid(string uid) => _uidDictionary.ContainsKey(uid);

        public IEnumerable<string> Names => _nameDictionary.Keys;

        public IEnumerable<string> Uids => _uidDictionary.Keys;


        /// <summary>
        /// Adds the item specified - performing validation that the item has a valid Name and unique Uid
        /// </summary>
        /// <param name="item">The object to add</param>
        /// <exception cref="ArgumentException">Thrown when the item or its Meta object is null</exception> 
        public void Add(T item)
        {
            // Items with empty Name or Uid are accepted but are not indexed under that key.
            if (item == null)
            {
                throw new ArgumentException($"Can't add null item of type {typeof(T).Name}");
            }

            if (item.Meta == null)
            {
                throw new ArgumentException($"Can't add item of type {typeof(T).Name} with null Meta object (Name is '{item.Name}')");
            }

            // Flags record which dictionaries were filled so a duplicate key or list failure
            // undoes only those additions, keeping list and dictionaries consistent.
            bool added_name = false;
            bool added_uid = false;

            try
            {
                if (!string.IsNullOrEmpty(item.Name))
                {
                    _nameDictionary.Add(item.Name, item);
                    added_name = true;
                }

                if (!string.IsNullOrEmpty(item.Meta.Uid))
                {
                    _uidDictionary.Add(item.Meta.Uid, item);
                    added_uid = true;
                }

                _items.Add(item);
            }
            catch
            {
                if (added_name)
                {
                    _nameDictionary.Remove(item.Name);
                }
                if (added_uid)
                {
                    _uidDictionary.Remove(item.Meta.Uid);
                }
                throw;
            }
        }
        
        /// <summary>
        /// Every item is attempted; failures are collected and thrown together, so valid items stay
        /// added even when the call throws.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            List<Exception> exceptions = new List<Exception>();

            foreach (var i in items)
            {
                try
                {
                    Add(i);
                }
                catch (Exception e)
                {
                    exceptions.Add(e);
                }
            }

            if (exceptions.Count > 0)
            {
                throw new AggregateException(string.Format("{0} Exceptions thrown while adding items of type {1}", exceptions.Count, typeof(T).Name), exceptions);
            }
        }

        public int IndexOf(T item) => _items.IndexOf(item);

        public void Insert(int index, T item)
        {
            if (item == null)
            {
                throw new ArgumentException($"Can't insert null item of type {typeof(T).Name}");
            }
            if (item.Meta == null)
            {
                throw new ArgumentException($"Can't add item of type {typeof(T).Name} with null Meta object");
            }

            bool added_name = false;
            bool added_uid = false;

            try
            {
                if (!string.IsNullOrEmpty(item.Name))
                {
                    _nameDictionary.Add(item.Name, item);
                    added_name = true;
                }
                if (!string.IsNullOrEmpty(item.Meta.Uid))
                {
                    _uidDictionary.Add(item.Meta.Uid, item);
                    added_uid = true;
                }

                _items.Insert(index, item);
            }
            catch
            {
                if (added_name)
                {
                    _nameDictionary.Remove(item.Name);

                }
                if (added_uid)
                {
                    _uidDictionary.Remove(item.Meta.Uid);
                }
                throw;
            }
        }

        public void RemoveAt(int index)
        {
            // Throws ArgumentOutOfRangeException before any dictionary is touched, so a bad index
            // leaves the collection unchanged.
            var item = _items[index];

            bool removed_name = false;
            bool removed_uid = false;

            try
            {
                if (!string.IsNullOrEmpty(item.Name))
                {
                    removed_name = _nameDictionary.Remove(item.Name);
                }
                if (!string.IsNullOrEmpty(item.Meta.Uid))
                {
                    removed_uid = _uidDictionary.Remove(item.Meta.Uid);
                }

                // On failure the catch puts back the dictionary entries removed above.
                _items.RemoveAt(index);
            }
            catch
            {
                if (removed_name)
                {
                    _nameDictionary.Add(item.Name, item);
                }
                if (removed_uid)
                {
                    _uidDictionary.Add(item.Meta.Uid, item);
                }
                throw;
            }
        }

        public void Clear()
        {
            _nameDictionary.Clear();
            _uidDictionary.Clear();
            _items.Clear();
        }

        public bool Contains(T item) => _items.Contains(item);

        public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

        /// <summary>
        /// ItemByUid throws when the uid is unknown, and matching is by uid so a clone can remove
        /// the stored original.
        /// </summary>
        public bool RemoveMatching(T item_copy) => Remove(ItemByUid(item_copy.Meta.Uid));

        public bool RemoveMatchingUid(string uid) => Remove(ItemByUid(uid));

        public bool Remove(T item)
        {
            if (item == null)
            {
                throw new ArgumentException($"Can't remove null item of type {typeof(T).Name}");
            }
            if (item.Meta == null)
            {
                throw new ArgumentException($"Can't remove item of type {typeof(T).Name} with null Meta object");
            }

            T stored_by_name = null;
            T stored_by_uid = null;
            bool removed_name = false;
            bool removed_uid = false;
            
            try
            {
                if (!string.IsNullOrEmpty(item.Name))
                {
                    removed_name = _nameDictionary.Remove(item.Name, out stored_by_name);
                }

                if (!string.IsNullOrEmpty(item.Meta.Uid))
                {
                    removed_uid = _uidDictionary.Remove(item.Meta.Uid, out stored_by_uid);
                }

                // List removal uses reference equality unless T overrides Equals, so a clone fails
                // here and the dictionary entries are restored.
                if (_items.Remove(item))
                {
                    return true;
                }

                // if the operation fails from here, roll back to ensure data exists on the item and in the dictionary
                throw new ArgumentException($"{typeof(T).Name} with name '{item.Name}' and uid '{item.Meta.Uid}' does not exist in this collection (maybe it's a clone)", nameof(item));
            }
            catch
            {
                if (removed_name)
                {
                    _nameDictionary.Add(item.Name, stored_by_name);
                }
                if (removed_uid)
                {
                    _uidDictionary.Add(item.Meta.Uid, stored_by_uid);
                }
                throw;
            }
        }

        /// <summary>
        /// Throws if old_name is not present, since the name indexer does not return null.
        /// </summary>
        public T UpdateName(string old_name, string new_name)
        {
            return UpdateName(this[old_name], new_name);
        }

        public T UpdateName(T item, string new_name)
        {
            if (item == null)
            {
                throw new ArgumentException($"Can't rename name on null item of type {typeof(T).Name}");
            }
            if (item.Meta == null)
            {
                throw new ArgumentException($"Can't rename name on item of type {typeof(T).Name} with null Meta object");
            }

            bool removed_name = false;
            // The old name is removed before renaming so that the new key can be added; on a
            // duplicate new name both the name and the entry are restored.
            var old_name = item.Name;

            if (!string.IsNullOrEmpty(item.Name))
            {
                removed_name = _nameDictionary.Remove(item.Name);               
            }

            try
            {
                item.Name = new_name;

                if (!string.IsNullOrEmpty(item.Name))
                {
                    _nameDictionary.Add(item.Name, item);
                }

                return item;
            }
            catch
            {
                // rollback (assume rollback can't fail)
                item.Name = old_name;

                if (removed_name)
                {
                    _nameDictionary.Add(item.Name, item);
                }
                throw;
            }
        }

        public void UpdateUid(T item, string new_uid)
        {
            if (item == null)
            {
                throw new ArgumentException($"Can't rename uid on null item of type {typeof(T).Name}");
            }
            if (item.Meta == null)
            {
                throw new ArgumentException($"Can't rename uid on item of type {typeof(T).Name} with null Meta object");
            }

            bool removed_uid = false;
            var old_uid = item.Meta.Uid;
           
            if (!string.IsNullOrEmpty(old_uid))
            {
                removed_uid = _uidDictionary.Remove(old_uid);
            }

            try
            {                               
                // Mutates the item's own Meta, so the uid change is visible to every holder of
                // this item.
                item.Meta.Uid = new_uid;

                if (!string.IsNullOrEmpty(item.Meta.Uid))
                {
                    _uidDictionary.Add(item.Meta.Uid, item);
                }
            }
            catch
            {
                item.Meta.Uid = old_uid;

                if (removed_uid)
                {
                    _uidDictionary.Add(item.Meta.Uid, item);
                }
                throw;
            }
        }

        /// <summary>
        /// Replace the item in the collection with the same Uid as the new_item.
        /// Warning: does not follow references - will cause errors if other objects reference an element and that element is replaced in the collection.
        /// </summary>
        public void ReplaceItemWithSameUid(T new_item)
        {
            // Replacement is remove then add, so the new item moves to the end of the list order.
            ReplaceItemByUid(new_item.Meta.Uid, new_item);
        }

        public void ReplaceWithClone(T item_copy)
        {
            // Stores a clone so the caller's copy stays detached from the collection.
            ReplaceItemByUid(item_copy.Meta.Uid, item_copy.DeepClone());
            
        }        

        public void ReplaceItem(T old_item, T new_item)
        {
            // If Add fails after Remove, the old item is put back at its former position.
            var old_index = IndexOf(old_item);
            Remove(old_item);
            try
            {
                Add(new_item);
            }
            catch
            {
                Insert(old_index, old_item);
                throw;
            }
        }

        public void ReplaceItemByUid(string old_uid, T new_item)
        {
            var old_item = this.ItemByUid(old_uid);

            ReplaceItem(old_item, new_item);
        }

        public void ReplaceItemByName(string old_name, T new_item)
        {
            var old_item = this[old_name];

            ReplaceItem(old_item, new_item);
        }

        public PrimaryConfigurationCollection<T> DeepClone()
        {
            // Dictionaries are rebuilt rather than shared so the clone's lookups point at the
            // cloned items.
            var clone = (PrimaryConfigurationCollection<T>)this.MemberwiseClone();

            clone._nameDictionary = new CaseInsensitiveDictionary<T>();
            clone._uidDictionary = new InvariantCaseInsensitiveDictionary<T>();

            // clone the item copy, and also ensure the dictionaries have correct references
            clone._items = _items.Select(item => item.DeepClone()).ToList();
            clone._items.ForEach(item =>
            {
                if (!string.IsNullOrEmpty(item.Name))
                {
                    // The indexer assignment overwrites instead of throwing, so a duplicate key in
                    // the clone keeps the later item.
                    clone._nameDictionary[item.Name] = item;
                }
                if (!string.IsNullOrEmpty(item.Meta.Uid))
                {
                    clone._uidDictionary[item.Meta.Uid] = item;
                }
            });

            return clone;
        }

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _items.GetEnumerator();

        public IEnumerable<NamedObjectReference<T>> ToNamedReferences()
        {
            // Lazy sequence; it reflects the collection's contents when it is enumerated.
            return this.Select(r => r.ToNamedReference());
        }
    }
}
