/*
 * Declares the attributes that an upload provider class carries to describe its upload action, its
 * field sets, the templates for those sets and its built-in fields. They hold only data, with no
 * logic of their own.
 */
using System;
using ValueRequiredTypes = PriraTor.Connectors.Sdk.Client.Actions.Upload.ValueRequiredTypes;

namespace PriraTor.Connectors.MyobAccountRight.Client
{
    /// <summary>
    /// The attributes an upload provider (ReceiveMoneyUploadProvider) describes its action and built-in field sets
    /// and fields with; they mirror what its GetBuiltinUploadFields adds.
    /// </summary>
    public partial class Connector
    {
        [AttributeUsage(AttributeTargets.Class)]
        public sealed class UploadAttribute : Attribute
        {
            public string Description { get; set; }
        }

        /// <summary>
        /// AllowMultiple lets one provider class declare several field sets. The same holds for the
        /// template and built-in field attributes below.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
        public sealed class UploadFieldSetAttribute : Attribute
        {
            public string Name { get; set; }
            public bool Multiple { get; set; }
            /// <summary>
            /// When not set, this takes the zero value of ValueRequiredTypes, like any unset
            /// property of the type.
            /// </summary>
            public ValueRequiredTypes DefaultValueRequired { get; set; }
            /// <summary>Comma-separated field type names (UploadFieldTypes.*Value).</summary>
            public string AllowedFieldTypes { get; set; }
        }

        [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
        public sealed class UploadFieldSetTemplateAttribute : Attribute
        {
            public string SetName { get; set; }
            public string Name { get; set; }
            public string AllowedFieldTypes { get; set; }
        }

        [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
        public sealed class UploadBuiltinFieldAttribute : Attribute
        {
            public string SetName { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// A built-in field defaults to the string field type, the string data type and being
            /// required, so an attribute only needs to set the values that differ.
            /// </summary>
            public string FieldType { get; set; } = Shared.Upload.UploadFieldTypes.StringTypesValue;
            public string DataType { get; set; } = Shared.Upload.UploadFieldTypes.StringTypesDataValue;
            public bool Required { get; set; } = true;
            public ValueRequiredTypes DefaultValueRequired { get; set; }
        }
    }
}
