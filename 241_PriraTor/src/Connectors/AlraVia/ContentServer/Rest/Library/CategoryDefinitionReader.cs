using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using AlraVia.ContentServer.ExtendedData;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library
{
    /// <summary>
    ///     Reads Content Server category definitions into <see cref="CategoryInfo"/>.
    /// </summary>
    internal class CategoryDefinitionReader
    {
        /// <summary>
        /// These type IDs are the values Content Server writes in each attribute's "Type" key; an
        /// ID not listed here becomes AttributeTypes.Unknown rather than failing the read.
        /// </summary>
        private const int BooleanAttributeType = 5;

        private const int DateAttributeType = -7;

        private const int DatePopupAttributeType = 13;

        private const int IntegerAttributeType = 2;

        private const int IntegerPopupAttributeType = 12;

        private const int RealAttributeType = -4;

        private const int RealPopupAttributeType = 20;

        /// <summary>
        /// Set is the only ID that changes how the definition is read: it routes to
        /// ReadAttributeSet instead of ReadPrimitiveAttribute.
        /// </summary>
        private const int SetAttributeType = -18;

        private const int StringFieldAttributeType = -1;

        private const int StringMultiAttributeType = 11;

        private const int StringPopupAttributeType = 10;

        private const int UserAttributeType = 14;

        /// <summary>
        ///     Parses the given text into a category definition.
        /// </summary>
        /// <param name="category_id">
        ///     The ID of the category.
        /// </param>
        /// <param name="version">
        ///     The version of the category.
        /// </param>
        /// <param name="text_reader">
        ///     A text reader that has the category definition as Content Server Extended Data format.
        /// </param>
        /// <returns>
        ///     An instance representing the category definition.
        /// </returns>
        public CategoryInfo ReadFromExtendedData(long category_id, int version, TextReader text_reader)
        {
            var parser = new ExtendedDataParser();
            Assoc category_value = parser.ReadAssoc(text_reader);

            // TryGetList leaves attribute_definitions null when "Children" is absent, so a
            // category with no children yields Attributes as null, not an empty list.
            category_value.TryGetList("Children", out IReadOnlyList<Assoc> attribute_definitions);

            return new CategoryInfo()
            {
                Id = category_id,
                Name = category_value.GetString("DisplayName"),
                Version = version,
                Attributes = attribute_definitions?.Select(ReadAttribute).ToList()
            };
        }

        /// <summary>
        ///     Reads a single CSExtendedData associative array that defines an attribute
        ///     into an attribute set or a primitive dependant on the attribute type.
        /// </summary>
        /// <param name="attribute">
        ///     The attribute definition from Content Server.
        /// </param>
        /// <returns>
        ///     The attribute defined.
        /// </returns>
        private static AttributeInfo ReadAttribute(Assoc attribute)
        {
            // Only top-level children are checked for the set type; rows inside a set are always
            // read as primitives, so nested sets are not recursed into.
            return attribute.GetInt32("Type") == SetAttributeType
                ? ReadAttributeSet(attribute)
                : ReadPrimitiveAttribute(attribute);
        }

        /// <summary>
        ///     Reads a single CSExtendedData associative array that defines an attribute set
        ///     into an attribute set value.
        /// </summary>
        /// <param name="attribute_set">
        ///     A CSExtendedData associative array that defines an attribute set.
        /// </param>
        /// <returns>
        ///     The attribute set read from the given definition.
        /// </returns>
        private static AttributeInfo ReadAttributeSet(Assoc attribute_set)
        {
            // A set without "Children" gets a RowInfo whose Attributes is null; RowInfo is still
            // created, so callers can test RowInfo.Attributes without a null RowInfo check.
            attribute_set.TryGetList("Children", out IReadOnlyList<Assoc> row_definitions );

            return new AttributeInfo
            {
                Id = attribute_set.GetInt32("ID"),
                Type = AttributeTypes.Set,
                DisplayName = attribute_set.GetString("DisplayName"),
                Required = attribute_set.GetBooleanOrDefault("Required", false),
                RowInfo = new RowInfo
                {
                    Attributes = row_definitions?.Select(ReadPrimitiveAttribute).ToArray()
                }
            };
        }

        /// <summary>
        ///     Reads a single CSExtendedData associative array that defines an attribute
        ///     into an <see cref="AttributeInfo"/>.
        /// </summary>
        /// <param name="attribute">
        ///     The attribute definition from Content Server.
        /// </param> 
        /// <returns>
        ///     The attribute definition from the given definition.
        /// </returns>
        private static AttributeInfo ReadPrimitiveAttribute(Assoc attribute)
        {
            // Type is read with GetInt32 rather than an OrDefault call, so it must be present; an
            // unknown value is mapped, not rejected.
            int type = attribute.GetInt32("Type");

            var result = new AttributeInfo
            {
                Id = attribute.GetInt32("ID"),
                Type = ConvertAttributeType(type),
                DisplayName = attribute.GetString("DisplayName"),
                DisplayLength = attribute.GetInt32OrDefault("DisplayLen", defaultValue: 0),
                MaxLength = attribute.GetInt32OrDefault("Length", defaultValue: 0),
                Required = attribute.GetBooleanOrDefault("Required", defaultValue: false),
                ShowTime = attribute.GetBooleanOrDefault("TimeField", defaultValue: false),
                AllowGroups = attribute.GetBooleanOrDefault("SelectGroup", defaultValue: false),
                Columns = attribute.GetInt32OrDefault("Columns", defaultValue: 0),
                Rows = attribute.GetInt32OrDefault("Rows", defaultValue: 0),
                MaxValues = attribute.GetInt32OrDefault("MaxRows", defaultValue: 0),
                MinValues = attribute.GetInt32OrDefault("NumRows", defaultValue: 0),
            };

            // ValidValues stays null when the key is missing, which differs from an empty array
            // sent by the server.
            result.ValidValues = attribute.GetListOrNull<object>("ValidValues")?.ToArray();

            return result;
        }

        /// <summary>
        ///     Converts the given attribute type ID into the matching <see cref="AttributeTypes"/>.
        /// </summary>
        /// <param name="attribute_type_id">
        ///     The attribute type ID from Content Server.
        /// </param>
        /// <returns>
        ///     The appropriate <see cref="AttributeTypes"/>, <see cref="AttributeTypes.Unknown"/>
        ///     if it could not be converted.
        /// </returns>
        private static AttributeTypes ConvertAttributeType(int attribute_type_id)
        {
            // Unlisted IDs fall through to Unknown so a new server-side type does not stop the
            // whole category from loading.
            return attribute_type_id switch
            {
                StringFieldAttributeType => AttributeTypes.StringField,
                StringPopupAttributeType => AttributeTypes.StringPopup,
                StringMultiAttributeType => AttributeTypes.StringMulti,
                IntegerPopupAttributeType => AttributeTypes.IntegerPopup,
                RealPopupAttributeType => AttributeTypes.RealPopup,
                IntegerAttributeType => AttributeTypes.Integer,
                RealAttributeType => AttributeTypes.Real,
                DateAttributeType => AttributeTypes.Date,
                DatePopupAttributeType => AttributeTypes.DatePopup,
                BooleanAttributeType => AttributeTypes.Boolean,
                UserAttributeType => AttributeTypes.User,
                SetAttributeType => AttributeTypes.Set,
                _ => AttributeTypes.Unknown
            };
        }
    }
}
