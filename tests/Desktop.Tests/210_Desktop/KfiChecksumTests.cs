using PriraTor.Configuration.Models;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.InputTextValidation;

namespace Desktop.Tests.Desktop;

/// <summary>
/// A KFI field's value through the validator chain Core's field manager runs on it
/// (KfiFieldManager.ValidateFieldCore: the field's formatter, then each validator until one fails).
/// </summary>
public class KfiChecksumTests
{
    private static List<string> Errors(KfiFieldConfiguration field, string value)
    {
        var kfi = new KfiConfiguration { Name = "Invoice" };
        kfi.Fields.Add(field);
        var context = new InputTextValidationContext(null!, kfi, field, null!, null!, null, false, null, null, null);
        foreach (var validator in InputTextValidatorFactory.GetValidatorChain(null!, field, null!, InputTextFormatterFactory.Create(field, Desktop.Log), null!, null!,
                     NullIntegrationEvents.Instance, new NullEventNotifier(), Desktop.Log))
        {
            var result = validator.ValidateValue(value, validator.CreateInitialState(), context);
            if (!result.IsValid)
                return [result.ErrorMessage];
        }
        return [];
    }

    [Fact]
    public void A_new_field_checks_no_checksum_and_a_mod_n_field_checks_its_check_digit_with_its_modulus_and_weights()
    {
        // A new field's defaults: Mod N, with no modulus and no weighting mask.
        Assert.Empty(Errors(new KfiFieldConfiguration { Name = "Account" }, "7731"));

        // Mod 10 weighted 2121: 7*2 + 7*1 + 3*2 + 1*1 = 28, so the check digit is (10 - 8) % 10 = 2.
        var mod_10 = new KfiFieldConfiguration { Name = "Account", ModuloValue = "10", ModuloWeightingMask = "2121" };
        Assert.Empty(Errors(mod_10, "77312"));
        Assert.Equal(["Checksum failed"], Errors(mod_10, "77313"));
    }
}
