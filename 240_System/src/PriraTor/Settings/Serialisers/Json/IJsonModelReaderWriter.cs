/*
 * Declares a key-based settings store that model serialisers read from and write to. Each value
 * type has matching get, save and save-changed overloads, with multi-line, encrypted and removal
 * calls alongside. Nested models go through the generic overloads: they take an
 * IJsonModelSerialiser, whose methods are given this interface in turn, so models can contain
 * models.
 */
using System;
using System.Collections.Generic;
using NodaTime;

namespace PriraTor.Settings.Serialisers.Json
{
    public interface IJsonModelReaderWriter
    {
        /// <summary>
        /// Reports whether key_name is present, apart from any default a getter would be given.
        /// </summary>
        bool SettingExists(String key_name);

        String GetSetting(String key_name, String default_value);
        List<string> GetSetting(String key_name, IList<String> default_value);
        /// <summary>
        /// The StringComparer is passed with the default, for key matching in the returned
        /// dictionary.
        /// </summary>
        Dictionary<string, string> GetSetting(string key_name, IDictionary<string,string> default_value, StringComparer comparer);
        int GetSetting(String key_name, int default_value);
        decimal GetSetting(String key_name, decimal default_value);
        double GetSetting(String key_name, double default_value);
        bool GetSetting(String key_name, bool default_value);
        Guid GetSetting(String key_name, Guid default_value);
        Instant GetSetting(String key_name, Instant default_value);
        /// <summary>
        /// The new() constraint lets an implementation build a fresh TModel for
        /// serialiser.Deserialise, which fills an existing instance instead of returning one.
        /// </summary>
        TModel GetSetting<TModel>(String key_name, TModel default_value, IJsonModelSerialiser<TModel> serialiser) where TModel : new();

        void SaveSetting(String key_name, String value);
        void SaveSetting(String key_name, IList<string> value);
        void SaveSetting(String key_name, IDictionary<string,string> value);
        void SaveSetting(String key_name, int value);
        void SaveSetting(String key_name, decimal value);
        void SaveSetting(String key_name, double value);
        void SaveSetting(String key_name, bool value);
        void SaveSetting(String key_name, Guid value);
        void SaveSetting(string key_name, Instant value);
        /// <summary>
        /// No new() constraint here, since saving starts from an existing model.
        /// </summary>
        void SaveSetting<TModel>(String key_name, TModel value, IJsonModelSerialiser<TModel> serialiser);

        /// <summary>
        /// Each SaveChangedSetting overload gets both the default and the current value, so the two
        /// can be compared.
        /// </summary>
        void SaveChangedSetting(string key_name, String default_value, String value);
        void SaveChangedSetting(string key_name, IList<string> default_values, IList<string> values);
        void SaveChangedSetting(string key_name, IDictionary<string,string> default_values, IDictionary<string,string> values);
        void SaveChangedSetting(string key_name, int default_value, int key_value);
        void SaveChangedSetting(string key_name, decimal default_value, decimal value);
        void SaveChangedSetting(string key_name, double default_value, double value);
        void SaveChangedSetting(string key_name, bool default_value, bool value);
        void SaveChangedSetting(string key_name, Guid default_value, Guid value);
        void SaveChangedSetting(string key_name, Instant default_value, Instant value);
        void SaveChangedSetting<TModel>(String key_name, TModel default_value, TModel value, IJsonModelSerialiser<TModel> serialiser);

        /// <summary>
        /// Multi-line strings have their own get and save pair, separate from the plain string
        /// overloads.
        /// </summary>
        String GetMultiLineSetting(String key_name, String default_value);
        void SaveMultiLineSetting(String key_name, String value);

        void SaveChangedMultiLineSetting(string key_name, String default_value, String value);

        /// <summary>
        /// Encryption is offered only for string settings.
        /// </summary>
        String GetEncryptedSetting(String key_name, String default_value);
        void SaveEncryptedSetting(string key_name, String value);
        void SaveChangedEncryptedSetting(string key_name, String default_value, String value);

        void RemoveSetting(string key_name);
    }
}
