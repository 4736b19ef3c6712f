namespace PriraTor.Placeholders;

/// <summary>
/// Answers placeholders named after form fields (for example the fields read from a scanned
/// demarcation sheet) with the field's value; names are matched without regard to case.
/// </summary>
public sealed class FormFieldsPlaceholderHandler(IReadOnlyDictionary<string, string> form_fields) : IPlaceholderHandler
{
    private readonly Dictionary<string, string> _formFields = new(form_fields, StringComparer.OrdinalIgnoreCase);

    public ReplaceResult? GetValue(string placeholder_text, string uppercase_placeholder_text)
        => _formFields.TryGetValue(placeholder_text, out var value) ? new ReplaceResult { Value = value } : null;
}

public static class FormFieldsPlaceholderReplacerExtensions
{
    /// <summary>
    /// Makes the form fields' values available as placeholders, ahead of the handlers already
    /// registered.
    /// </summary>
    public static PlaceholderReplacer SetFormFieldsDictionary(this PlaceholderReplacer replacer, IReadOnlyDictionary<string, string> form_fields)
        => replacer.RegisterHandler(new FormFieldsPlaceholderHandler(form_fields));
}
