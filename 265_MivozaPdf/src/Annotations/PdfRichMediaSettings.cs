using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations;

/// <summary>
/// Dictionary that specifies activation and deactivation settings for rich media content. A rich media settings dictionary can have two entries.
/// </summary>
public class PdfRichMediaSettings
{
    private PdfCosDictionary cosDictionary;
    private PdfRichMediaActivation activation;
    private PdfRichMediaDeactivation deactivation;

    /// <summary>
    /// Creates new instance of <see cref="PdfRichMediaSettings"/> class.
    /// </summary>
    public PdfRichMediaSettings()
    {
        cosDictionary = new PdfCosDictionaryContainer();
        cosDictionary[PdfNames.Type] = PdfNames.RichMediaSettings;
        // The setters store both new dictionaries under Activation and Deactivation as well as in
        // the fields.
        MediaActivation = new PdfRichMediaActivation();
        MediaDeactivation = new PdfRichMediaDeactivation();
    }

    internal PdfRichMediaSettings(PdfCosDictionary cosDictionary)
    {
        this.cosDictionary = cosDictionary;

        // An existing dictionary is wrapped as is; a missing or non-dictionary entry gets a
        // default one written into the dictionary.
        PdfCosDictionary cosActivation = cosDictionary[PdfNames.Activation] as PdfCosDictionary;
        if (cosActivation != null)
        {
            activation = new PdfRichMediaActivation(cosActivation);
        }
        else
        {
            MediaActivation = new PdfRichMediaActivation();
        }

        PdfCosDictionary cosDeactivation = cosDictionary[PdfNames.Deactivation] as PdfCosDictionary;
        if (cosDeactivation != null)
        {
            deactivation = new PdfRichMediaDeactivation(cosDeactivation);
        }
        else
        {
            MediaDeactivation = new PdfRichMediaDeactivation();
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
    /// Gets or sets activation object for rich media.
    /// </summary>
    public PdfRichMediaActivation MediaActivation
    {
        get
        {
            return activation;
        }
        internal set
        {
            activation = value;
            // Null removes the Activation entry.
            cosDictionary[PdfNames.Activation] = (activation != null) ? activation.BatchBuildIcon : null;
        }
    }

    /// <summary>
    /// Gets or sets deactivation object for rich media.
    /// </summary>
    public PdfRichMediaDeactivation MediaDeactivation
    {
        get
        {
            return deactivation;
        }
        internal set
        {
            deactivation = value;
            cosDictionary[PdfNames.Deactivation] = (deactivation != null) ? deactivation.SortCommand : null;
        }
    }
}
