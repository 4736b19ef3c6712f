// PriraTor.PluginUtils: shared helpers of the older plug-ins; follows 153 ValsaRo's own copy of this class.
using System;
using System.Linq;
using System.Reflection;
using PriraTor.Interfaces;

namespace PriraTor.PluginUtils.Common
{
    public static class PluginHelper
    {
        //Get parameter by id

        public static UserConfigurableParameter GetParameterById(UserConfigurableParameter[] parameter_array,
                                                                   string parameter_id)
        {
            // A null array, or an ID with no match, gives default(UserConfigurableParameter); the
            // getters below read members of that result directly.
            if (parameter_array == null)
                return default(UserConfigurableParameter);

            // ID comparison is ordinal and case-sensitive; with duplicate IDs the first entry
            // wins.
            return parameter_array.Where(param => param.ID == parameter_id).FirstOrDefault();
        }

        public static string GetParameterValue(this UserConfigurableParameter[] parameter_array, string parameter_id)
        {
            var parameter = GetParameterById(parameter_array, parameter_id);
            return parameter.Value;
        }

        public static UploadTargetField GetFieldByName(UploadTargetField[] field_array, string field_name)
        {
            if (field_array == null)
                return default(UploadTargetField);

            // Field names compare ordinally and case-sensitively; with duplicates the first entry
            // wins.
            return field_array.Where(field => field.FieldName == field_name).FirstOrDefault();
        }

        public static string GetFieldValue(UploadTargetField[] field_array, string field_name)
        {
            var field = GetFieldByName(field_array, field_name);

            return field.Value;
        }

        public static bool IsFieldIgnored(UploadTargetField[] field_array, string field_name)
        {
            var field = GetFieldByName(field_array, field_name);

            return field.isIgnored;
        }

        public static bool FieldHasValue(UploadTargetField[] field_array, string field_name)
        {
            var field = GetFieldByName(field_array, field_name);

            // An ignored field counts as empty even when it holds text.
            return field.isIgnored == false && string.IsNullOrEmpty(field.Value) == false;
        }

        public static string GetCurrentPluginDirectory()
        {
            // CodeBase is a file URI. Unescaping its path turns sequences such as %20 back into
            // the real folder name's characters.
            var builder = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);

            return System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(builder.Path));
        }
    }
}
