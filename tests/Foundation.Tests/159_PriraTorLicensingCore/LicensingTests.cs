/*
 * Tests the licence reader's refusals and the expiry checks on a licence object built in code.
 * PlainText returns its input from both members, so the parser sees the raw text it is given.
 * Expiry is checked through both forms of HasExpired, which must agree.
 */
using PriraTor.Licensing.Core;
using PriraTor.Licensing.Models;

namespace Foundation.Tests.Licensing;

/// <summary>
/// Only the refusals are tested: no licence key or licence file is made.
/// </summary>
public class LicenceRefusalTests
{
    /// <summary>
    /// Hands the text on unchanged, so the licence text itself is what gets refused.
    /// </summary>
    private sealed class PlainText : ILValue
    {
        public string EValue(string value) => value;
        public string DValue(string value) => value;
    }

    [Theory]
    [InlineData("")]
    [InlineData("not a licence")]
    [InlineData("a|01/01/2030|1|1|2020/01/01 00:00:00-001b|01/01/2030|1|1|2020/01/01 00:00:00-001")]
    public void GetPriraTorLicense_refuses_text_that_is_not_one_licence(string text)
    {
        Assert.Throws<NullReferenceException>(() => LicenseUtil.GetPriraTorLicense(new PlainText(), text));
    }

    [Fact]
    public void GetPriraTorLicense_refuses_a_licence_without_its_module_fields()
    {
        // The name, dates and numbers are present but the module fields after them are not, which
        // gives a format error.
        Assert.Throws<FormatException>(() => LicenseUtil.GetPriraTorLicense(new PlainText(), "Name|01/01/2030|1|1|2020/01/01 00:00:00"));
    }

    [Fact]
    public void No_licence_counts_as_expired()
    {
        var license = new PriraTorLicense { LicensedName = string.Empty };

        // Without a created date the licence has no days left and reports -1.
        Assert.False(license.IsCreatedDateSet());
        Assert.Equal(-1, license.DaysRemaining());
        Assert.True(license.HasExpired());
        Assert.True(license.HasExpired);
    }

    [Fact]
    public void A_licence_created_in_the_future_counts_as_expired()
    {
        // Expiry is 30 days ahead, yet a created date still in the future makes the licence
        // expired.
        var license = new PriraTorLicense { LicensedName = "x", Created = DateTimeOffset.Now.AddDays(2) };
        license.Options.Expires = true;
        license.Expires = DateTimeOffset.Now.AddDays(30);

        Assert.True(license.HasExpired());
        Assert.True(license.HasExpired);
    }

    [Fact]
    public void A_licence_past_its_expiry_date_is_expired()
    {
        var license = new PriraTorLicense { LicensedName = "x", Created = DateTimeOffset.Now.AddDays(-60) };
        license.Options.Expires = true;
        license.Expires = DateTimeOffset.Now.AddDays(-2);

        // An expiry two days past leaves a negative count of days.
        Assert.True(license.DaysRemaining() < 0);
        Assert.True(license.HasExpired());
        Assert.True(license.HasExpired);
    }
}
