/*
 * Converts objects to and from "{Name=value}" placeholder strings by reflection and uses them to
 * keep connection profiles, per-form settings and search query objects in the plugin's global
 * settings store. Saving a profile goes through GetConnProfileSettingString; loading goes back
 * through CreateDictionaryFromPlaceholders and SetObjectValues, the same path that
 * CreateObjectFromQueryString and CreateScriptObjectFromQueryString use for query text. Display
 * formats such as "{Name} - {City}" are split by GetPlaceholderSeparatorDict and filled by
 * ReplacePlaceholders through GetPropValueAsString. Search helpers read MappingAttribute data from
 * model properties, and the remaining helpers evaluate C# scripts and XML-serialize values. All
 * settings and logging go through the shared static Plugin.Connection.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using ValsaRo.Library.Models;
using ValsaRo.Library.Interfaces;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using ValsaRo.PriratorPluginUtils;
using ValsaRo.Properties;

namespace ValsaRo.Library
{
    public static class BcPluginFunctions
    {
        public static List<BcConnProfile> GetBcConnectionProfiles()
        {
            // The sentinel is both the default when nothing is stored and the entry
            // SaveBcConnectionProfiles writes for an empty list; the loop skips it, so either case
            // yields an empty list.
            var default_arr_setting = new string[] { "E_M_P_T_Y" };
            var bc_connection_profiles_str_arr = Plugin.Connection.Settings.GetArraySetting(SettingStores.PluginGlobal, SettingsName.LanlaRioDatabases.ToString(), default_arr_setting);
            var profiles = new List<BcConnProfile>();
            foreach (string conn_string in bc_connection_profiles_str_arr)
            {
                if (string.IsNullOrEmpty(conn_string) || conn_string == "E_M_P_T_Y")
                    continue;

                // An entry such as "{Name=Prod}{Server=db1}" becomes a name/value dictionary and
                // then property values; unknown names are logged and skipped by SetObjectValues,
                // so a profile may come back partly filled.
                var profile = CreateObjectFromDictionary<BcConnProfile>(BcPluginFunctions.CreateDictionaryFromPlaceholders(conn_string));

                profiles.Add(profile);
            }
            return profiles;
        }

        /// <summary>
        /// Writes each property as "{Name=value}", with any "}" in the value doubled, so that
        /// CreateDictionaryFromPlaceholders can read it back; a null value is written as empty text.
        /// </summary>
        private static string GetConnProfileSettingString(BcConnProfile bc_conn_profile)
        {
            var return_str = "";
            foreach (var prop in bc_conn_profile.GetType().GetProperties())
            {
                return_str += "{" + prop.Name + "=" + prop.GetValue(bc_conn_profile)?.ToString()?.Replace("}", "}}") + "}";
            }
            return return_str;
        }

        public static void SaveBcConnectionProfiles(List<BcConnProfile> databases)
        {
            var new_databases_list = new List<string>();
            foreach (var connection_profile in databases)
            {
                new_databases_list.Add(GetConnProfileSettingString(connection_profile));
            }

            // An empty list is stored as the single sentinel entry, which GetBcConnectionProfiles
            // drops when reading.
            if (new_databases_list.Count == 0)
                new_databases_list.Add("E_M_P_T_Y");

            Plugin.Connection.Settings.SetArraySetting(SettingStores.PluginGlobal, SettingsName.LanlaRioDatabases.ToString(), new_databases_list.ToArray());
        }

        public static string GetBcPluginSetting(Form form, string setting)
        {
            var base_path = Resources.SETTING_BaseSettingPath;
            var form_name = form.Name;
            // The key joins base path, form Name and setting with dots, e.g.
            // "<base>.MainForm.Width"; SetBcPluginSetting builds the same key, and a missing key
            // reads back as "".
            var setting_path = $"{base_path}.{form_name}.{setting}";
            return Plugin.Connection.Settings.GetStringSetting(SettingStores.PluginGlobal, setting_path, "");
        }

        public static void SetBcPluginSetting(Form form, string setting, string value)
        {
            var base_path = Resources.SETTING_BaseSettingPath;
            var form_name = form.Name;
            var setting_path = $"{base_path}.{form_name}.{setting}";
            Plugin.Connection.Settings.SetStringSetting(SettingStores.PluginGlobal, setting_path, value);
        }

        /// <summary>
        /// Returns false when parsing left every property empty or default, for example a term with
        /// no "{Name=value}" parts or only unknown names; query_obj still receives that empty
        /// object.
        /// </summary>
        public static bool CreateNewQueryObject<T>(string search_term, ref T query_obj) where T : ISearchableModel
        {
            query_obj = default(T);
            query_obj = CreateObjectFromQueryString<T>(search_term);
            if (HasAllEmptyProperties(query_obj))
                return false;
            return true;
        }

        public static List<string> GetSearchFormDisplayColumns(Type type, string query = "")
        {
            var display_headers = new List<string>();
            if (!string.IsNullOrEmpty(query))
            {
                // Captures the text after each "{" up to the next "}", so "{Name} - {City}" gives
                // the headers "Name" and "City"; with no query, every public property name of type
                // is used instead.
                Regex regex = new Regex(@"\{([^\}]+)");
                foreach (Match match in regex.Matches(query))
                {
                    // The match is "{Name" without its closing brace, so replacing it with group 1
                    // leaves just "Name".
                    var replaced = regex.Replace(match.ToString(), "$1");
                    display_headers.Add(replaced);
                }
            }
            else
            {
                foreach (var prop in type.GetProperties().ToList())
                    display_headers.Add(prop.Name);
            }
            return display_headers;
        }

        /// <summary>
        /// Checks the properties of the compile-time type T, not the runtime type. A null object
        /// counts as empty, a string is empty when null or "", a value type when equal to its
        /// default (0, false), and any other reference type when null.
        /// </summary>
        public static bool HasAllEmptyProperties<T>(T obj)
        {
            if (obj == null)
                return true;

            foreach (PropertyInfo prop in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = prop.PropertyType;
                var value = prop.GetValue(obj, null);
                object defaultValue = null;
                if (type.IsValueType)
                {
                    defaultValue = Activator.CreateInstance(type);
                }

                if (type == typeof(string))
                {
                    if (!string.IsNullOrEmpty((string)prop.GetValue(obj, null)))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!Equals(value, defaultValue))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public static T CreateObjectFromDictionary<T>(Dictionary<string, string> dict)
        {
            var obj = Activator.CreateInstance<T>();
            SetObjectValues(obj, dict);
            return obj;
        }

        /// <summary>
        /// For empty input the log entry is written and the result is "", since no placeholders
        /// match.
        /// </summary>
        public static string ReplacePlaceholders(Object obj, string placeholder_string)
        {
            if (string.IsNullOrEmpty(placeholder_string))
                Plugin.Connection.Logger.LogInfoNormal("Input format null");

            var return_format = string.Empty;
            var separator_dict = GetPlaceholderSeparatorDict(placeholder_string);
            // With "{Name} - {City}", Name = "Ann" and City = "Rome", the loop builds "Ann" + " -
            // " + "Rome" + "" = "Ann - Rome"; text before the first "{" is dropped, and a null
            // value adds nothing.
            foreach (var map in separator_dict)
            {
                var prop_val = GetPropValueAsString(obj, map.Key);
                return_format += prop_val + map.Value;
            }
            return SanitizeString(return_format);
        }

        private static string SanitizeString(string return_format)
        {
            // Each Environment.NewLine sequence becomes one space, so the result stays on one
            // line.
            return Regex.Replace(return_format, Environment.NewLine, " ");
        }

        /// <summary>
        /// Follows a dotted path such as "Customer.Address.City", matching each part
        /// case-insensitively; a null along the way gives null, and an unknown part is logged and
        /// gives null.
        /// </summary>
        public static string GetPropValueAsString(object obj, string property)
        {
            foreach (string part in property.Split('.'))
            {
                if (obj == null) { return null; }

                Type type = obj.GetType();
                PropertyInfo info = type.GetProperty(part, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                if (info == null)
                {
                    Plugin.Connection.Logger.LogInfoNormal("The property '{0}' is not valid", obj + "." + part);
                    return null;
                }

                obj = info.GetValue(obj, null);
            }
            if (obj == null)
                return null;
            else if (obj.GetType() == typeof(decimal) && decimal.TryParse(obj.ToString(), out decimal d))
                return d.ToString("0.00");
            else
                return obj.ToString();
        }

        public static Dictionary<string, string> GetPlaceholderSeparatorDict(string placeholder_string)
        {
            var dict = new Dictionary<string, string>();
            // Group 1 is the name inside the braces and group 2 the literal text up to the next
            // "{", used as the separator after that value. A name used twice makes dict.Add throw
            // an ArgumentException.
            Regex regex = new Regex(@"\{([^\}]+)\}([^\{]*)");

            foreach (Match match in regex.Matches(placeholder_string))
            {
                var property = regex.Replace(match.ToString(), "$1");
                var separator = regex.Replace(match.ToString(), "$2");
                dict.Add(property, separator);
            }
            return dict;
        }

        public static T ExecuteScript<T>(object script_obj, string script)
        {
            // One leading "=" is removed, so "=Amount * 2" runs as "Amount * 2" with script_obj's
            // public members as globals; .Result blocks until evaluation ends, and script errors
            // surface wrapped in an AggregateException.
            script = Regex.Replace(script, @"^=", "");
            return CSharpScript.EvaluateAsync<T>(script, globals: script_obj).Result;
        }

        public static ScriptObject CreateScriptObjectFromQueryString(BcSession session, string query)
        {
            var dict = CreateDictionaryFromPlaceholders(query);
            return SetObjectValues(new ScriptObject(session), dict);
        }

        public static T CreateObjectFromQueryString<T>(string query)
        {
            var dict = CreateDictionaryFromPlaceholders(query);
            return SetObjectValues(Activator.CreateInstance<T>(), dict);
        }

        public static T SetObjectValues<T>(T obj, Dictionary<string, string> values)
        {
            // Loop through the dictionary
            foreach (KeyValuePair<string, string> kvp in values)
            {
                // Each entry is handled on its own: a value that cannot convert, e.g. "abc" for an
                // int property, is logged and the other entries are still applied. Property lookup
                // uses the static type T and ignores case.
                try
                {
                    // Find the property within the class
                    var prop = typeof(T).GetProperty(kvp.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (prop == null)
                    {
                        Plugin.Connection.Logger.LogWarnNormal("The search parameter \"{0}\" is not a valid {1} property", kvp.Key, typeof(T).Name);
                        continue;
                    }

                    // Set the value of the property
                    prop.SetValue(obj, Convert.ChangeType(kvp.Value, prop.PropertyType), null);
                }
                catch (Exception e)
                {
                    Plugin.Connection.Logger.LogWarnNormal("Item: {0}; Value: {1}; Error: {2};", kvp.Key, kvp.Value, e.Message);
                }
            }
            return obj;
        }

        public static Dictionary<string, string> CreateDictionaryFromPlaceholders(string query)
        {
            var dict = new Dictionary<string, string>();
            // Group 1 runs from "{" to the first "=", and group 2 takes characters other than "}"
            // or a doubled "}}". So "{Note=a}}b}{Id=5}" gives Note = "a}b" and Id = "5", reversing
            // the escaping done by GetConnProfileSettingString; a repeated name makes dict.Add
            // throw.
            Regex regex = new Regex(@"\{([^=]+)=((?:[^\}]|\}\})*)");

            foreach (Match match in regex.Matches(query))
            {
                var property = regex.Replace(match.ToString(), "$1");
                var search_term = regex.Replace(match.ToString(), "$2").Replace("}}", "}");
                dict.Add(property, search_term);
            }
            return dict;
        }

        /// <summary>
        /// Uses the runtime type of obj and the same emptiness rule as HasAllEmptyProperties; only
        /// non-empty properties become SearchProperty entries. Every such property needs a
        /// MappingAttribute, since its column data is read without a null check.
        /// </summary>
        public static List<SearchProperty> GetSearchProperties<T>(T obj)
        {
            var search_properties = new List<SearchProperty>();
            foreach (PropertyInfo prop in ((Object)obj).GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = prop.PropertyType;
                var value = prop.GetValue(obj, null);
                object defaultValue = null;
                if (type.IsValueType)
                {
                    defaultValue = Activator.CreateInstance(type);
                }

                if (type == typeof(string))
                {
                    var holder = (string)prop.GetValue(obj, null);
                    if (!string.IsNullOrEmpty(holder))
                    {
                        var SearchProperty = new SearchProperty
                        {
                            Type = type,
                            Value = holder,
                            ColumnType = prop.GetCustomAttribute<MappingAttribute>().ColumnType,
                            ColumnName = prop.GetCustomAttribute<MappingAttribute>().ColumnName,
                            CaseSensitive = prop.GetCustomAttribute<MappingAttribute>().CaseSensitive
                        };
                        search_properties.Add(SearchProperty);
                    }
                }
                else
                {
                    if (!Equals(value, defaultValue))
                    {
                        var SearchProperty = new SearchProperty
                        {
                            Type = type,
                            Value = prop.GetValue(obj, null),
                            ColumnType = prop.GetCustomAttribute<MappingAttribute>().ColumnType,
                            ColumnName = prop.GetCustomAttribute<MappingAttribute>().ColumnName,
                            CaseSensitive = prop.GetCustomAttribute<MappingAttribute>().CaseSensitive
                        };
                        search_properties.Add(SearchProperty);
                    }
                }
            }
            return search_properties;
        }

        public static List<string> GetColumnNames<T>()
        {
            var column_names = new List<string>();
            foreach (var prop in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Every public instance property of T must carry a MappingAttribute, or reading
                // ColumnName throws; names follow the order GetProperties returns.
                column_names.Add(prop.GetCustomAttribute<MappingAttribute>().ColumnName);
            }
            return column_names;
        }

        /// <summary>
        /// Extension method pair with Serialize: the text must be XML that XmlSerializer can map to
        /// T.
        /// </summary>
        public static T Deserialize<T>(this string to_deserialize)
        {
            var serializer = new XmlSerializer(typeof(T));
            var reader = new StringReader(to_deserialize);
            return (T)serializer.Deserialize(reader);
        }

        public static string Serialize<T>(this T to_serialize)
        {
            var xml_serializer = new XmlSerializer(typeof(T));
            // StringWriter reports UTF-16, so the XML declaration written here names utf-16 as its
            // encoding.
            var str_writer = new StringWriter();
            xml_serializer.Serialize(str_writer, to_serialize);
            return str_writer.ToString();
        }
    }
}
