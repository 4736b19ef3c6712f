namespace PriraTor.WebApps.Administration.Fields;

/// <summary>
/// A signature capture field that can hold a value that already exists.
/// </summary>
public class SignatureField : Field
{
    // Whether a typed signature is accepted beside a drawn one (administration API, 016).
    public bool AllowTextSignature { get; set; }

    public string ExistingValue { get; set; }
}
