/*
 * Parses a "|||"-delimited sub file definition into CreateSubFileOptions. The first three parts
 * are type id, file name and home location id. Later parts are either NAME=value attributes or a
 * trailing catalogue field list, which is handed to CatalogueFieldValueParser.
 */
using System.Text.RegularExpressions;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common.Exceptions;
using PriraTor.ObjectiveEcmApi.Common;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

internal class CreateSubFileOptionsParser
{
    public CreateSubFileOptions Parse(string input_value)
    {
        string?                                     type_id = null;
        string?                                     file_name = null;
        string?                                     disposal_schedule = null;
        string?                                     primary_keyword = null;
        string?                                     file_number = null;
        string?                                     home_location_id = null;
        IReadOnlyList<CatalogueFieldValue>? catalogue_field_values = null;

        // The loop walks the input by index instead of splitting it, so the catalogue segment can
        // be taken whole. For example, "T1|||My File|||L9|||FileNumber=42|||cat-1||f-1||v" gives
        // type T1, name My File, home L9, file number 42 and one catalogue value.
        var part_start_index = 0;
        var part_counter = 0;
        while (part_start_index < input_value.Length)
        {
            // The first three parts are always separated by "|||"
            var part_end_index = input_value.IndexOf("|||", part_start_index);
            // With no further "|||", the part runs to the end of the input.
            if (part_end_index == -1)
                part_end_index = input_value.Length;
            var part_length = part_end_index - part_start_index;

            var part_value = input_value.Substring(part_start_index, part_length);
            if (part_counter < 3)
            {
                switch (part_counter)
                {
                    case 0:
                        type_id = part_value;
                        break;
                    case 1:
                        file_name = part_value;
                        break;
                    case 2:
                        home_location_id = part_value;
                        break;
                }

                // Stepping past the separator can move the index beyond the end when the input
                // ends here, which stops the loop.
                part_start_index = part_end_index + "|||".Length;
                part_counter++;
            }
            else
            {
                // Is this a valid attribute (i.e. one or more letters before the first "=")
                if (Regex.IsMatch(part_value, "^[A-Z]+=", RegexOptions.IgnoreCase))
                {
                    var parts = part_value.Split(["="], 2, StringSplitOptions.None);
                    var attribute_name = parts[0];
                    var attribute_value = parts[1];

                    if (string.IsNullOrEmpty(attribute_name))
                        throw new ParseException("Create Sub File", "Attribute name cannot be blank");

                    // Names are matched case-insensitively, so "disposalid" sets the disposal
                    // schedule. A repeated attribute keeps its last value, and an unknown name
                    // throws.
                    switch (attribute_name.ToUpperInvariant())
                    {
                        case "DISPOSALID":
                            disposal_schedule = attribute_value;
                            break;
                        case "PRIMARYKEYWORD":
                            primary_keyword = attribute_value;
                            break;
                        case "FILENUMBER":
                            file_number = attribute_value;
                            break;
                        default:
                            throw new ParseException("Create Sub File", $"Attribute name '{attribute_name}' is not supported");
                    }
                    part_start_index = part_end_index + "|||".Length;
                }
                else
                {
                    // The catalogue segment consumes everything left, including any later "|||",
                    // so it must come last. ParseMany throws if its "||" piece count is not a
                    // multiple of three.
                    part_end_index = input_value.Length;
                    part_value = input_value.Substring(part_start_index);

                    catalogue_field_values = new CatalogueFieldValueParser().ParseMany(part_value);
                    // Moving the index past the end ends the loop after the catalogue values.
                    part_start_index = part_end_index + "|||".Length;
                }
            }
        }

        // Empty input never enters the loop, so it fails here on the blank type id. Input with
        // fewer than three parts fails on whichever required part is still null.
        if (string.IsNullOrWhiteSpace(type_id))
            throw new ParseException("Create Sub File", "File Type Id part cannot be blank");
        if (string.IsNullOrWhiteSpace(file_name))
            throw new ParseException("Create Sub File", "File Name part cannot be blank");
        if (string.IsNullOrWhiteSpace(home_location_id))
            throw new ParseException("Create Sub File", "Home Location Id part cannot be blank");

        return new CreateSubFileOptions
        {
            TypeId = type_id,
            FileName = file_name,
            HomeLocationId = home_location_id,
            DisposalSchedule = disposal_schedule,
            FileNumber = file_number,
            PrimaryKeyword = primary_keyword,
            CatalogueFieldValues = catalogue_field_values
        };
    }
}
