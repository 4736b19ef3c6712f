using System.Collections.Generic;

namespace PriraTor.Kfis.Models;

/// <summary>
/// The recognition result and any field errors produced during recognition.
/// </summary>
public class RecognitionResultAndWarnings
{
    /// <summary>
    /// The recognition result for the field.
    /// </summary>
    public FieldRecognitionResult Result { get; set; }

    /// <summary>
    /// Zero or more errors detected during recognition.
    /// </summary>
    public List<FieldError> Warnings { get; set; }
}
