/*
 * Builds a fixed catalog of image-metadata tag descriptors and answers lookups by id or by name.
 * Each descriptor pairs an ExifTagId with a display name, a description and an ExifTagDataType.
 * BuildKnownTags is a lazy iterator; the constructor runs it once into an array and fills two
 * dictionaries from that array, so both indexes share the same ExifTagInfo objects. When several
 * entries use one id, the id index keeps the entry listed first, while the name index keeps every
 * entry, so alias names still resolve. Lookups come in throwing and null-returning forms, and
 * Instance creates one shared catalog on first read.
 */
namespace PriraTor.Images.Exif
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Both dictionaries are filled in the constructor and only read by the members below, so after
    /// construction the catalog does not change and one instance serves any number of lookups.
    /// </summary>
    internal class KnownExifTags
    {
        /// <summary>
        /// Singleton instance of all the known EXIF tags.
        /// </summary>
        private static KnownExifTags _instance;

        /// <summary>
        /// Tags indexed by <see cref="ExifTagId"/>.
        /// </summary>
        private readonly Dictionary<ExifTagId, ExifTagInfo> _tagsById;

        /// <summary>
        /// Tags indexed by their name.
        /// </summary>
        private readonly Dictionary<string, ExifTagInfo> _tagsByName;

        /// <summary>
        /// The singleton instance of all known EXIF tags.
        /// </summary>
        public static KnownExifTags Instance => _instance ?? (_instance = new KnownExifTags());

        /// <summary>
        /// Both indexes are built from one materialized array. The order of that array matters,
        /// because the id index depends on BuildKnownTags order to pick among entries that share an
        /// id.
        /// </summary>
        public KnownExifTags()
        {
            // ToArray runs the iterator exactly once. Without it, the reverse loop and
            // ToDictionary would each enumerate BuildKnownTags and create their own ExifTagInfo
            // objects, so the id index and the name index would hold different instances for the
            // same tag.
            var tags = BuildKnownTags().ToArray();
            // No comparer is passed, so ids are compared by the enum's default equality; two enum
            // members with the same underlying value would share one slot here, just as repeated
            // uses of one member do.
            _tagsById = new Dictionary<ExifTagId, ExifTagInfo>();
            // Walking the array backwards makes the earliest listed entry the last one written for
            // each id. For example, ImageWidth is listed first with name ImageWidth and then with
            // name ImageLength. The reverse walk writes ImageLength first and then overwrites it
            // with ImageWidth, so TagById(ExifTagId.ImageWidth) returns the entry named
            // ImageWidth.
            foreach (var tag in tags.Reverse())
            {
                // The indexer replaces an existing key instead of throwing, which is what lets
                // repeated ids through. Add would throw ArgumentException on the second
                // ImageWidth, DateTime or ExposureBiasValue entry.
                _tagsById[tag.Id] = tag;
            }

            // ToDictionary throws ArgumentException on a repeated key, so two entries whose names
            // differ only in letter case would make the constructor throw. The comparer keeps the
            // culture that is current at this moment, so matching follows the culture of the
            // thread that built the catalog. Under a common culture, a lookup for "gpslatitude"
            // finds the entry named GPSLatitude.
            _tagsByName = tags.ToDictionary(t => t.Name, t => t, StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Enumerates the id index, so each distinct id appears once and alias entries are left
        /// out. The Select projection hands back a plain sequence that callers cannot cast back to
        /// the dictionary's value collection. The order follows dictionary enumeration, which this
        /// code does not sort.
        /// </summary>
        public IEnumerable<ExifTagInfo> Values => _tagsById.Values.Select(v => v);

        /// <summary>
        /// Throws KeyNotFoundException for an id with no entry. For an id listed more than once, it
        /// returns the earliest listed entry, as chosen by the reverse walk in the constructor.
        /// </summary>
        public ExifTagInfo TagById(ExifTagId tag_id)
        {
            return _tagsById[tag_id];
        }

        /// <summary>
        /// Matches the whole name, ignoring case under the culture captured at construction. An
        /// unknown name throws KeyNotFoundException, and a null name throws ArgumentNullException.
        /// Alias names such as ModifyDate resolve to their own entry, whose Id is DateTime, even
        /// though TagById(DateTime) returns the entry named DateTime, so the two lookups can give
        /// different objects for one id.
        /// </summary>
        public ExifTagInfo TagByName(string name)
        {
            return _tagsByName[name];
        }

        /// <summary>
        /// Returns null instead of throwing when the id has no entry, for ids the catalog may not
        /// list. For ids listed twice, it returns the same earliest entry as TagById.
        /// </summary>
        public ExifTagInfo TagByIdOrNull(ExifTagId tag_id)
        {
            return _tagsById.TryGetValue(tag_id, out var tag) ? tag : null;
        }

        /// <summary>
        /// Uses the same case-insensitive comparer as TagByName and returns null for an unknown
        /// name. TryGetValue still throws ArgumentNullException when name itself is null, so this
        /// method does not turn a null name into a null result.
        /// </summary>
        public ExifTagInfo TagByNameOrNull(string name)
        {
            return _tagsByName.TryGetValue(name, out var tag) ? tag : null;
        }

        /// <summary>
        /// An iterator, so no ExifTagInfo is created until the sequence is enumerated, and each
        /// enumeration creates new objects; the constructor enumerates it once. The yield order
        /// matters for ids listed twice, because the constructor keeps the first entry listed for
        /// each id. Every name must be unique ignoring case across the whole list.
        /// </summary>
        private static IEnumerable<ExifTagInfo> BuildKnownTags()
        {
            // InteropIndex has no other entry sharing its id, so its list position does not change
            // which entry the id index keeps. It is declared AsciiChar and, like every entry
            // before the GPS block, receives string.Empty as its description.
            yield return new ExifTagInfo(
                ExifTagId.InteropIndex,
                name: "InteropIndex",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // InteropVersion is declared EightBitByte, a different ExifTagDataType member from the
            // Byte used by entries such as ApplicationNotes. The table keeps the two apart, so
            // DataType reports exactly the member written here.
            yield return new ExifTagInfo(
                ExifTagId.InteropVersion,
                name: "InteropVersion",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            // The name matches the enum member spelling, so
            // TagByName(ExifTagId.ProcessingSoftware.ToString()) resolves to the same object that
            // TagById(ExifTagId.ProcessingSoftware) returns.
            yield return new ExifTagInfo(
                ExifTagId.ProcessingSoftware,
                name: "ProcessingSoftware",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // SubfileType is declared Long, while OldSubfileType below is Short. Because they are
            // separate ids, each keeps its own data type, and lookups compare whole strings, so
            // "SubfileType" never matches "OldSubfileType".
            yield return new ExifTagInfo(
                ExifTagId.SubfileType,
                name: "SubfileType",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.OldSubfileType,
                name: "OldSubfileType",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // First of two entries sharing ExifTagId.ImageWidth. Being listed first, it is the
            // entry the id index keeps, so TagById(ExifTagId.ImageWidth).Name gives "ImageWidth".
            // Moving it below the next entry would change that result to "ImageLength".
            yield return new ExifTagInfo(
                ExifTagId.ImageWidth,
                name: "ImageWidth",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            // This alias reuses ExifTagId.ImageWidth under the name ImageLength, so it can be
            // reached only through TagByName or TagByNameOrNull. The constructor's reverse walk
            // overwrites it in the id index with the entry above, and Values never yields it.
            yield return new ExifTagInfo(
                ExifTagId.ImageWidth,
                name: "ImageLength",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            // ImageHeight has its own id, so unlike ImageLength above it is present in both
            // indexes and appears in Values.
            yield return new ExifTagInfo(
                ExifTagId.ImageHeight,
                name: "ImageHeight",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            // BitsPerSample and the several entries after it are declared Short. None of them
            // shares an id with another entry, so each appears once in Values and once in the name
            // index.
            yield return new ExifTagInfo(
                ExifTagId.BitsPerSample,
                name: "BitsPerSample",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.Compression,
                name: "Compression",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.PhotometricInterpretation,
                name: "PhotometricInterpretation",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.Thresholding,
                name: "Thresholding",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // CellWidth and CellLength are separate ids, unlike ImageWidth and ImageLength above.
            // Both are therefore reachable through TagById, and both appear in Values.
            yield return new ExifTagInfo(
                ExifTagId.CellWidth,
                name: "CellWidth",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.CellLength,
                name: "CellLength",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.FillOrder,
                name: "FillOrder",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // DocumentName starts a run of AsciiChar entries. The name index keys them ignoring
            // case, so "documentname" and "DOCUMENTNAME" both return this entry.
            yield return new ExifTagInfo(
                ExifTagId.DocumentName,
                name: "DocumentName",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.ImageDescription,
                name: "ImageDescription",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // Make and Model are short keys that must still match in full. TagByNameOrNull("Mak")
            // returns null rather than this entry.
            yield return new ExifTagInfo(
                ExifTagId.Make,
                name: "Make",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.Model,
                name: "Model",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // Orientation is declared Short. The arguments here carry only a type and an empty
            // description, so nothing in this catalog limits which numbers callers pair with the
            // tag.
            yield return new ExifTagInfo(
                ExifTagId.Orientation,
                name: "Orientation",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.SamplesPerPixel,
                name: "SamplesPerPixel",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // RowsPerStrip is declared Long, while the sample-value entries after it are Short.
            // Each entry's type is set on its own, and no grouping in this list implies a shared
            // type.
            yield return new ExifTagInfo(
                ExifTagId.RowsPerStrip,
                name: "RowsPerStrip",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.MinSampleValue,
                name: "MinSampleValue",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.MaxSampleValue,
                name: "MaxSampleValue",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // XResolution and YResolution are declared Rational, a numerator and denominator pair;
            // for example, 300/1 expresses 300. The catalog records only this type, never a value.
            yield return new ExifTagInfo(
                ExifTagId.XResolution,
                name: "XResolution",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.YResolution,
                name: "YResolution",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.PlanarConfiguration,
                name: "PlanarConfiguration",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // PageName is text and has its own key, independent of PageNumber further down, which
            // is declared Short.
            yield return new ExifTagInfo(
                ExifTagId.PageName,
                name: "PageName",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // XPosition and YPosition are Rational, like the resolution entries above. They have
            // distinct ids, so the id index keeps both.
            yield return new ExifTagInfo(
                ExifTagId.XPosition,
                name: "XPosition",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.YPosition,
                name: "YPosition",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            // FreeOffsets is declared Unknown, so the catalog offers no concrete value type for
            // it. Callers that branch on DataType need a path for Unknown, which many entries
            // below also use.
            yield return new ExifTagInfo(
                ExifTagId.FreeOffsets,
                name: "FreeOffsets",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.FreeByteCounts,
                name: "FreeByteCounts",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // GrayResponseUnit is Short, while GrayResponseCurve below is Unknown; neighbouring
            // entries do not share a type by position.
            yield return new ExifTagInfo(
                ExifTagId.GrayResponseUnit,
                name: "GrayResponseUnit",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.GrayResponseCurve,
                name: "GrayResponseCurve",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // T4Options and T6Options are both Unknown. Their names differ by one digit, and
            // because comparison covers the whole string, they stay distinct keys.
            yield return new ExifTagInfo(
                ExifTagId.T4Options,
                name: "T4Options",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.T6Options,
                name: "T6Options",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ResolutionUnit is declared Short. Its id is separate from FocalPlaneResolutionUnit
            // and FocalPlaneResolutionUnitPhoto further down, which are listed with their own
            // types.
            yield return new ExifTagInfo(
                ExifTagId.ResolutionUnit,
                name: "ResolutionUnit",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.PageNumber,
                name: "PageNumber",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.ColorResponseUnit,
                name: "ColorResponseUnit",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // TransferFunction is Short here, while TransferRange further down is Unknown; the
            // shared prefix does not link the two entries.
            yield return new ExifTagInfo(
                ExifTagId.TransferFunction,
                name: "TransferFunction",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.Software,
                name: "Software",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // First of two entries sharing ExifTagId.DateTime. Being earlier, it wins in the id
            // index, so TagById(ExifTagId.DateTime).Name is "DateTime".
            yield return new ExifTagInfo(
                ExifTagId.DateTime,
                name: "DateTime",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // This alias is registered for ExifTagId.DateTime under the name ModifyDate.
            // TagByName("ModifyDate").Id equals ExifTagId.DateTime, yet
            // TagById(ExifTagId.DateTime) returns the entry above, so the two lookups return
            // different objects for the same id.
            yield return new ExifTagInfo(
                ExifTagId.DateTime,
                name: "ModifyDate",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // Artist is AsciiChar. As with the other text entries, no argument here records a
            // length limit.
            yield return new ExifTagInfo(
                ExifTagId.Artist,
                name: "Artist",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.HostComputer,
                name: "HostComputer",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.Predictor,
                name: "Predictor",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // WhitePoint and PrimaryChromaticities are Rational. No argument passed here gives a
            // value count, so the catalog records the element type only, not how many values a tag
            // carries.
            yield return new ExifTagInfo(
                ExifTagId.WhitePoint,
                name: "WhitePoint",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.PrimaryChromaticities,
                name: "PrimaryChromaticities",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            // ColorMap is Unknown and has a separate key from ColorTable further down, which is
            // also Unknown.
            yield return new ExifTagInfo(
                ExifTagId.ColorMap,
                name: "ColorMap",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.HalftoneHints,
                name: "HalftoneHints",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // TileWidth and TileLength are Long and have distinct ids. Unlike the ImageWidth and
            // ImageLength pair, both are reachable by id.
            yield return new ExifTagInfo(
                ExifTagId.TileWidth,
                name: "TileWidth",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.TileLength,
                name: "TileLength",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            // TileOffsets and TileByteCounts are Unknown, whereas ThumbnailOffset and
            // ThumbnailLength further down are Long.
            yield return new ExifTagInfo(
                ExifTagId.TileOffsets,
                name: "TileOffsets",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.TileByteCounts,
                name: "TileByteCounts",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // This entry and the two after it are all Unknown and have distinct names, so each
            // gets its own key in both indexes.
            yield return new ExifTagInfo(
                ExifTagId.BadFaxLines,
                name: "BadFaxLines",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.CleanFaxData,
                name: "CleanFaxData",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ConsecutiveBadFaxLines,
                name: "ConsecutiveBadFaxLines",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // InkSet is Short, while InkNames and NumberofInks below are Unknown. The comparer
            // ignores case, so a lookup for "NumberOfInks" still finds the entry spelled
            // NumberofInks.
            yield return new ExifTagInfo(
                ExifTagId.InkSet,
                name: "InkSet",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.InkNames,
                name: "InkNames",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.NumberofInks,
                name: "NumberofInks",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // DotRange is declared AsciiChar, unlike the Unknown entries around it.
            yield return new ExifTagInfo(
                ExifTagId.DotRange,
                name: "DotRange",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.TargetPrinter,
                name: "TargetPrinter",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ExtraSamples,
                name: "ExtraSamples",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.SampleFormat,
                name: "SampleFormat",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // SMinSampleValue and SMaxSampleValue are separate keys from MinSampleValue and
            // MaxSampleValue above. Whole-string comparison keeps "SMinSampleValue" from matching
            // "MinSampleValue".
            yield return new ExifTagInfo(
                ExifTagId.SMinSampleValue,
                name: "SMinSampleValue",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.SMaxSampleValue,
                name: "SMaxSampleValue",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.TransferRange,
                name: "TransferRange",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ClipPath and the two clip-path unit entries are Unknown; their names differ only by
            // a leading letter, yet remain distinct keys.
            yield return new ExifTagInfo(
                ExifTagId.ClipPath,
                name: "ClipPath",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.XClipPathUnits,
                name: "XClipPathUnits",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.YClipPathUnits,
                name: "YClipPathUnits",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.Indexed,
                name: "Indexed",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // JPEGTables and JPEGTablesOther further down are separate ids and separate names, so
            // a lookup for one never returns the other.
            yield return new ExifTagInfo(
                ExifTagId.JPEGTables,
                name: "JPEGTables",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.OPIProxy,
                name: "OPIProxy",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.GlobalParametersIFD,
                name: "GlobalParametersIFD",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ProfileType,
                name: "ProfileType",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.FaxProfile,
                name: "FaxProfile",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.CodingMethods,
                name: "CodingMethods",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.VersionYear,
                name: "VersionYear",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ModeNumber,
                name: "ModeNumber",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.Decode,
                name: "Decode",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.DefaultImageColor,
                name: "DefaultImageColor",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.T82Options,
                name: "T82Options",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.JPEGTablesOther,
                name: "JPEGTablesOther",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.JPEGProc,
                name: "JPEGProc",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ThumbnailOffset and ThumbnailLength are declared Long, unlike the Unknown offset and
            // byte-count entries for tiles above.
            yield return new ExifTagInfo(
                ExifTagId.ThumbnailOffset,
                name: "ThumbnailOffset",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.ThumbnailLength,
                name: "ThumbnailLength",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            // The entries from here through JPEGACTables are all Unknown, so DataType gives
            // callers no concrete type for any of them.
            yield return new ExifTagInfo(
                ExifTagId.JPEGRestartInterval,
                name: "JPEGRestartInterval",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.JPEGLosslessPredictors,
                name: "JPEGLosslessPredictors",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.JPEGPointTransforms,
                name: "JPEGPointTransforms",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.JPEGQTables,
                name: "JPEGQTables",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.JPEGDCTables,
                name: "JPEGDCTables",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.JPEGACTables,
                name: "JPEGACTables",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // YCbCrCoefficients is Rational, while YCbCrSubSampling and YCbCrPositioning are
            // Short. A lookup for "ycbcrsubsampling" finds its entry because the comparer ignores
            // case.
            yield return new ExifTagInfo(
                ExifTagId.YCbCrCoefficients,
                name: "YCbCrCoefficients",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.YCbCrSubSampling,
                name: "YCbCrSubSampling",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.YCbCrPositioning,
                name: "YCbCrPositioning",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // ReferenceBlackWhite is Rational.
            yield return new ExifTagInfo(
                ExifTagId.ReferenceBlackWhite,
                name: "ReferenceBlackWhite",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.StripRowCounts,
                name: "StripRowCounts",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ApplicationNotes is declared Byte, not EightBitByte, so its DataType differs from
            // entries such as InteropVersion.
            yield return new ExifTagInfo(
                ExifTagId.ApplicationNotes,
                name: "ApplicationNotes",
                description: string.Empty,
                dataType: ExifTagDataType.Byte);
            yield return new ExifTagInfo(
                ExifTagId.USPTOMiscellaneous,
                name: "USPTOMiscellaneous",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // RelatedImageFileFormat is text, while RelatedImageWidth and RelatedImageHeight below
            // are Short.
            yield return new ExifTagInfo(
                ExifTagId.RelatedImageFileFormat,
                name: "RelatedImageFileFormat",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.RelatedImageWidth,
                name: "RelatedImageWidth",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.RelatedImageHeight,
                name: "RelatedImageHeight",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // Rating and RatingPercent are distinct keys; TagByName("Rating") returns this entry
            // and never RatingPercent, because keys match in full.
            yield return new ExifTagInfo(
                ExifTagId.Rating,
                name: "Rating",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.RatingPercent,
                name: "RatingPercent",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.ImageID,
                name: "ImageID",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // This entry and the three after it are Unknown. Each name must still differ from
            // every other name ignoring case, or the constructor's ToDictionary throws.
            yield return new ExifTagInfo(
                ExifTagId.WangTag1,
                name: "WangTag1",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.WangAnnotation,
                name: "WangAnnotation",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.WangTag3,
                name: "WangTag3",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.WangTag4,
                name: "WangTag4",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.Matteing,
                name: "Matteing",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // Here, "DataType" is a tag name, not the data-type argument. TagByName("DataType")
            // returns this entry, whose own declared type is Unknown.
            yield return new ExifTagInfo(
                ExifTagId.DataType,
                name: "DataType",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ImageDepth and TileDepth are Unknown and have separate ids.
            yield return new ExifTagInfo(
                ExifTagId.ImageDepth,
                name: "ImageDepth",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.TileDepth,
                name: "TileDepth",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ModelPhoto,
                name: "ModelPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.CFARepeatPatternDim,
                name: "CFARepeatPatternDim",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.CFAPatternPhoto,
                name: "CFAPatternPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.BatteryLevel,
                name: "BatteryLevel",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.VelnetoIFD,
                name: "VelnetoIFD",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.Copyright,
                name: "Copyright",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // ExposureTime and FNumber are Rational. ExposureTime is a separate key from Exposure
            // further down, which is AsciiChar, and whole-string matching keeps the two apart.
            yield return new ExifTagInfo(
                ExifTagId.ExposureTime,
                name: "ExposureTime",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.FNumber,
                name: "FNumber",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.MDFileTag,
                name: "MDFileTag",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.MDScalePixel,
                name: "MDScalePixel",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.MDColorTable,
                name: "MDColorTable",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.MDLabName,
                name: "MDLabName",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.MDSampleInfo,
                name: "MDSampleInfo",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.MDPrepDate,
                name: "MDPrepDate",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.MDPrepTime,
                name: "MDPrepTime",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.MDFileUnits,
                name: "MDFileUnits",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.PixelScale,
                name: "PixelScale",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.AdventScale,
                name: "AdventScale",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.AdventRevision,
                name: "AdventRevision",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.UIC1Tag,
                name: "UIC1Tag",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.UIC2Tag,
                name: "UIC2Tag",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.UIC3Tag,
                name: "UIC3Tag",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.UIC4Tag,
                name: "UIC4Tag",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // This entry is declared Long. The underscore is part of its key, so the same name
            // without the underscore does not find it.
            yield return new ExifTagInfo(
                ExifTagId.IPTC_NAA,
                name: "IPTC_NAA",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.IntergraphPacketData,
                name: "IntergraphPacketData",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.IntergraphFlagRegisters,
                name: "IntergraphFlagRegisters",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.IntergraphMatrix,
                name: "IntergraphMatrix",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.INGRReserved,
                name: "INGRReserved",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ModelTiePoint is Unknown, as is ModelTransform further down; they are separate ids.
            yield return new ExifTagInfo(
                ExifTagId.ModelTiePoint,
                name: "ModelTiePoint",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.Site,
                name: "Site",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ColorSequence,
                name: "ColorSequence",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.IT8Header,
                name: "IT8Header",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.RasterPadding,
                name: "RasterPadding",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.BitsPerRunLength,
                name: "BitsPerRunLength",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.BitsPerExtendedRunLength,
                name: "BitsPerExtendedRunLength",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ColorTable,
                name: "ColorTable",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ImageColorIndicator,
                name: "ImageColorIndicator",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.BackgroundColorIndicator,
                name: "BackgroundColorIndicator",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ImageColorValue,
                name: "ImageColorValue",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.BackgroundColorValue,
                name: "BackgroundColorValue",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.PixelIntensityRange,
                name: "PixelIntensityRange",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.TransparencyIndicator,
                name: "TransparencyIndicator",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ColorCharacterization,
                name: "ColorCharacterization",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.HCUsage,
                name: "HCUsage",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.TrapIndicator,
                name: "TrapIndicator",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.CMYKEquivalent,
                name: "CMYKEquivalent",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.SEMInfo,
                name: "SEMInfo",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.AFCP_IPTC,
                name: "AFCP_IPTC",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.PixelMagicJBIGOptions,
                name: "PixelMagicJBIGOptions",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ModelTransform,
                name: "ModelTransform",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.WB_GRGBLevels,
                name: "WB_GRGBLevels",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.LeafData,
                name: "LeafData",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.PhotoshopSettings,
                name: "PhotoshopSettings",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ExifOffset is declared Long. The catalog stores only the declared type, so nothing
            // in this class follows the offset to another directory.
            yield return new ExifTagInfo(
                ExifTagId.ExifOffset,
                name: "ExifOffset",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            // This entry is Unknown, while AsShotICCProfile and CurrentICCProfile further down are
            // EightBitByte; all three are separate keys.
            yield return new ExifTagInfo(
                ExifTagId.ICC_Profile,
                name: "ICC_Profile",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.TIFF_FXExtensions,
                name: "TIFF_FXExtensions",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.MultiProfiles,
                name: "MultiProfiles",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.SharedData,
                name: "SharedData",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.T88Options,
                name: "T88Options",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ImageLayer,
                name: "ImageLayer",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.GeoTiffDirectory,
                name: "GeoTiffDirectory",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.GeoTiffDoubleParams,
                name: "GeoTiffDoubleParams",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.GeoTiffAsciiParams,
                name: "GeoTiffAsciiParams",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ExposureProgram is Short, and SpectralSensitivity below is AsciiChar.
            yield return new ExifTagInfo(
                ExifTagId.ExposureProgram,
                name: "ExposureProgram",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.SpectralSensitivity,
                name: "SpectralSensitivity",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // GPSInfo is declared Unknown and is separate from the GPS entries at the end of the
            // list. Keys match in full, so "GPSInfo" finds only this entry.
            yield return new ExifTagInfo(
                ExifTagId.GPSInfo,
                name: "GPSInfo",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ISO is declared Short, while ISOSpeed and the related entries below are Long. "ISO"
            // and "ISOSpeed" are separate keys, because comparison covers the whole string.
            yield return new ExifTagInfo(
                ExifTagId.ISO,
                name: "ISO",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.Opto_ElectricConvFactor,
                name: "Opto_ElectricConvFactor",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.Interlace,
                name: "Interlace",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // TimeZoneOffset is declared SignedShort, unlike the unsigned Short entries around it.
            yield return new ExifTagInfo(
                ExifTagId.TimeZoneOffset,
                name: "TimeZoneOffset",
                description: string.Empty,
                dataType: ExifTagDataType.SignedShort);
            yield return new ExifTagInfo(
                ExifTagId.SelfTimerMode,
                name: "SelfTimerMode",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.SensitivityType,
                name: "SensitivityType",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.StandardOutputSensitivity,
                name: "StandardOutputSensitivity",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.RecommendedExposureIndex,
                name: "RecommendedExposureIndex",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.ISOSpeed,
                name: "ISOSpeed",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.ISOSpeedLatitudeyyy,
                name: "ISOSpeedLatitudeyyy",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.ISOSpeedLatitudezzz,
                name: "ISOSpeedLatitudezzz",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.FaxRecvParams,
                name: "FaxRecvParams",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.FaxSubAddress,
                name: "FaxSubAddress",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.FaxRecvTime,
                name: "FaxRecvTime",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.LeafSubIFD,
                name: "LeafSubIFD",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ExifVersion is EightBitByte, as is ComponentsConfiguration below. The GPS version
            // entry at the end of the list is Byte instead.
            yield return new ExifTagInfo(
                ExifTagId.ExifVersion,
                name: "ExifVersion",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            // DateTimeOriginal and CreateDate have separate ids and separate entries, unlike
            // DateTime and ModifyDate above, which share one id.
            yield return new ExifTagInfo(
                ExifTagId.DateTimeOriginal,
                name: "DateTimeOriginal",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.CreateDate,
                name: "CreateDate",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.ComponentsConfiguration,
                name: "ComponentsConfiguration",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            yield return new ExifTagInfo(
                ExifTagId.CompressedBitsPerPixel,
                name: "CompressedBitsPerPixel",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            // ShutterSpeedValue is SignedRational, while ApertureValue below is Rational. The
            // signed form admits negative values such as -1/3.
            yield return new ExifTagInfo(
                ExifTagId.ShutterSpeedValue,
                name: "ShutterSpeedValue",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            yield return new ExifTagInfo(
                ExifTagId.ApertureValue,
                name: "ApertureValue",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            // BrightnessValue is SignedRational and a separate key from Brightness further down,
            // which is AsciiChar.
            yield return new ExifTagInfo(
                ExifTagId.BrightnessValue,
                name: "BrightnessValue",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            // First of two entries for ExifTagId.ExposureBiasValue. It wins in the id index, so
            // TagById(ExifTagId.ExposureBiasValue).Name is "ExposureBiasValue".
            yield return new ExifTagInfo(
                ExifTagId.ExposureBiasValue,
                name: "ExposureBiasValue",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            // This alias under ExifTagId.ExposureBiasValue is named ExposureCompensation. It is
            // found only by name, and Values yields the entry above in its place. Both declare
            // SignedRational, so type-based handling gives the same result whichever lookup a
            // caller uses.
            yield return new ExifTagInfo(
                ExifTagId.ExposureBiasValue,
                name: "ExposureCompensation",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            yield return new ExifTagInfo(
                ExifTagId.MaxApertureValue,
                name: "MaxApertureValue",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            // SubjectDistance is Rational, while SubjectDistanceRange further down is Short and
            // has its own key.
            yield return new ExifTagInfo(
                ExifTagId.SubjectDistance,
                name: "SubjectDistance",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.MeteringMode,
                name: "MeteringMode",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.LightSource,
                name: "LightSource",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // Flash is Short. FlashEnergy below is Unknown, and FlashEnergyPhoto further down is
            // Rational; all three are separate ids.
            yield return new ExifTagInfo(
                ExifTagId.Flash,
                name: "Flash",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.FocalLength,
                name: "FocalLength",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.FlashEnergy,
                name: "FlashEnergy",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.SpatialFrequencyResponse,
                name: "SpatialFrequencyResponse",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.Noise,
                name: "Noise",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // FocalPlaneXResolution, FocalPlaneYResolution and FocalPlaneResolutionUnit are
            // Unknown here. The entries with the same names plus a Photo suffix further down are
            // Rational and Short. They are separate ids, so looking up one never returns the
            // other.
            yield return new ExifTagInfo(
                ExifTagId.FocalPlaneXResolution,
                name: "FocalPlaneXResolution",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.FocalPlaneYResolution,
                name: "FocalPlaneYResolution",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.FocalPlaneResolutionUnit,
                name: "FocalPlaneResolutionUnit",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ImageNumber is Long, whereas ImageNumberPhoto further down is Unknown.
            yield return new ExifTagInfo(
                ExifTagId.ImageNumber,
                name: "ImageNumber",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            // SecurityClassification and ImageHistory are AsciiChar, while their Photo-suffixed
            // counterparts further down are Unknown.
            yield return new ExifTagInfo(
                ExifTagId.SecurityClassification,
                name: "SecurityClassification",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.ImageHistory,
                name: "ImageHistory",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // SubjectArea is Short, like SubjectLocation further down; the two have separate ids.
            yield return new ExifTagInfo(
                ExifTagId.SubjectArea,
                name: "SubjectArea",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // ExposureIndex is Unknown, while ExposureIndexPhoto further down is Rational.
            yield return new ExifTagInfo(
                ExifTagId.ExposureIndex,
                name: "ExposureIndex",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.TIFF_EPStandardID,
                name: "TIFF_EPStandardID",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // SensingMethod is Unknown, while SensingMethodPhoto further down is Short.
            yield return new ExifTagInfo(
                ExifTagId.SensingMethod,
                name: "SensingMethod",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.CIP3DataFile,
                name: "CIP3DataFile",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.CIP3Sheet,
                name: "CIP3Sheet",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.CIP3Side,
                name: "CIP3Side",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.StoNits,
                name: "StoNits",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // UserComment is declared EightBitByte rather than AsciiChar.
            yield return new ExifTagInfo(
                ExifTagId.UserComment,
                name: "UserComment",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            // SubSecTime and the two entries after it are AsciiChar and have three distinct keys.
            yield return new ExifTagInfo(
                ExifTagId.SubSecTime,
                name: "SubSecTime",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.SubSecTimeOriginal,
                name: "SubSecTimeOriginal",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.SubSecTimeDigitized,
                name: "SubSecTimeDigitized",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // This entry and the two after it are Unknown.
            yield return new ExifTagInfo(
                ExifTagId.MSDocumentText,
                name: "MSDocumentText",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.MSPropertySetStorage,
                name: "MSPropertySetStorage",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.MSDocumentTextPosition,
                name: "MSDocumentTextPosition",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ImageSourceData is EightBitByte.
            yield return new ExifTagInfo(
                ExifTagId.ImageSourceData,
                name: "ImageSourceData",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            // This entry and the four after it are declared Byte. A caller choosing behaviour by
            // DataType treats them like the other Byte entries, not like the AsciiChar ones.
            yield return new ExifTagInfo(
                ExifTagId.XPTitle,
                name: "XPTitle",
                description: string.Empty,
                dataType: ExifTagDataType.Byte);
            yield return new ExifTagInfo(
                ExifTagId.XPComment,
                name: "XPComment",
                description: string.Empty,
                dataType: ExifTagDataType.Byte);
            yield return new ExifTagInfo(
                ExifTagId.XPAuthor,
                name: "XPAuthor",
                description: string.Empty,
                dataType: ExifTagDataType.Byte);
            yield return new ExifTagInfo(
                ExifTagId.XPKeywords,
                name: "XPKeywords",
                description: string.Empty,
                dataType: ExifTagDataType.Byte);
            yield return new ExifTagInfo(
                ExifTagId.XPSubject,
                name: "XPSubject",
                description: string.Empty,
                dataType: ExifTagDataType.Byte);
            yield return new ExifTagInfo(
                ExifTagId.FlashpixVersion,
                name: "FlashpixVersion",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            // ColorSpace is declared Short.
            yield return new ExifTagInfo(
                ExifTagId.ColorSpace,
                name: "ColorSpace",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // ExifImageWidth and ExifImageHeight are Short, while ImageWidth and ImageHeight near
            // the top are Long. They are separate ids and keep their own types.
            yield return new ExifTagInfo(
                ExifTagId.ExifImageWidth,
                name: "ExifImageWidth",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.ExifImageHeight,
                name: "ExifImageHeight",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // RelatedSoundFile is AsciiChar.
            yield return new ExifTagInfo(
                ExifTagId.RelatedSoundFile,
                name: "RelatedSoundFile",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // InteropOffset is Long and has its own id, separate from InteropIndex and
            // InteropVersion at the top of the list.
            yield return new ExifTagInfo(
                ExifTagId.InteropOffset,
                name: "InteropOffset",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            // FlashEnergyPhoto is Rational, unlike FlashEnergy above, which is Unknown.
            yield return new ExifTagInfo(
                ExifTagId.FlashEnergyPhoto,
                name: "FlashEnergyPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.SpatialFrequencyResponsePhoto,
                name: "SpatialFrequencyResponsePhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.NoisePhoto,
                name: "NoisePhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // FocalPlaneXResolutionPhoto and FocalPlaneYResolutionPhoto are Rational, and
            // FocalPlaneResolutionUnitPhoto is Short; their unsuffixed counterparts above are
            // Unknown.
            yield return new ExifTagInfo(
                ExifTagId.FocalPlaneXResolutionPhoto,
                name: "FocalPlaneXResolutionPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.FocalPlaneYResolutionPhoto,
                name: "FocalPlaneYResolutionPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.FocalPlaneResolutionUnitPhoto,
                name: "FocalPlaneResolutionUnitPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.ImageNumberPhoto,
                name: "ImageNumberPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.SecurityClassificationPhoto,
                name: "SecurityClassificationPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ImageHistoryPhoto,
                name: "ImageHistoryPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // SubjectLocation is Short.
            yield return new ExifTagInfo(
                ExifTagId.SubjectLocation,
                name: "SubjectLocation",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.ExposureIndexPhoto,
                name: "ExposureIndexPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.TIFF_EPStandardIDPhoto,
                name: "TIFF_EPStandardIDPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.SensingMethodPhoto,
                name: "SensingMethodPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // FileSource, SceneType and CFAPattern are EightBitByte. CFAPatternPhoto, listed
            // earlier, is Unknown and has a separate key.
            yield return new ExifTagInfo(
                ExifTagId.FileSource,
                name: "FileSource",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            yield return new ExifTagInfo(
                ExifTagId.SceneType,
                name: "SceneType",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            yield return new ExifTagInfo(
                ExifTagId.CFAPattern,
                name: "CFAPattern",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            // CustomRendered through SceneCaptureType are Short, except DigitalZoomRatio, which is
            // Rational.
            yield return new ExifTagInfo(
                ExifTagId.CustomRendered,
                name: "CustomRendered",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.ExposureMode,
                name: "ExposureMode",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.WhiteBalance,
                name: "WhiteBalance",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.DigitalZoomRatio,
                name: "DigitalZoomRatio",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.FocalLengthIn35mmFormat,
                name: "FocalLengthIn35mmFormat",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.SceneCaptureType,
                name: "SceneCaptureType",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // GainControl, Contrast, Saturation and Sharpness are Short, while the Other-suffixed
            // entries near the end are AsciiChar with their own ids.
            yield return new ExifTagInfo(
                ExifTagId.GainControl,
                name: "GainControl",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.Contrast,
                name: "Contrast",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.Saturation,
                name: "Saturation",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.Sharpness,
                name: "Sharpness",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // DeviceSettingDescription is Unknown.
            yield return new ExifTagInfo(
                ExifTagId.DeviceSettingDescription,
                name: "DeviceSettingDescription",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.SubjectDistanceRange,
                name: "SubjectDistanceRange",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // ImageUniqueID is AsciiChar.
            yield return new ExifTagInfo(
                ExifTagId.ImageUniqueID,
                name: "ImageUniqueID",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // OwnerName and OwnerNameOther further down are separate keys; "OwnerName" does not
            // match "OwnerNameOther", because keys match in full.
            yield return new ExifTagInfo(
                ExifTagId.OwnerName,
                name: "OwnerName",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // SerialNumberPhoto, CameraSerialNumber and SerialNumber further down are three
            // distinct keys, all declared AsciiChar.
            yield return new ExifTagInfo(
                ExifTagId.SerialNumberPhoto,
                name: "SerialNumberPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // LensInfo is Rational, while LensMake, LensModel and LensSerialNumber below are
            // AsciiChar. The key "Lens" further down matches none of them.
            yield return new ExifTagInfo(
                ExifTagId.LensInfo,
                name: "LensInfo",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.LensMake,
                name: "LensMake",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.LensModel,
                name: "LensModel",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.LensSerialNumber,
                name: "LensSerialNumber",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.GDALMetadata,
                name: "GDALMetadata",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.GDALNoData,
                name: "GDALNoData",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // Gamma is Rational.
            yield return new ExifTagInfo(
                ExifTagId.Gamma,
                name: "Gamma",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            // This entry and the five after it are Unknown.
            yield return new ExifTagInfo(
                ExifTagId.ExpandSoftware,
                name: "ExpandSoftware",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ExpandLens,
                name: "ExpandLens",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ExpandFilm,
                name: "ExpandFilm",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ExpandFilterLens,
                name: "ExpandFilterLens",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ExpandScanner,
                name: "ExpandScanner",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ExpandFlashLamp,
                name: "ExpandFlashLamp",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // PixelFormat and the entries after it through AlphaDataDiscard are Unknown.
            yield return new ExifTagInfo(
                ExifTagId.PixelFormat,
                name: "PixelFormat",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.Transformation,
                name: "Transformation",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.Uncompressed,
                name: "Uncompressed",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ImageType,
                name: "ImageType",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ImageWidthPhoto and ImageHeightPhoto are Unknown and have their own ids, separate
            // from ImageWidth, ImageHeight and ExifImageWidth.
            yield return new ExifTagInfo(
                ExifTagId.ImageWidthPhoto,
                name: "ImageWidthPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ImageHeightPhoto,
                name: "ImageHeightPhoto",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.WidthResolution,
                name: "WidthResolution",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.HeightResolution,
                name: "HeightResolution",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ImageOffset,
                name: "ImageOffset",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ImageByteCount,
                name: "ImageByteCount",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.AlphaOffset,
                name: "AlphaOffset",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.AlphaByteCount,
                name: "AlphaByteCount",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.ImageDataDiscard,
                name: "ImageDataDiscard",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.AlphaDataDiscard,
                name: "AlphaDataDiscard",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.OceScanjobDesc,
                name: "OceScanjobDesc",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.OceApplicationSelector,
                name: "OceApplicationSelector",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.OceIDNumber,
                name: "OceIDNumber",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.OceImageLogic,
                name: "OceImageLogic",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.Annotations,
                name: "Annotations",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.PrintIM,
                name: "PrintIM",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            yield return new ExifTagInfo(
                ExifTagId.USPTOOriginalContentType,
                name: "USPTOOriginalContentType",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // This entry and the next are declared Byte.
            yield return new ExifTagInfo(
                ExifTagId.DNGVersion,
                name: "DNGVersion",
                description: string.Empty,
                dataType: ExifTagDataType.Byte);
            yield return new ExifTagInfo(
                ExifTagId.DNGBackwardVersion,
                name: "DNGBackwardVersion",
                description: string.Empty,
                dataType: ExifTagDataType.Byte);
            // UniqueCameraModel and LocalizedCameraModel are AsciiChar and have distinct keys.
            yield return new ExifTagInfo(
                ExifTagId.UniqueCameraModel,
                name: "UniqueCameraModel",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.LocalizedCameraModel,
                name: "LocalizedCameraModel",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.CFAPlaneColor,
                name: "CFAPlaneColor",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.CFALayout,
                name: "CFALayout",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.LinearizationTable,
                name: "LinearizationTable",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // BlackLevelRepeatDim is Short and BlackLevel is Rational, while BlackLevelDeltaH and
            // BlackLevelDeltaV are Unknown.
            yield return new ExifTagInfo(
                ExifTagId.BlackLevelRepeatDim,
                name: "BlackLevelRepeatDim",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.BlackLevel,
                name: "BlackLevel",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.BlackLevelDeltaH,
                name: "BlackLevelDeltaH",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.BlackLevelDeltaV,
                name: "BlackLevelDeltaV",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // WhiteLevel is Long.
            yield return new ExifTagInfo(
                ExifTagId.WhiteLevel,
                name: "WhiteLevel",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            // DefaultScale is Rational, while DefaultCropOrigin and DefaultCropSize below are
            // Long.
            yield return new ExifTagInfo(
                ExifTagId.DefaultScale,
                name: "DefaultScale",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.DefaultCropOrigin,
                name: "DefaultCropOrigin",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.DefaultCropSize,
                name: "DefaultCropSize",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            // ColorMatrix1 and the matrix entries after it are SignedRational, which admits
            // negative coefficients such as -1/2. The trailing digit is part of each key, so
            // "ColorMatrix" alone finds nothing.
            yield return new ExifTagInfo(
                ExifTagId.ColorMatrix1,
                name: "ColorMatrix1",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            yield return new ExifTagInfo(
                ExifTagId.ColorMatrix2,
                name: "ColorMatrix2",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            yield return new ExifTagInfo(
                ExifTagId.CameraCalibration1,
                name: "CameraCalibration1",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            yield return new ExifTagInfo(
                ExifTagId.CameraCalibration2,
                name: "CameraCalibration2",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            yield return new ExifTagInfo(
                ExifTagId.ReductionMatrix1,
                name: "ReductionMatrix1",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            yield return new ExifTagInfo(
                ExifTagId.ReductionMatrix2,
                name: "ReductionMatrix2",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            // AnalogBalance, AsShotNeutral and AsShotWhiteXY are Rational.
            yield return new ExifTagInfo(
                ExifTagId.AnalogBalance,
                name: "AnalogBalance",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.AsShotNeutral,
                name: "AsShotNeutral",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.AsShotWhiteXY,
                name: "AsShotWhiteXY",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            // BaselineExposure is SignedRational, while BaselineNoise and BaselineSharpness below
            // are Rational.
            yield return new ExifTagInfo(
                ExifTagId.BaselineExposure,
                name: "BaselineExposure",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            yield return new ExifTagInfo(
                ExifTagId.BaselineNoise,
                name: "BaselineNoise",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.BaselineSharpness,
                name: "BaselineSharpness",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            // BayerGreenSplit is Long.
            yield return new ExifTagInfo(
                ExifTagId.BayerGreenSplit,
                name: "BayerGreenSplit",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.LinearResponseLimit,
                name: "LinearResponseLimit",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            // CameraSerialNumber is AsciiChar and is a separate key from SerialNumber and
            // SerialNumberPhoto.
            yield return new ExifTagInfo(
                ExifTagId.CameraSerialNumber,
                name: "CameraSerialNumber",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.DNGLensInfo,
                name: "DNGLensInfo",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.ChromaBlurRadius,
                name: "ChromaBlurRadius",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.AntiAliasStrength,
                name: "AntiAliasStrength",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.ShadowScale,
                name: "ShadowScale",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            // MakerNoteSafety is Short.
            yield return new ExifTagInfo(
                ExifTagId.MakerNoteSafety,
                name: "MakerNoteSafety",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.RawImageSegmentation,
                name: "RawImageSegmentation",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // CalibrationIlluminant1 and CalibrationIlluminant2 are Short; each trailing digit
            // makes a separate key.
            yield return new ExifTagInfo(
                ExifTagId.CalibrationIlluminant1,
                name: "CalibrationIlluminant1",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.CalibrationIlluminant2,
                name: "CalibrationIlluminant2",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            yield return new ExifTagInfo(
                ExifTagId.BestQualityScale,
                name: "BestQualityScale",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            // RawDataUniqueID is Byte.
            yield return new ExifTagInfo(
                ExifTagId.RawDataUniqueID,
                name: "RawDataUniqueID",
                description: string.Empty,
                dataType: ExifTagDataType.Byte);
            yield return new ExifTagInfo(
                ExifTagId.AliasLayerMetadata,
                name: "AliasLayerMetadata",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // OriginalRawFileName is AsciiChar, while OriginalRawFileData below is EightBitByte.
            yield return new ExifTagInfo(
                ExifTagId.OriginalRawFileName,
                name: "OriginalRawFileName",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.OriginalRawFileData,
                name: "OriginalRawFileData",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            // ActiveArea and MaskedAreas are Long.
            yield return new ExifTagInfo(
                ExifTagId.ActiveArea,
                name: "ActiveArea",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.MaskedAreas,
                name: "MaskedAreas",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            // AsShotICCProfile is EightBitByte, and AsShotPreProfileMatrix below is
            // SignedRational.
            yield return new ExifTagInfo(
                ExifTagId.AsShotICCProfile,
                name: "AsShotICCProfile",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            yield return new ExifTagInfo(
                ExifTagId.AsShotPreProfileMatrix,
                name: "AsShotPreProfileMatrix",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            yield return new ExifTagInfo(
                ExifTagId.CurrentICCProfile,
                name: "CurrentICCProfile",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            yield return new ExifTagInfo(
                ExifTagId.CurrentPreProfileMatrix,
                name: "CurrentPreProfileMatrix",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            yield return new ExifTagInfo(
                ExifTagId.ColorimetricReference,
                name: "ColorimetricReference",
                description: string.Empty,
                dataType: ExifTagDataType.Short);
            // This entry and the next are EightBitByte. Their names differ by a trailing digit, so
            // each is its own key.
            yield return new ExifTagInfo(
                ExifTagId.PanasonicTitle,
                name: "PanasonicTitle",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            yield return new ExifTagInfo(
                ExifTagId.PanasonicTitle2,
                name: "PanasonicTitle2",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            yield return new ExifTagInfo(
                ExifTagId.CameraCalibrationSig,
                name: "CameraCalibrationSig",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.ProfileCalibrationSig,
                name: "ProfileCalibrationSig",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // ProfileIFD is Unknown.
            yield return new ExifTagInfo(
                ExifTagId.ProfileIFD,
                name: "ProfileIFD",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.AsShotProfileName,
                name: "AsShotProfileName",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // NoiseReductionApplied is Rational.
            yield return new ExifTagInfo(
                ExifTagId.NoiseReductionApplied,
                name: "NoiseReductionApplied",
                description: string.Empty,
                dataType: ExifTagDataType.Rational);
            yield return new ExifTagInfo(
                ExifTagId.ProfileName,
                name: "ProfileName",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.ProfileHueSatMapDims,
                name: "ProfileHueSatMapDims",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            // ProfileHueSatMapData1, ProfileHueSatMapData2 and ProfileToneCurve are declared
            // Float, a data type used by no entry above this point.
            yield return new ExifTagInfo(
                ExifTagId.ProfileHueSatMapData1,
                name: "ProfileHueSatMapData1",
                description: string.Empty,
                dataType: ExifTagDataType.Float);
            yield return new ExifTagInfo(
                ExifTagId.ProfileHueSatMapData2,
                name: "ProfileHueSatMapData2",
                description: string.Empty,
                dataType: ExifTagDataType.Float);
            yield return new ExifTagInfo(
                ExifTagId.ProfileToneCurve,
                name: "ProfileToneCurve",
                description: string.Empty,
                dataType: ExifTagDataType.Float);
            // ProfileEmbedPolicy is Long.
            yield return new ExifTagInfo(
                ExifTagId.ProfileEmbedPolicy,
                name: "ProfileEmbedPolicy",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.ProfileCopyright,
                name: "ProfileCopyright",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // ForwardMatrix1 and ForwardMatrix2 are SignedRational.
            yield return new ExifTagInfo(
                ExifTagId.ForwardMatrix1,
                name: "ForwardMatrix1",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            yield return new ExifTagInfo(
                ExifTagId.ForwardMatrix2,
                name: "ForwardMatrix2",
                description: string.Empty,
                dataType: ExifTagDataType.SignedRational);
            // The preview name, version and settings-name entries are AsciiChar,
            // PreviewSettingsDigest is Byte, and PreviewColorSpace is Long.
            yield return new ExifTagInfo(
                ExifTagId.PreviewApplicationName,
                name: "PreviewApplicationName",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.PreviewApplicationVersion,
                name: "PreviewApplicationVersion",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.PreviewSettingsName,
                name: "PreviewSettingsName",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.PreviewSettingsDigest,
                name: "PreviewSettingsDigest",
                description: string.Empty,
                dataType: ExifTagDataType.Byte);
            yield return new ExifTagInfo(
                ExifTagId.PreviewColorSpace,
                name: "PreviewColorSpace",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.PreviewDateTime,
                name: "PreviewDateTime",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // RawImageDigest and OriginalRawFileDigest are Byte.
            yield return new ExifTagInfo(
                ExifTagId.RawImageDigest,
                name: "RawImageDigest",
                description: string.Empty,
                dataType: ExifTagDataType.Byte);
            yield return new ExifTagInfo(
                ExifTagId.OriginalRawFileDigest,
                name: "OriginalRawFileDigest",
                description: string.Empty,
                dataType: ExifTagDataType.Byte);
            yield return new ExifTagInfo(
                ExifTagId.SubTileBlockSize,
                name: "SubTileBlockSize",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.RowInterleaveFactor,
                name: "RowInterleaveFactor",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // ProfileLookTableDims is Long, and ProfileLookTableData below is Float.
            yield return new ExifTagInfo(
                ExifTagId.ProfileLookTableDims,
                name: "ProfileLookTableDims",
                description: string.Empty,
                dataType: ExifTagDataType.Long);
            yield return new ExifTagInfo(
                ExifTagId.ProfileLookTableData,
                name: "ProfileLookTableData",
                description: string.Empty,
                dataType: ExifTagDataType.Float);
            // OpcodeList1 through OpcodeList3 are Unknown and differ only by the trailing digit.
            yield return new ExifTagInfo(
                ExifTagId.OpcodeList1,
                name: "OpcodeList1",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.OpcodeList2,
                name: "OpcodeList2",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.OpcodeList3,
                name: "OpcodeList3",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.NoiseProfile,
                name: "NoiseProfile",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // Padding is EightBitByte.
            yield return new ExifTagInfo(
                ExifTagId.Padding,
                name: "Padding",
                description: string.Empty,
                dataType: ExifTagDataType.EightBitByte);
            // OffsetSchema is declared SignedLong.
            yield return new ExifTagInfo(
                ExifTagId.OffsetSchema,
                name: "OffsetSchema",
                description: string.Empty,
                dataType: ExifTagDataType.SignedLong);
            yield return new ExifTagInfo(
                ExifTagId.OwnerNameOther,
                name: "OwnerNameOther",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // SerialNumber is AsciiChar and separate from SerialNumberPhoto and
            // CameraSerialNumber.
            yield return new ExifTagInfo(
                ExifTagId.SerialNumber,
                name: "SerialNumber",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // "Lens" is a whole key, so TagByName("Lens") returns this entry and not LensMake or
            // LensModel.
            yield return new ExifTagInfo(
                ExifTagId.Lens,
                name: "Lens",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.KDC_IFD,
                name: "KDC_IFD",
                description: string.Empty,
                dataType: ExifTagDataType.Unknown);
            // RawFile and Converter are AsciiChar.
            yield return new ExifTagInfo(
                ExifTagId.RawFile,
                name: "RawFile",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.Converter,
                name: "Converter",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // WhiteBalanceOther and the Other-suffixed entries after it are AsciiChar, while
            // WhiteBalance, Contrast, Saturation and Sharpness above are Short. They are separate
            // ids, so the declared type depends on which one is looked up.
            yield return new ExifTagInfo(
                ExifTagId.WhiteBalanceOther,
                name: "WhiteBalanceOther",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // Exposure, Shadows and Brightness are AsciiChar keys, distinct from ExposureTime and
            // BrightnessValue above.
            yield return new ExifTagInfo(
                ExifTagId.Exposure,
                name: "Exposure",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.Shadows,
                name: "Shadows",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.Brightness,
                name: "Brightness",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.ContrastOther,
                name: "ContrastOther",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.SaturationOther,
                name: "SaturationOther",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.SharpnessOther,
                name: "SharpnessOther",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.SmoothnessOther,
                name: "SmoothnessOther",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.MoireFilterOther,
                name: "MoireFilterOther",
                description: string.Empty,
                dataType: ExifTagDataType.AsciiChar);
            // First of the GPS entries, which are the only ones given a non-empty description.
            // Their names start with upper-case "GPS", while the enum members start with "Gps".
            // The comparer ignores case, so TagByName(ExifTagId.GpsVersionID.ToString()) still
            // finds this entry, which is declared Byte.
            yield return new ExifTagInfo(
                ExifTagId.GpsVersionID,
                name: "GPSVersionID",
                description: "Indicates the version of <GPSInfoIFD>. The version is given as 2.0.0.0. This tag is mandatory when <GPSInfo> tag is present. (Note: The <GPSVersionID> tag is given in bytes, unlike the <ExifVersion> tag. When the version is 2.0.0.0, the tag value is 02000000.H).",
                dataType: ExifTagDataType.Byte);
            // GPSLatitudeRef is AsciiChar. It pairs with GPSLatitude only by name; the catalog
            // holds no link between a reference entry and its value entry.
            yield return new ExifTagInfo(
                ExifTagId.GpsLatitudeRef,
                name: "GPSLatitudeRef",
                description: "Indicates whether the latitude is north or south latitude. The ASCII value 'N' indicates north latitude, and 'S' is south latitude.",
                dataType: ExifTagDataType.AsciiChar);
            // Declared Rational. Following the layout in the description, 40 degrees 26.75 minutes
            // would be stored as 40/1,2675/100,0/1, since 2675/100 = 26.75. The catalog stores
            // this text and type only and parses nothing.
            yield return new ExifTagInfo(
                ExifTagId.GpsLatitude,
                name: "GPSLatitude",
                description: "Indicates the latitude. The latitude is expressed as three RATIONAL values giving the degrees, minutes, and seconds, respectively. When degrees, minutes and seconds are expressed, the format is dd/1,mm/1,ss/1. When degrees and minutes are used and, for example, fractions of minutes are given up to two decimal places, the format is dd/1,mmmm/100,0/1.",
                dataType: ExifTagDataType.Rational);
            // GPSLongitudeRef is AsciiChar and is tied to GPSLongitude by name only.
            yield return new ExifTagInfo(
                ExifTagId.GpsLongitudeRef,
                name: "GPSLongitudeRef",
                description: "Indicates whether the longitude is east or west longitude. ASCII 'E' indicates east longitude, and 'W' is west longitude.",
                dataType: ExifTagDataType.AsciiChar);
            // Uses the same three-Rational layout as GPSLatitude, with three-digit degrees; for
            // example, 122/1,30/1,0/1 gives 122 degrees 30 minutes.
            yield return new ExifTagInfo(
                ExifTagId.GpsLongitude,
                name: "GPSLongitude",
                description: "Indicates the longitude. The longitude is expressed as three RATIONAL values giving the degrees, minutes, and seconds, respectively. When degrees, minutes and seconds are expressed, the format is ddd/1,mm/1,ss/1. When degrees and minutes are used and, for example, fractions of minutes are given up to two decimal places, the format is ddd/1,mmmm/100,0/1.",
                dataType: ExifTagDataType.Rational);
            // Declared Byte rather than AsciiChar, unlike the other reference entries here, so
            // code that branches on DataType handles it differently from GPSLatitudeRef.
            yield return new ExifTagInfo(
                ExifTagId.GpsAltitudeRef,
                name: "GPSAltitudeRef",
                description: "Indicates the altitude used as the reference altitude. If the reference is sea level and the altitude is above sea level, 0 is given. If the altitude is below sea level, a value of 1 is given and the altitude is indicated as an absolute value in the GSPAltitude tag. The reference unit is meters. Note that this tag is BYTE type, unlike other reference tags.",
                dataType: ExifTagDataType.Byte);
            // Declared Rational; for example, 1523/10 gives an altitude of 152.3 in the unit the
            // description names.
            yield return new ExifTagInfo(
                ExifTagId.GpsAltitude,
                name: "GPSAltitude",
                description: "Indicates the altitude based on the reference in GPSAltitudeRef. Altitude is expressed as one RATIONAL value. The reference unit is meters.",
                dataType: ExifTagDataType.Rational);
            // Declared Rational with three values; for example, 14/1,5/1,30/1 reads as hour 14,
            // minute 5, second 30.
            yield return new ExifTagInfo(
                ExifTagId.GpsTimeStamp,
                name: "GPSTimeStamp",
                description: "Indicates the time as UTC (Coordinated Universal Time). <TimeStamp> is expressed as three RATIONAL values giving the hour, minute, and second (atomic clock).",
                dataType: ExifTagDataType.Rational);
            // GPSSatellites is AsciiChar; the description leaves its format open, so the catalog
            // offers no structure beyond text.
            yield return new ExifTagInfo(
                ExifTagId.GpsSatellites,
                name: "GPSSatellites",
                description: "Indicates the GPS satellites used for measurements. This tag can be used to describe the number of satellites, their ID number, angle of elevation, azimuth, SNR and other information in ASCII notation. The format is not specified. If the GPS receiver is incapable of taking measurements, value of the tag is set to NULL.",
                dataType: ExifTagDataType.AsciiChar);
            // GPSStatus and GPSMeasureMode are AsciiChar single-letter or single-digit codes, as
            // their descriptions list.
            yield return new ExifTagInfo(
                ExifTagId.GpsStatus,
                name: "GPSStatus",
                description: "Indicates the status of the GPS receiver when the image is recorded. \"A\" means measurement is in progress, and \"V\" means the measurement is Interoperability.",
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.GpsMeasureMode,
                name: "GPSMeasureMode",
                description: "Indicates the GPS measurement mode. \"2\" means two-dimensional measurement and \"3\" means three-dimensional measurement is in progress.",
                dataType: ExifTagDataType.AsciiChar);
            // GPSDOP is Rational.
            yield return new ExifTagInfo(
                ExifTagId.GpsDOP,
                name: "GPSDOP",
                description: "Indicates the GPS DOP (data degree of precision). An HDOP value is written during two-dimensional measurement, and PDOP during three-dimensional measurement.",
                dataType: ExifTagDataType.Rational);
            // GPSSpeedRef is AsciiChar and names the unit used to read GPSSpeed below.
            yield return new ExifTagInfo(
                ExifTagId.GpsSpeedRef,
                name: "GPSSpeedRef",
                description: "Indicates the unit used to express the GPS receiver speed of movement. \"K\" \"M\" and \"N\" represents kilometers per hour, miles per hour, and knots.",
                dataType: ExifTagDataType.AsciiChar);
            // GPSSpeed is Rational; its unit comes from GPSSpeedRef, which this catalog does not
            // link to it.
            yield return new ExifTagInfo(
                ExifTagId.GpsSpeed,
                name: "GPSSpeed",
                description: "Indicates the speed of GPS receiver movement.",
                dataType: ExifTagDataType.Rational);
            // GPSTrackRef is AsciiChar, with the same letter codes as GPSImgDirectionRef and
            // GPSDestBearingRef.
            yield return new ExifTagInfo(
                ExifTagId.GpsTrackRef,
                name: "GPSTrackRef",
                description: "Indicates the reference for giving the direction of GPS receiver movement. \"T\" denotes true direction and \"M\" is magnetic direction.",
                dataType: ExifTagDataType.AsciiChar);
            // Declared Rational; for example, 9050/100 gives 90.5, inside the 0.00 to 359.99 range
            // the description states.
            yield return new ExifTagInfo(
                ExifTagId.GpsTrack,
                name: "GPSTrack",
                description: "Indicates the direction of GPS receiver movement. The range of values is from 0.00 to 359.99.",
                dataType: ExifTagDataType.Rational);
            // GPSImgDirectionRef and GPSImgDirection mirror the track pair above: AsciiChar
            // reference, then Rational value.
            yield return new ExifTagInfo(
                ExifTagId.GpsImgDirectionRef,
                name: "GPSImgDirectionRef",
                description: "Indicates the reference for giving the direction of the image when it is captured. \"T\" denotes true direction and \"M\" is magnetic direction.",
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.GpsImgDirection,
                name: "GPSImgDirection",
                description: "Indicates the direction of the image when it was captured. The range of values is from 0.00 to 359.99.",
                dataType: ExifTagDataType.Rational);
            // GPSMapDatum is AsciiChar.
            yield return new ExifTagInfo(
                ExifTagId.GpsMapDatum,
                name: "GPSMapDatum",
                description: "Indicates the geodetic survey data used by the GPS receiver. If the survey data is restricted to Japan, the value of this tag is \"TOKYO\" or \"WGS-84\".",
                dataType: ExifTagDataType.AsciiChar);
            // The destination latitude pair repeats the layout of GPSLatitudeRef and GPSLatitude,
            // with AsciiChar reference and Rational value.
            yield return new ExifTagInfo(
                ExifTagId.GpsDestLatitudeRef,
                name: "GPSDestLatitudeRef",
                description: "Indicates whether the latitude of the destination point is north or south latitude. The ASCII value \"N\" indicates north latitude, and \"S\" is south latitude.",
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.GpsDestLatitude,
                name: "GPSDestLatitude",
                description: "Indicates the latitude of the destination point. The latitude is expressed as three RATIONAL values giving the degrees, minutes, and seconds, respectively. If latitude is expressed as degrees, minutes and seconds, a typical format would be dd/1,mm/1,ss/1. When degrees and minutes are used and, for example, fractions of minutes are given up to two decimal places, the format would be dd/1,mmmm/100,0/1.",
                dataType: ExifTagDataType.Rational);
            // The destination longitude pair repeats the layout of GPSLongitudeRef and
            // GPSLongitude.
            yield return new ExifTagInfo(
                ExifTagId.GpsDestLongitudeRef,
                name: "GPSDestLongitudeRef",
                description: "Indicates whether the longitude of the destination point is east or west longitude. ASCII \"E\" indicates east longitude, and \"W\" is west longitude.",
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.GpsDestLongitude,
                name: "GPSDestLongitude",
                description: "Indicates the longitude of the destination point. The longitude is expressed as three RATIONAL values giving the degrees, minutes, and seconds, respectively. If longitude is expressed as degrees, minutes and seconds, a typical format would be ddd/1,mm/1,ss/1. When degrees and minutes are used and, for example, fractions of minutes are given up to two decimal places, the format would be ddd/1,mmmm/100,0/1.",
                dataType: ExifTagDataType.Rational);
            // GPSDestBearingRef is AsciiChar, and GPSDestBearing below is Rational over the same
            // 0.00 to 359.99 range as GPSTrack.
            yield return new ExifTagInfo(
                ExifTagId.GpsDestBearingRef,
                name: "GPSDestBearingRef",
                description: "Indicates the reference used for giving the bearing to the destination point. \"T\" denotes true direction and \"M\" is magnetic direction.",
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.GpsDestBearing,
                name: "GPSDestBearing",
                description: "Indicates the bearing to the destination point. The range of values is from 0.00 to 359.99.",
                dataType: ExifTagDataType.Rational);
            // GPSDestDistanceRef is AsciiChar and names the unit for GPSDestDistance, which is
            // Rational.
            yield return new ExifTagInfo(
                ExifTagId.GpsDestDistanceRef,
                name: "GPSDestDistanceRef",
                description: "Indicates the unit used to express the distance to the destination point. \"K\", \"M\" and \"N\" represent kilometers, miles and knots.",
                dataType: ExifTagDataType.AsciiChar);
            yield return new ExifTagInfo(
                ExifTagId.GpsDestDistance,
                name: "GPSDestDistance",
                description: "Indicates the distance to the destination point.",
                dataType: ExifTagDataType.Rational);
            // GPSProcessingMethod and GPSAreaInformation below are declared Unknown, so DataType
            // gives no type for them even though their descriptions explain the leading
            // character-code byte.
            yield return new ExifTagInfo(
                ExifTagId.GpsProcessingMethod,
                name: "GPSProcessingMethod",
                description: "A character string recording the name of the method used for location finding. The first byte indicates the character code used, and this is followed by the name of the method.",
                dataType: ExifTagDataType.Unknown);
            yield return new ExifTagInfo(
                ExifTagId.GpsAreaInformation,
                name: "GPSAreaInformation",
                description: "A character string recording the name of the GPS area. The first byte indicates the character code used, and this is followed by the name of the GPS area.",
                dataType: ExifTagDataType.Unknown);
            // GPSDateStamp is AsciiChar and holds text in the form its description gives.
            yield return new ExifTagInfo(
                ExifTagId.GpsDateStamp,
                name: "GPSDateStamp",
                description: "A character string recording date and time information relative to UTC (Coordinated Universal Time). The format is \"YYYY:MM:DD.\".",
                dataType: ExifTagDataType.AsciiChar);
            // GPSDifferential is Short and is the last entry. Entries added after it follow the
            // same rules: one that reuses an existing id loses to the earlier entry in the id
            // index, and one whose name matches an existing name ignoring case makes the
            // constructor throw.
            yield return new ExifTagInfo(
                ExifTagId.GpsDifferential,
                name: "GPSDifferential",
                description: "Indicates whether differential correction is applied to the GPS receiver.",
                dataType: ExifTagDataType.Short);
        }
    }
}
