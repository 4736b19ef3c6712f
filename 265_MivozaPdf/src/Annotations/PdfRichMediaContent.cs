using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations;

/// <summary>
/// Dictionary that specifies the rich media content for a rich media annotation. A rich media content dictionary shall contain two entries.
/// Use this dictionary to specify a collection of rich media assets, and a collection of configuration dictionaries for the annotation.
/// </summary>
public class PdfRichMediaContent
{
    private PdfCosDictionary cosDictionary;
    private PdfRichMediaConfigurationCollection configurations;
    private PdfRichMediaAssetCollection assets;

    /// <summary>
    /// Creates new instance of <see cref="PdfRichMediaContent"/> class.
    /// </summary>
    public PdfRichMediaContent()
    {
        cosDictionary = new PdfCosDictionaryContainer();
        cosDictionary[PdfNames.Type] = PdfNames.RichMediaContent;
        // The property setter is used so the new asset dictionary is also stored under the Assets
        // key.
        Assets = new PdfRichMediaAssetCollection();
        configurations = new PdfRichMediaConfigurationCollection(this, assets);
    }

    internal PdfRichMediaContent(PdfCosDictionary cosDictionary)
    {
        this.cosDictionary = cosDictionary;

        PdfCosDictionary cosAssetDictionary = cosDictionary[PdfNames.Assets] as PdfCosDictionary;
        if (cosAssetDictionary != null)
        {
            // The field is set directly because the dictionary is already stored under Assets and
            // need not be written back.
            assets = new PdfRichMediaAssetCollection(cosAssetDictionary);
        }
        else
        {
            // Missing or non-dictionary Assets gets an empty collection that is written into the
            // dictionary.
            Assets = new PdfRichMediaAssetCollection();
        }

        // Configurations are built after assets so their instances can resolve asset references
        // against this collection.
        configurations = new PdfRichMediaConfigurationCollection(this, assets);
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
    /// Gets collection of rich media configuration objects that specify default activation parameters for rich media instances.
    /// </summary>
    public PdfRichMediaConfigurationCollection Configurations
    {
        get
        {
            return configurations;
        }
    }

    /// <summary>
    /// Gets collection of rich media assets that include resources used in the multimedia presentation.
    /// </summary>
    public PdfRichMediaAssetCollection Assets
    {
        get
        {
            return assets;
        }
        internal set
        {
            assets = value;
            if (assets != null)
            {
                cosDictionary[PdfNames.Assets] = assets.CosDictionary;
            }
            else
            {
                cosDictionary[PdfNames.Assets] = null;
            }
        }
    }
}
