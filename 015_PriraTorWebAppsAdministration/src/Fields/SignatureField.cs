namespace PriraTor.WebApps.Administration.Fields;

/// <summary>
/// A signature capture field that can hold a value that already exists.
/// </summary>
public class SignatureField : Field
{
    public string ExistingValue { get; set; }
}
