/*
 * Wraps the dictionary of one rich media configuration, turning its Subtype name into a
 * PdfRichMediaType value and back, and owns the collection of instances declared in it. The public
 * constructor builds a fresh Flash configuration with an empty asset collection of its own, while
 * the internal constructor wraps a dictionary that was read and takes the asset collection from
 * the caller. In both cases the configuration passes itself and that asset collection to the
 * instance collection it creates.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations;

/// <summary>
/// Represents rich media configuration.
/// </summary>
public class PdfRichMediaConfiguration
{
    /// <summary>
    /// MediaType reads and writes this field on every call, so replacing it through CosDictionary
    /// changes what MediaType sees from then on.
    /// </summary>
    private PdfCosDictionary cosDictionary;
    private PdfRichMediaInstanceCollection instances;

    /// <summary>
    /// Creates new instance of <see cref="PdfRichMediaConfiguration"/> class.
    /// </summary>
    public PdfRichMediaConfiguration()
    {
        cosDictionary = new PdfCosDictionaryContainer();
        cosDictionary[PdfNames.Type] = PdfNames.RichMediaConfiguration;
        cosDictionary[PdfNames.Subtype] = PdfNames.Flash;
        // A new configuration reports Flash as its MediaType, not Unknown, because Subtype is
        // written just above.
        instances = new PdfRichMediaInstanceCollection(this, new PdfRichMediaAssetCollection());
    }

    internal PdfRichMediaConfiguration(PdfCosDictionary cosDictionary, PdfRichMediaAssetCollection assets)
    {
        this.cosDictionary = cosDictionary;
        // The caller's asset collection is passed on as given, so instances and their owner share
        // the same asset objects.
        this.instances = new PdfRichMediaInstanceCollection(this, assets);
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
            // Unknown is returned when Subtype is missing, is not a name, or is a name other than
            // the four below; for example, /Foo gives Unknown.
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
                // Storing null under Subtype makes the getter return Unknown afterwards.
                cosDictionary[PdfNames.Subtype] = null;
            }
            else
            {
                // An enum value outside the four cases below matches none of them and leaves
                // Subtype as it was.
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
    /// Gets collection of rich media instances defined in rich media configuration.
    /// </summary>
    public PdfRichMediaInstanceCollection Instances
    {
        get
        {
            return instances;
        }
    }
}
