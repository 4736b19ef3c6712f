/*
 * Checks the KFI field text pipeline. Input filters clean captured text, and output filters append
 * a suffix whose placeholders are filled by the filter context. Numeric validation is driven by
 * format and range, mask validation by a pattern with literal characters, and cleansing with no
 * mask keeps the text as it is.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.InputTextValidation;

namespace Server.Tests.PriraTorCore;

/// <summary>
/// A KFI field's captured text is cleaned by the field's input filters before it becomes the
/// field value: characters removed first, then the regex replace pairs, then the plain replace.
/// </summary>
public class KfiFieldInputFilterTests
{
    [Fact]
    public void Captured_text_is_cleaned_by_the_field_filters_in_order()
    {
        var field = new KfiFieldConfiguration
        {
            InputCharactersToRemove = "-",
            UseInputReplaceRegex = true,
            InputReplaceRegex = ["^INV", "Invoice "],
            ReplaceInputStringFrom = "Invoice 00",
            ReplaceInputStringTo = "Invoice #",
        };

        // The identity lambda stands in for placeholder replacement, so only the field's own
        // filters change the text.
        var result = FieldProcessing.ApplyProcessingFilters("INV-0042", field, text => text, NullLogger.Instance);

        // "INV-0042" -> "INV0042" -> "Invoice 0042" -> "Invoice #42"
        Assert.Equal("Invoice #42", result.NewText);
        // Internal marks the text as produced by the filters rather than taken from another
        // source.
        Assert.Equal(InputTextSourceTypes.Internal, result.TextSource);
    }

    [Fact]
    public void Placeholders_in_an_appended_suffix_are_replaced_when_the_output_filters_run()
    {
        var field = new KfiFieldConfiguration { SuffixCharacters = "-<<S6>>" };
        // The context's delegate does the placeholder replacement; here it fills only the "<<S6>>"
        // token.
        var context = new PriraTor.Core.Kfis.InputTextFilters.InputTextFilterContext(text => text.Replace("<<S6>>", "scan.tif"));

        var text = "42";
        // The filters run in chain order, and each one's output is fed to the next.
        foreach (var filter in OutputTextFilterFactory.GetFilterChain(field, NullLogger.Instance))
        {
            text = filter.Filter(text, context).NewText;
        }

        Assert.Equal("42-scan.tif", text);
    }

    [Fact]
    public void A_decimal_value_inside_the_fields_range_passes_validation()
    {
        // "12.50" fits the 999.99 format and lies between 0 and 100.
        var field = new KfiFieldConfiguration { IsNumeric = true, Format = "999.99", RangeFrom = "0", RangeTo = "100" };
        var formatter = InputTextFormatterFactory.Create(field, NullLogger.Instance);

        var result = formatter.ValidateValue("12.50", null, ContextFor(field));

        Assert.True(result.IsValid);
    }

    [Fact]
    public void A_value_in_the_shape_of_a_mask_with_parentheses_passes_validation()
    {
        var field = new KfiFieldConfiguration { InputValidationMask = "(999) 999-9999" };

        // The parentheses, space and dash in the mask must match as literals, and each 9 must
        // match a digit.
        var result = new InputMaskValidator(field.InputValidationMask, NullLogger.Instance).ValidateValue("(555) 123-4567", null, ContextFor(field));

        Assert.True(result.IsValid);
    }

    [Fact]
    public void Captured_text_cleansed_with_no_mask_is_kept_whole()
    {
        var result = InputMaskValidator.CleanseCapturedTextBeforeFormat(null, "INV-0042");

        Assert.Equal("INV-0042", result.CleansedText);
    }

    /// <summary>
    /// Only the field and the true flag are set; the validations in this class pass with the other
    /// members null.
    /// </summary>
    private static InputTextValidationContext ContextFor(KfiFieldConfiguration field) =>
        new(null!, null!, field, null!, null!, null, true, null, null, null);
}
