/*
 * Defines the contract for a sectioned, key-based settings store that is loaded from and saved to
 * either a file path or a stream with an explicit encoding. Values are read through GetSetting
 * overloads, chosen by the static type of the default passed in, and written through SaveSetting
 * overloads of the same types. The SaveChanged variants take both a default and a new value. The
 * NodaTime extensions build Instant support only on TryGetStringSetting, SaveSetting and
 * RemoveSetting, so those three members carry that feature for every implementation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PriraTor.Settings
{
   public interface IConfigFile
   {
      /// <summary>
      /// FilePath can be set apart from Load, and Save() takes no path argument, unlike SaveAs, so
      /// the target of a plain Save must come from the instance itself.
      /// </summary>
      string FilePath { get; set; }

      bool ReadOnly { get; set; }

      bool Load(string file_path);
      /// <summary>
      /// The stream overloads take the encoding explicitly because there is no file to infer it
      /// from, so the caller decides how bytes map to text.
      /// </summary>
      bool Load(Stream stream, Encoding encoding);

      bool Save();
      bool SaveAs(string file_path);
      bool Save(Stream stream, Encoding encoding);

      /// <summary>
      /// Exposed read-only; text forms of decimal and double depend on culture, which is why the
      /// NodaTime extensions format with the invariant culture instead.
      /// </summary>
      CultureInfo CultureInfo { get; }

      bool SectionExists(string section_name);

      bool SettingExists(string section_name, string key_name);


      #region get/save string settings

      string GetSetting(string section_name, string key_name, string default_value);
      void SaveSetting(string section_name, string key_name, string key_value);
      void SaveChangedSetting(string section_name, string key_name, string default_value, string key_value);
      /// <summary>
      /// The out pattern lets a caller tell a missing key from a present one; the NodaTime reader
      /// still checks the out value for null after a true result.
      /// </summary>
      bool TryGetStringSetting(string section, string key, out string value);

      #endregion


      #region get/save raw string settings

      string GetRawSetting(string section_name, string key_name, string default_value);
      void SaveRawSetting(string section_name, string key_name, string key_value);
      void SaveChangedRawSetting(string section_name, string key_name, string default_value, string key_value);

      string GetMultiLineSetting(string section_name, string key_name, string default_value);
      void SaveMultiLineSetting(string section_name, string key_name, string key_value);
      void SaveChangedMultiLineSetting(string section_name, string key_name, string default_value, string key_value);
      
      /// <summary>
      /// The overload is picked by the default's type, so passing a string array or
      /// List&lt;string&gt; as the default binds here rather than to the string overload.
      /// </summary>
      List<string> GetSetting(string section_name, string key_name, IList<string> default_value);
      void SaveSetting(string section_name, string key_name, IList<string> key_value);
      void SaveChangedSetting(string section_name, string key_name, IList<string> default_value, IList<string> key_value);

      #endregion



      #region get/save Int32 settings 

      int GetSetting(string section_name, string key_name, int default_value);

      void SaveSetting(string section_name, string key_name, int key_value);

      void SaveChangedSetting(string section_name, string key_name, int default_value, int key_value);

      #endregion

      #region get/save enum settings

      /// <summary>
      /// The struct, Enum constraint limits T to enum types, so a call such as GetSetting("View",
      /// "Mode", Mode.Grid) binds here while int, bool and the other value types keep their own
      /// overloads.
      /// </summary>
      T GetSetting<T>(string section_name, string key_name, T default_value) where T : struct, Enum;

      void SaveSetting<T>(string section_name, string key_name, T key_value) where T : struct, Enum;

      void SaveChangedSetting<T>(string section_name, string key_name, T default_value, T key_value) where T : struct, Enum;

      #endregion

      #region get/save decimal settings

      decimal GetSetting(string section_name, string key_name, decimal default_value);

      void SaveSetting(string section_name, string key_name, decimal key_value);

      void SaveChangedSetting(string section_name, string key_name, decimal default_value, decimal key_value);

      #endregion

      #region get/save double settings

      double GetSetting(string section_name, string key_name, double default_value);

      void SaveSetting(string section_name, string key_name, double key_value);

      void SaveChangedSetting(string section_name, string key_name, double default_value, double key_value);

      #endregion

      #region get/save bool settings

      bool GetSetting(string section_name, string key_name, bool default_value);

      void SaveSetting(string section_name, string key_name, bool key_value);

      void SaveChangedSetting(string section_name, string key_name, bool default_value, bool key_value);

      #endregion

      #region get/save guid settings

      Guid GetSetting(string section_name, string key_name, Guid default_value);

      void SaveSetting(string section_name, string key_name, Guid key_value);

      void SaveChangedSetting(string section_name, string key_name, Guid default_value, Guid key_value);

      #endregion


      void DeleteSection(string section_name);
      void RemoveSetting(string section_name, string key_name);

      /// <summary>
      /// Copy all settings from supplied section of another config file into this file
      /// </summary>
      bool ImportSection(IConfigFile source_config, string section_name);

      int RemoveEmptySections();
   }
}
