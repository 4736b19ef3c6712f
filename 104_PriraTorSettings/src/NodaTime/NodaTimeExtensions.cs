/*
 * Adds NodaTime Instant support to any IConfigFile by storing instants as UTC text in its string
 * settings. Reading tries NodaTime's general pattern first, then the framework's DateTimeOffset
 * parser, and otherwise returns the caller's default. Saving writes one fixed invariant-culture
 * format; the changed-value variant removes the key when the value equals the default.
 */
using System;
using System.Globalization;
using NodaTime;
using NodaTime.Text;

namespace PriraTor.Settings.NodaTime
{
   public static class NodaTimeExtensions
   {
      /// <summary>
      /// Quoted literals keep the separators fixed in any culture; the pattern has no fractional
      /// seconds, so sub-second precision is dropped on save.
      /// </summary>
      public const string UTC_DATETIME_FORMAT = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'";

      public static Instant GetDateSetting(this IConfigFile config, string section_name, string key_name, Instant default_value)
      {
         if(config.TryGetStringSetting(section_name, key_name, out var str_value))
         {
            if(str_value != null)
            {
               var result = InstantPattern.General.Parse(str_value);
               if(result.Success)
               {
                  return result.Value;
               }
               else if(DateTimeOffset.TryParse(str_value, out var dt))
               {
                  return Instant.FromDateTimeOffset(dt);
               }
            }
         }
         return default_value;
      }

      public static void SaveDateSetting(this IConfigFile config, string section_name, string key_name, Instant value)
      {
         config.SaveSetting(section_name, key_name, value.ToString(UTC_DATETIME_FORMAT, CultureInfo.InvariantCulture));
      }

      public static void SaveChangedDateSetting(this IConfigFile config, string section_name, string key_name, Instant default_value, Instant value)
      {
         // Removing rather than writing keeps default values out of the file; a later
         // GetDateSetting then falls through to whatever default it is given.
         if(value.Equals(default_value))
         {
            config.RemoveSetting(section_name, key_name);
         }
         else
         {
            config.SaveSetting(section_name, key_name, value.ToString(UTC_DATETIME_FORMAT, CultureInfo.InvariantCulture));
         }
      }
   }
}
