using PriraTor.Configuration.Models;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PriraTor.Recognition.Text;

namespace PriraTor.Ocr;

public record OcrRecognitionOptions
{
	/// <summary>
	/// Builds a fresh instance on each call, so callers may derive variants with "with" without
	/// affecting others.
	/// </summary>
	public static OcrRecognitionOptions Default()
	{
		return Create("English",
		              OcrCharacterSets.Uppercase,
		              OcrFillingMethods.Medium,
		              OcrPerformanceTradeoffs.ShortProcess,
		              "~");
	}
	
	/// <summary>
	/// CharacterSetLanguage and RejectionCharacter are required members, so this factory is the
	/// shorter way to get a valid instance; Area, LocateZones and the logging flags are left at
	/// their defaults.
	/// </summary>
	public static OcrRecognitionOptions Create(
		string                       ocr_language,
		OcrCharacterSets             character_set      = OcrCharacterSets.Uppercase,
		OcrFillingMethods            filling_method     = OcrFillingMethods.Medium,
		OcrPerformanceTradeoffs      ocr_performance    = OcrPerformanceTradeoffs.ShortProcess,
		string                       rejection_character = "~"
	)
	{
		return new OcrRecognitionOptions
		{
			CharacterSetLanguage = ocr_language,
			CharacterSets        = character_set,
			FillingMethod        = filling_method,
			PerformanceTradeoff  = ocr_performance,
			RejectionCharacter   = rejection_character
		};
	}

    public OcrRecognitionOptions()
    { }

    /// <summary>
    /// Used by "with" expressions; SetsRequiredMembers lets the copy skip the required-member check
    /// because both required values are copied here.
    /// </summary>
    [SetsRequiredMembers]
    protected OcrRecognitionOptions(OcrRecognitionOptions original)
    {
        // Every property must be listed here, otherwise a "with" copy silently resets any missing
        // one to its default.
        this.PerformanceTradeoff  = original.PerformanceTradeoff;
        this.FillingMethod        = original.FillingMethod;
        this.CharacterSets        = original.CharacterSets;
        this.CharacterSetLanguage = original.CharacterSetLanguage;
        this.RejectionCharacter   = original.RejectionCharacter;
        this.SuppressTimeoutError = original.SuppressTimeoutError;
        this.LogRecognitionText   = original.LogRecognitionText;
        this.LocateZones          = original.LocateZones;
        // A default Rectangle has zero size; the shown code gives that no special meaning and
        // leaves it to the provider.
        this.Area                 = original.Area;
    }

    /// <summary>
    /// This is a property required to control the time required by the OCR engine to 
    /// recognise text when a detection is performed.
    /// </summary>
    public OcrPerformanceTradeoffs PerformanceTradeoff { get; init; }

    /// <summary>
    /// This is a property to control zone detection which aids with the performance
    /// of OCR.
    /// </summary>
    public OcrFillingMethods FillingMethod { get; init; }

    /// <summary>
    /// This is a property to restrict the valid set of characters that the OCR engine can use
    /// to build words when performing an OCR operation. 
    /// </summary>
    public OcrCharacterSets CharacterSets { get; init; }

    /// <summary>
    /// This is a property to set the character set language, must correspond to language packs that are being used 
    /// </summary>
    public required string CharacterSetLanguage { get; init; }

    /// <summary>
    /// This is a property to set the character to be used when the OCR engine identifies an invalid character
    ///	in a word. It is used to prevent the engine rejecting a whole zone. The character set to be used for
    /// the rejection character should also be restricted in the possible set of characters
    /// </summary>
    public required string RejectionCharacter { get; init; }

    /// <summary>
    /// This is a property that will suppress the exception thrown by the OCR when no text was recognised.
    /// </summary>
    public bool SuppressTimeoutError { get; init; }

    /// <summary>
    /// This is a property that will log the text retrieved from the OCR engine to the product log for debugging.
    /// </summary>
    public bool LogRecognitionText { get; init; }

    /// <summary>
    /// This is a property that will locate zones within the image to assist in the OCR activity using the
    /// decomp function from ImagXpress.
    /// </summary>
    public bool LocateZones { get; init; }
    
    /// <summary>
    /// This is a property that will allow the OCR process to focus on a area of text
    /// </summary>
    public Rectangle Area { get; init; }
}
