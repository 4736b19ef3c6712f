/*
 * Checks how DomainOperationResult outcomes become MVC responses. A valueless success gives 204, a
 * valued success gives 200 carrying the value, and an error gives 400 whose body is the list of
 * messages.
 */
using Microsoft.AspNetCore.Mvc;
using PriraTor.WebApps.Domain;

namespace WebApps.Tests.Domain;

public class DomainOperationResultTests
{
    [Fact]
    public void Outcomes_map_to_their_responses()
    {
        Assert.IsType<NoContentResult>(DomainOperationResult.Success().ToActionResult());
        var ok = Assert.IsType<OkObjectResult>(DomainOperationResult.Success(42).ToActionResult());
        Assert.Equal(42, ok.Value);

        var bad = Assert.IsType<BadRequestObjectResult>(DomainOperationResult.Error("Page with id: p1 already exists").ToActionResult());
        Assert.Equal(new[] { "Page with id: p1 already exists" }, (IEnumerable<string>)bad.Value!);
    }

    [Fact]
    public void A_failed_validation_carried_to_a_valued_result_stays_an_error()
    {
        var validation = DomainOperationResult.Error("requires an active licence");

        // Carrying the failed validation over with a null value must keep it failed, so it still
        // maps to 400 and not to a success.
        var carried = validation.WithValue<string>(null);

        Assert.True(carried.NotSuccessful);
        Assert.IsType<BadRequestObjectResult>(carried.ToActionResult());
    }
}
