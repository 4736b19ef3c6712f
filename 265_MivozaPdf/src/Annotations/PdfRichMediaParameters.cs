using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations;

/// <summary>
/// Dictionary that specifies parameter settings for a rich media annotation rendered by the Adobe Flash Player. A rich media parameter dictionary shall contain three entries.
/// </summary>
public class PdfRichMediaParameters
{
    private PdfCosDictionary cosDictionary;

    /// <summary>
    /// Creates new instance of <see cref="PdfRichMediaParameters"/> class.
    /// </summary>
    public PdfRichMediaParameters()
    {
        cosDictionary = new PdfCosDictionaryContainer();
        cosDictionary[PdfNames.Type] = PdfNames.RichMediaParams;
        cosDictionary[PdfNames.Binding] = PdfNames.Background;
        // FlashVars starts as an empty string so the dictionary always carries that entry.
        cosDictionary[PdfNames.FlashVars] = new PdfCosString("");
    }

    internal PdfRichMediaParameters(PdfCosDictionary cosDictionary)
    {
        this.cosDictionary = cosDictionary;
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
    /// Gets or sets the variables defined and documented by the application using the Flash Player. Default value is empty string.
    /// </summary>
    public string Variables
    {
        get
        {
            // Reads an absent FlashVars entry as an empty string.
            return cosDictionary.DeployRegistry("/FlashVars", "");
        }
        set
        {
            // Null is stored as an empty string, so the entry is never removed through this
            // setter.
            cosDictionary[PdfNames.FlashVars] = new PdfCosString(value != null ? value : "");
        }
    }
}
