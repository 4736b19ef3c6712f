/*
 * Checks the extension methods that parse a setting's string Value as a typed value. A small
 * ISettingBase stub carries the value under test. The tests cover a default for an empty value,
 * strict parsing of booleans, parsing in the current culture and a null setting.
 */
using System.Globalization;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;

namespace Integrations.Tests._169_PriraTor;

public class SettingExtensionsTests
{
    /// <summary>
    /// The stub keeps its Value in a plain settable property so that each test can supply the text
    /// to parse.
    /// </summary>
    private sealed class Setting : ISettingBase
    {
        public string Id => "s";
        public string DisplayName { get; set; } = "s";
        public string Value { get; set; } = string.Empty;
        public bool Checked { get; set; }
        public string DefaultValue { get; set; } = string.Empty;
        public IEnumerable<string> LookupValues { get; set; } = [];
        public string Tooltip { get; set; } = string.Empty;
    }

    [Fact]
    public void Value_is_converted_to_the_requested_type()
    {
        Assert.Equal(42, new Setting { Value = "42" }.ValueAsInt32());
        Assert.True(new Setting { Value = "true" }.ValueAsBoolean());
    }

    [Fact]
    public void Empty_value_falls_back_to_the_default_only_when_one_is_given()
    {
        // With a default given, an empty value returns that default, here 7.
        Assert.Equal(7L, new Setting { Value = "" }.ValueAsInt64(7));
        // Without a default, the empty string is parsed as it stands and fails.
        Assert.Throws<FormatException>(() => new Setting { Value = "" }.ValueAsInt32());
    }

    [Fact]
    public void Boolean_accepts_only_true_or_false_words()
    {
        Assert.Throws<FormatException>(() => new Setting { Value = "yes" }.ValueAsBoolean());
    }

    [Fact]
    public void Decimal_is_parsed_in_the_current_culture()
    {
        var previous = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            // German formatting reads the comma as the decimal separator, so "1,5" parses as 1.5.
            Assert.Equal(1.5m, new Setting { Value = "1,5" }.ValueAsDecimal());
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }

    [Fact]
    public void Null_setting_is_rejected()
    {
        // A null setting is rejected with ArgumentNullException rather than failing on its Value.
        Assert.Throws<ArgumentNullException>(() => ((ISettingBase)null!).ValueAsDouble());
    }
}
