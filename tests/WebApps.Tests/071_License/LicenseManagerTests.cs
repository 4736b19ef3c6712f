/*
 * Builds a real licence manager over a fresh public key, with settings under a temporary folder,
 * and checks three states: nothing loaded, a licence whose signature does not verify, and content
 * that cannot be read. The unverified licence is still found and on the right host, yet invalid,
 * and the API filter refuses with it.
 */
using System.IO.Abstractions;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.License;
using PriraTor.WebApps.License.Filters;

namespace WebApps.Tests.License;

/// <summary>
/// The web-app licence manager refuses without a valid licence: nothing loaded, or a licence whose
/// signature does not match. No key or signed licence is made here.
/// </summary>
public class LicenseManagerTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder for the settings file and backups; Dispose removes it
    /// only if something created it.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), $"licence-{Guid.NewGuid():N}");

    public void Dispose()
    {
        if (Directory.Exists(_root))
        {
            Directory.Delete(_root, true);
        }
    }

    private LicenseManager manager()
    {
        // A new key pair is made per manager, only its public half is passed on and the pair is
        // disposed, so no licence can carry a signature that verifies.
        using var rsa = RSA.Create(2048);
        var key = new MemoryStream(Encoding.ASCII.GetBytes(rsa.ExportSubjectPublicKeyInfoPem()));
        // Settings live under the test folder, and the configuration service reads an empty
        // in-memory configuration alongside them.
        var settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), new FileSystem(), null);
        var configuration = new ConfigurationBuilder().AddInMemoryCollection().Build();
        return new LicenseManager(key, new ConfigurationService(configuration, settings));
    }

    [Fact]
    public void Without_a_licence_nothing_is_licensed()
    {
        var licences = manager();

        Assert.False(licences.Status.Found);
        Assert.False(licences.Status.Valid);
        Assert.False(licences.TryGetModule("RIA", out _));
    }

    [Fact]
    public void A_licence_that_fails_its_signature_check_is_found_but_not_valid_and_the_api_refuses()
    {
        var licences = manager();
        // The host is taken from the manager itself, so CorrectHost passes and only the signature
        // fails.
        licences.Load(new MemoryStream(Encoding.UTF8.GetBytes($"""
            <License><Id>{Guid.NewGuid()}</Id><Host>{licences.HostName}</Host><Type>Full</Type><Expiry>2099-01-01T00:00:00</Expiry>
            <LicensedModules><Module><Name>RIA</Name><Enabled>true</Enabled><Options /></Module></LicensedModules>
            <Signature>AAAA</Signature></License>
            """)));

        Assert.True(licences.Status.Found);
        Assert.True(licences.Status.CorrectHost);
        Assert.False(licences.Status.Signed);
        Assert.False(licences.Status.Valid);

        var services = new ServiceCollection().AddSingleton<ILicenseManager>(licences).BuildServiceProvider();
        var action = new ActionContext(new DefaultHttpContext { RequestServices = services }, new RouteData(),
            new ControllerActionDescriptor { MethodInfo = typeof(LicenseManagerTests).GetMethod(nameof(Without_a_licence_nothing_is_licensed))! });
        var executing = new ActionExecutingContext(action, new List<IFilterMetadata>(), new Dictionary<string, object?>(), new object());
        new LicensedApi("RIA").OnActionExecuting(executing);
        Assert.IsType<UnlicensedResult>(executing.Result);
    }

    [Fact]
    public void A_licence_that_cannot_be_read_leaves_the_previous_state()
    {
        var licences = manager();

        // Content that is not XML leaves the manager as it was, still with no licence found.
        licences.Load(new MemoryStream(Encoding.UTF8.GetBytes("not xml")));

        Assert.False(licences.Status.Found);
    }
}
