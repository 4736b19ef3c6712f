/*
 * Decodes the GPS entries of an image's EXIF metadata into ExifGpsTag records. ReadGpsTags loads
 * the stream through System.Drawing, keeps the property items whose ids fall in the GPS range, and
 * maps each known id to a tag identifier plus a decoder chosen by the field's shape. The shapes
 * are a dotted byte version, ASCII text, a letter parsed to an enum, an enum cast from a byte, or
 * one or more unsigned rationals. Every decoded value then passes through the CreateGpsTag
 * overloads, which all end by turning it into a string array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace PriraTor.Images.Windows.Exif;

internal class ExifMetadata
{
    /// <summary>
    /// Lazy iterator: the Bitmap is built only when enumeration starts and is disposed when
    /// enumeration ends or is abandoned, so the stream must stay open until the caller has
    /// finished. A reference parser that meets an unknown letter throws mid-enumeration, after
    /// earlier tags have already been yielded.
    /// </summary>
    public IEnumerable<ExifGpsTag> ReadGpsTags(Stream image_stream)
    {
        using var image = new Bitmap(image_stream);

        var properties = image.PropertyItems;

        foreach (var property in properties)
        {
            // Skips every property outside ids 0x0000 to 0x001F; an id inside that range with no
            // case below, such as 0x001F, falls through the switch and yields nothing.
            if (!IsGpsTag(property)) continue;

            // Decoders differ by field: altitude and DOP read a single rational, other numeric
            // fields read every rational present, and the speed, track and bearing references stay
            // raw text while latitude, longitude, direction and distance references become enums.
            switch (property.Id)
            {
                case 0x0000:
                    yield return CreateGpsTag(GpsExifTagId.GpsVersionID, GetVersionId(property));
                    break;

                case 0x0001:
                    yield return CreateGpsTag(GpsExifTagId.GpsLatitudeRef, GetLatitudeReference(property));
                    break;

                case 0x0002:
                    yield return CreateGpsTag(GpsExifTagId.GpsLatitude, GetRationalValues(property));
                    break;

                case 0x0003:
                    yield return CreateGpsTag(GpsExifTagId.GpsLongitudeRef, GetLongitudeReference(property));
                    break;

                case 0x0004:
                    yield return CreateGpsTag(GpsExifTagId.GpsLongitude, GetRationalValues(property));
                    break;

                case 0x0005:
                    yield return CreateGpsTag(GpsExifTagId.GpsAltitudeRef, GetAltitudeReference(property));
                    break;

                case 0x0006:
                    yield return CreateGpsTag(GpsExifTagId.GpsAltitude, GetRationalValue(property));
                    break;

                case 0x0007:
                    yield return CreateGpsTag(GpsExifTagId.GpsTimeStamp, GetRationalValues(property));
                    break;

                case 0x0008:
                    yield return CreateGpsTag(GpsExifTagId.GpsSatellites, GetStringValue(property));
                    break;

                case 0x0009:
                    yield return CreateGpsTag(GpsExifTagId.GpsStatus, GetStringValue(property));
                    break;

                case 0x000A:
                    yield return CreateGpsTag(GpsExifTagId.GpsMeasureMode, GetStringValue(property));
                    break;

                case 0x000B:
                    yield return CreateGpsTag(GpsExifTagId.GpsDOP, GetRationalValue(property));
                    break;

                case 0x000C:
                    yield return CreateGpsTag(GpsExifTagId.GpsSpeedRef, GetStringValue(property));
                    break;

                case 0x000D:
                    yield return CreateGpsTag(GpsExifTagId.GpsSpeed, GetRationalValues(property));
                    break;

                case 0x000E:
                    yield return CreateGpsTag(GpsExifTagId.GpsTrackRef, GetStringValue(property));
                    break;

                case 0x000F:
                    yield return CreateGpsTag(GpsExifTagId.GpsTrack, GetRationalValues(property));
                    break;

                case 0x0010:
                    yield return CreateGpsTag(GpsExifTagId.GpsImgDirectionRef, GetDirectionReference(property));
                    break;

                case 0x0011:
                    yield return CreateGpsTag(GpsExifTagId.GpsImgDirection, GetRationalValues(property));
                    break;

                case 0x0012:
                    yield return CreateGpsTag(GpsExifTagId.GpsMapDatum, GetStringValue(property));
                    break;

                case 0x0013:
                    yield return CreateGpsTag(GpsExifTagId.GpsDestLatitudeRef, GetLatitudeReference(property));
                    break;

                case 0x0014:
                    yield return CreateGpsTag(GpsExifTagId.GpsDestLatitude, GetRationalValues(property));
                    break;

                case 0x0015:
                    yield return CreateGpsTag(GpsExifTagId.GpsDestLongitudeRef, GetLongitudeReference(property));
                    break;

                case 0x0016:
                    yield return CreateGpsTag(GpsExifTagId.GpsDestLongitude, GetRationalValues(property));
                    break;

                case 0x0017:
                    yield return CreateGpsTag(GpsExifTagId.GpsDestBearingRef, GetStringValue(property));
                    break;

                case 0x0018:
                    yield return CreateGpsTag(GpsExifTagId.GpsDestBearing, GetRationalValues(property));
                    break;

                case 0x0019:
                    yield return CreateGpsTag(GpsExifTagId.GpsDestDistanceRef, GetDistanceReference(property));
                    break;

                case 0x001A:
                    yield return CreateGpsTag(GpsExifTagId.GpsDestDistance, GetRationalValues(property));
                    break;

                case 0x001B:
                    yield return CreateGpsTag(GpsExifTagId.GpsProcessingMethod, GetStringValue(property));
                    break;

                case 0x001C:
                    yield return CreateGpsTag(GpsExifTagId.GpsAreaInformation, GetStringValue(property));
                    break;

                case 0x001D:
                    yield return CreateGpsTag(GpsExifTagId.GpsDateStamp, GetStringValue(property));
                    break;

                case 0x001E:
                    yield return CreateGpsTag(GpsExifTagId.GpsDifferential, GetDifferential(property));
                    break;
            }
        }
    }

    /// <summary>
    /// Only the numeric id is checked, not the property's type or length.
    /// </summary>
    private static bool IsGpsTag(PropertyItem property)
    {
        var exivTagId = (int)property.Id;
        return exivTagId >= 0x0000 && exivTagId <= 0x001F;
    }

    private static string GetVersionId(PropertyItem property)
    {
        return string.Join(".", property.Value.Take(property.Len).Select<byte, string>((byte i) => i.ToString()));
    }

    /// <summary>
    /// Casts the first byte directly: 0 gives SeaLevel, 1 gives SeaLevelReference, and any other
    /// byte gives an unnamed enum value whose ToString is the number itself. An empty value array
    /// throws IndexOutOfRangeException.
    /// </summary>
    private static ExifGpsAltitudeReference GetAltitudeReference(PropertyItem property)
    {
        return (ExifGpsAltitudeReference)property.Value[0];
    }

    /// <summary>
    /// Same direct cast of the first byte: 0 is WithoutDifferentialCorrection and 1 is
    /// DifferentialCorrectionApplied.
    /// </summary>
    private static ExifGpsDifferential GetDifferential(PropertyItem property)
    {
        return (ExifGpsDifferential)property.Value[0];
    }

    /// <summary>
    /// Accepts only the exact strings "T" and "M" once trailing NULs are trimmed; anything else,
    /// including an empty string, throws ArgumentException.
    /// </summary>
    private static ExifGpsDirectionReference GetDirectionReference(PropertyItem property)
    {
        var value = GetStringValue(property);
        return value switch
        {
            "T" => ExifGpsDirectionReference.True,
            "M" => ExifGpsDirectionReference.Magnetic,
            _ => throw new ArgumentException($"ExifGpsDirectionReference '{value}' is not supported")
        };
    }

    /// <summary>
    /// Here "M" means Miles and "N" means Knots.
    /// </summary>
    private static ExifGpsDistanceReference GetDistanceReference(PropertyItem property)
    {
        var value = GetStringValue(property);
        return value switch
        {
            "K" => ExifGpsDistanceReference.Kilometers,
            "N" => ExifGpsDistanceReference.Knots,
            "M" => ExifGpsDistanceReference.Miles,
            _ => throw new ArgumentException($"ExifGpsDistanceReference '{value}' is not supported")
        };
    }

    private static ExifGpsLatitudeReference GetLatitudeReference(PropertyItem property)
    {
        var value = GetStringValue(property);
        return value switch
        {
            "N" => ExifGpsLatitudeReference.North,
            "S" => ExifGpsLatitudeReference.South,
            _ => throw new ArgumentException($"ExifGpsLatitudeReference '{value}' is not supported")
        };
    }

    private static ExifGpsLongitudeReference GetLongitudeReference(PropertyItem property)
    {
        var value = GetStringValue(property);
        return value switch
        {
            "E" => ExifGpsLongitudeReference.East,
            "W" => ExifGpsLongitudeReference.West,
            _ => throw new ArgumentException($"ExifGpsLongitudeReference '{value}' is not supported")
        };
    }

    /// <summary>
    /// Decodes exactly Len bytes as ASCII and strips trailing NUL terminators, so the bytes 'N', 0
    /// become "N". Inner NULs are kept and non-ASCII bytes become '?'.
    /// </summary>
    private static string GetStringValue(PropertyItem property)
    {
        return Encoding.ASCII.GetString(property.Value, 0, property.Len).TrimEnd('\0');
    }

    private static short GetShortValue(PropertyItem property)
    {
        return BitConverter.ToInt16(property.Value, 0);
    }

    /// <summary>
    /// Reads the numerator from bytes 0 to 3 and the denominator from bytes 4 to 7 in
    /// BitConverter's byte order. Anything past the first eight bytes is ignored, and fewer than
    /// eight bytes throws.
    /// </summary>
    private static RationalUInt GetRationalValue(PropertyItem property)
    {
        return new RationalUInt
        {
            Numerator = BitConverter.ToUInt32(property.Value, 0),
            Denominator = BitConverter.ToUInt32(property.Value, 4)
        };
    }

    /// <summary>
    /// The count is Len divided by 8 with integer division. A 24-byte latitude therefore gives
    /// three rationals, such as 51/1, 30/1 and 1234/100 for degrees, minutes and seconds, and a
    /// trailing partial group is dropped.
    /// </summary>
    private static RationalUInt[] GetRationalValues(PropertyItem property)
    {
        var num = property.Len / 8;
        var value = new List<RationalUInt>();
        for (var i = 0; i < num; i++)
            value.Add(
                new RationalUInt
                {
                    Numerator = BitConverter.ToUInt32(property.Value, i * 8),
                    Denominator = BitConverter.ToUInt32(property.Value, (i * 8) + 4)
                });

        return value.ToArray();
    }

    /// <summary>
    /// Single values are wrapped in a one-element array so every tag carries RawData as an array.
    /// </summary>
    private static ExifGpsTag CreateGpsTag(GpsExifTagId tag_id, string string_value)
    {
        return CreateGpsTag(tag_id, [string_value]);
    }

    /// <summary>
    /// Stores the enum member's name, for example "North", not its numeric value.
    /// </summary>
    private static ExifGpsTag CreateGpsTag<TEnum>(GpsExifTagId tag_id, TEnum enum_value) where TEnum : struct, Enum
    {
        return CreateGpsTag(tag_id, [enum_value.ToString()]);
    }

    private static ExifGpsTag CreateGpsTag(GpsExifTagId tag_id, RationalUInt rational_value)
    {
        return CreateGpsTag(tag_id, [rational_value.ToString()]);
    }

    /// <summary>
    /// Each rational becomes its own element in numerator/denominator form, in input order.
    /// </summary>
    private static ExifGpsTag CreateGpsTag(GpsExifTagId tag_id, RationalUInt[] rational_values)
    {
        return CreateGpsTag(tag_id, rational_values.Select(x => x.ToString()).ToArray());
    }

    /// <summary>
    /// Every other overload ends here; the array is stored as given.
    /// </summary>
    private static ExifGpsTag CreateGpsTag(GpsExifTagId tag_id, string[] raw_data)
    {
        return new ExifGpsTag { TagId = tag_id, RawData = raw_data };
    }
}
