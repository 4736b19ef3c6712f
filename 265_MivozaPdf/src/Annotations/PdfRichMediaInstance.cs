/*
 * Wraps the dictionary of one rich media instance and keeps two wrapper fields in step with it:
 * Parameters mirrors the Params entry and Asset mirrors the Asset entry. The public constructor
 * builds a Flash instance with default parameters. The internal constructor wraps a dictionary
 * that was read, and it looks up the Asset entry in the asset collection it is given so that the
 * instance holds the same asset object as that collection. Each property setter writes the
 * wrapper's dictionary into this dictionary, or null when the value is null.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations;

/// <summary>
/// Represents rich media instance.
/// </summary>
public class PdfRichMediaInstance
{
    private PdfCosDictionary cosDictionary;
    /// <summary>
    /// This stays null for a dictionary that was read without a Params dictionary; no default is
    /// created in that case.
    /// </summary>
    private PdfRichMediaParameters parameters;
    private PdfRichMediaAsset asset;

    /// <summary>
    /// Creates new instance of <see cref="PdfRichMediaInstance"/> class.
    /// </summary>
    public PdfRichMediaInstance()
    {
        cosDictionary = new PdfCosDictionaryContainer();
        cosDictionary[PdfNames.Type] = PdfNames.RichMediaInstance;
        cosDictionary[PdfNames.Subtype] = PdfNames.Flash;
        // Going through the property setter also writes the new parameter dictionary under Params.
        Parameters = new PdfRichMediaParameters();
    }

    internal PdfRichMediaInstance(PdfCosDictionary cosDictionary, PdfRichMediaAssetCollection assets)
    {
        this.cosDictionary = cosDictionary;

        // A Params entry that is not a dictionary is treated as missing, so Parameters returns
        // null.
        PdfCosDictionary cosParam = cosDictionary[PdfNames.Params] as PdfCosDictionary;
        if (cosParam != null)
        {
            this.parameters = new PdfRichMediaParameters(cosParam);
        }

        PdfCosDictionary cosAsset = cosDictionary[PdfNames.Asset] as PdfCosDictionary;
        // Each asset's dictionary is compared with == against the Asset entry, and the loop does
        // not stop at a match, so if two assets hold the same dictionary the later one wins.
        for (int i = 0; i < assets.Count; i++)
        {
            if (assets[i].SortCommand.BatchBuildIcon == cosAsset)
            {
                asset = assets[i];
            }
        }

        // An Asset dictionary found in no entry of the collection still gets a wrapper, named
        // "RichMediaAsset", but that wrapper is not added to the collection.
        if (asset == null && cosAsset != null)
        {
            asset = new PdfRichMediaAsset("RichMediaAsset", cosAsset);
        }
    }

    internal PdfCosDictionary CosDictionary
    {
        get
        {
            return cosDictionary;
        }
        set
        {
            cosDictionary = value;
        }
    }

    /// <summary>
    /// Gets or sets specific type of rich media. Default value is <see cref="PdfRichMediaType.Unknown"/>.
    /// </summary>
    public PdfRichMediaType MediaType
    {
        get
        {
            // The mapping is the same as in the configuration: a missing Subtype, a Subtype that
            // is not a name, or an unlisted name gives Unknown.
            PdfRichMediaType mediaType = PdfRichMediaType.Unknown;
            PdfCosName val = cosDictionary[PdfNames.Subtype] as PdfCosName;
            if (val != null)
            {
                switch (val.Value)
                {
                    case "/3D":
                        {
                            mediaType = PdfRichMediaType.ThreeD;
                            break;
                        }
                    case "/Flash":
                        {
                            mediaType = PdfRichMediaType.Flash;
                            break;
                        }
                    case "/Sound":
                        {
                            mediaType = PdfRichMediaType.Sound;
                            break;
                        }
                    case "/Video":
                        {
                            mediaType = PdfRichMediaType.Video;
                            break;
                        }
                } // switch (val.Value)
            }

            return mediaType;
        }
        set
        {
            if (value == PdfRichMediaType.Unknown)
            {
                // After null is stored under Subtype, the getter reports Unknown.
                cosDictionary[PdfNames.Subtype] = null;
            }
            else
            {
                // An enum value outside these four cases leaves Subtype unchanged.
                switch (value)
                {
                    case PdfRichMediaType.ThreeD:
                        {
                            cosDictionary[PdfNames.Subtype] = PdfNames._3D;
                            break;
                        }
                    case PdfRichMediaType.Flash:
                        {
                            cosDictionary[PdfNames.Subtype] = PdfNames.Flash;
                            break;
                        }
                    case PdfRichMediaType.Sound:
                        {
                            cosDictionary[PdfNames.Subtype] = PdfNames.Sound;
                            break;
                        }
                    case PdfRichMediaType.Video:
                        {
                            cosDictionary[PdfNames.Subtype] = PdfNames.Video;
                            break;
                        }
                } // switch (value)
            } // if (value == PdfRichMediaType.Unknown)
        }
    }

    /// <summary>
    /// Gets or sets <see cref="PdfRichMediaParameters"/> to be used by rich media instance.
    /// </summary>
    public PdfRichMediaParameters Parameters
    {
        get
        {
            return parameters;
        }
        set
        {
            parameters = value;
            // Only the parameter object's dictionary is stored, so edits made later through that
            // object show up under Params.
            if (parameters != null)
            {
                cosDictionary[PdfNames.Params] = parameters.CosDictionary;
            }
            else
            {
                cosDictionary[PdfNames.Params] = null;
            }
        }
    }

    /// <summary>
    /// Gets or sets rich media asset to be used by rich media instance.
    /// </summary>
    public PdfRichMediaAsset Asset
    {
        get
        {
            return asset;
        }
        set
        {
            // The setter only writes a reference to the asset's dictionary; it does not add the
            // asset to any asset collection, so an instance can refer to an asset that is absent
            // from the content's Names array.
            asset = value;
            if (asset != null)
            {
                cosDictionary[PdfNames.Asset] = asset.SortCommand.BatchBuildIcon;
            }
            else
            {
                cosDictionary[PdfNames.Asset] = null;
            }
        }
    }
}
