/*
 * Tests the payments, external API and capture device administration controllers by sending their
 * requests through MediatR to the real feature services. The constructor registers one payment
 * provider module over a stored instance repository, one external API endpoint module and a
 * capture device service reading a devices file, all under a per-test temp folder. A NoLicence
 * stub stands in for the licence manager. The tests cover reading provider types, capabilities and
 * templates, creating and disabling a payment instance, and listing and deregistering capture
 * devices. Unknown ids are expected to raise HttpResponseException with status 404 rather than
 * return a NotFound result.
 */
using System.IO.Abstractions;
using System.Xml.Serialization;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.API.Controllers.Features;
using PriraTor.WebApps.Administration.API.Models.Features.CaptureDevices;
using PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;
using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using PriraTor.WebApps.Administration.ExternalApi;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.Capture.Devices;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.ExternalApi;
using PriraTor.WebApps.ExternalApi.AbnLookup;
using PriraTor.WebApps.ExternalApi.Modules;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Payments;
using PriraTor.WebApps.Payments.Legacy;
using PriraTor.WebApps.Payments.Modules;
using PriraTor.WebApps.Payments.Providers.CalbeTra;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using SettingValue = PriraTor.WebApps.Administration.API.Models.Features.Payments.SettingValue;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// The administration API's feature controllers (payments, external API endpoints, capture devices) through
/// their request handlers as the web app joins them: the payment provider service (075) over the test provider
/// (201) and the stored instances (077), the external API service over the ABN lookup endpoint (044), and the
/// capture device register (035) over its devices file. No licence is loaded.
/// </summary>
public sealed class FeaturesTests : IDisposable
{
    /// <summary>
    /// Each test gets its own instance, so the settings, key file and devices file never carry over
    /// between tests.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("admin-features-").FullName;
    private readonly ServiceProvider _services;

    public FeaturesTests()
    {
        var fileSystem = new FileSystem();
        var settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), fileSystem, null);
        _services = new ServiceCollection()
            .AddSingleton(settings)
            .AddSingleton<IEncryptionHelper>(new LegacyEncryptionHelper(fileSystem, Path.Combine(_root, "key.bin")))
            .AddSingleton<IPaymentProviderInstanceRepository, PaymentProviderInstanceRepository>()
            .AddSingleton<IProviderModule, CalbeTraProviderModule>()
            .AddSingleton<IPaymentProviderService>(sp => new PaymentProviderService(sp.GetServices<IProviderModule>(),
                sp.GetRequiredService<IPaymentProviderInstanceRepository>(), null))
            .AddSingleton<IEndpointModule, AbnLookupEndpointModule>()
            .AddSingleton<IExternalApiEndpointInstanceRepository>(_ => null!)
            .AddSingleton<IExternalApiEndpointService, ExternalApiEndpointService>()
            .AddSingleton<ILicenseManager>(new NoLicence())
            .AddSingleton<ICaptureDevicesService>(sp => new CaptureDeviceService(fileSystem, Path.Combine(_root, "devices.xml"), sp.GetRequiredService<ILicenseManager>()))
            .AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(AdministrationPaymentsController).Assembly))
            .BuildServiceProvider();
    }

    public void Dispose()
    {
        _services.Dispose();
        Directory.Delete(_root, true);
    }

    private IMediator mediator => _services.GetRequiredService<IMediator>();

    /// <summary>
    /// Asserts a 200 OkObjectResult whose Value is exactly T, and returns that value.
    /// </summary>
    private static T ok<T>(IActionResult result) => Assert.IsType<T>(Assert.IsType<OkObjectResult>(result).Value);

    [Fact]
    public async Task Payment_provider_types_are_listed_with_their_capabilities_and_an_instance_is_disabled_without_its_secret_sent_back()
    {
        var payments = new AdministrationPaymentsController(mediator);

        // Assert.Single holds because only one provider module is registered in the constructor.
        var provider = Assert.Single(ok<ProviderSummaryModel[]>(await payments.GetProviderTypes(default)));
        var capabilities = ok<ProviderCapabilitiesResponse>(await payments.GetProviderTypeCapabilities("prirator", default));
        var capture = ok<ProviderCapabilityTemplateResponse>(await payments.GetProviderTypeCapabilityConfiguration("prirator", "capture", default));
        // Each setting value is an array of strings. The "secret" setting is used below to check
        // that its value is not sent back.
        var created = ok<InstanceSummaryModel>(await payments.CreateInstance(new CreateInstanceModel
        {
            Name = "Test gateway", ProviderId = "prirator",
            Settings = [new SettingValue { Id = "text", Value = ["plain"] }, new SettingValue { Id = "secret", Value = ["s3cret"] },
                new SettingValue { Id = "success", Value = ["succeed"] }]
        }, default));
        // The created instance's Id comes back as a string and is parsed back into the Guid that
        // the controller takes.
        await payments.DisableProvider(Guid.Parse(created.Id), default);

        Assert.Equal("prirator", provider.Id);
        Assert.Contains(capabilities.Capabilities, c => c.Id == "capture");
        Assert.Equal("prirator", capture.ProviderId);
        Assert.Contains(capture.Settings, s => s.Id == "text");
        // The instance is still listed after being disabled, but its Enabled flag is now false.
        Assert.False(Assert.Single(ok<InstanceSummaryModel[]>(await payments.GetInstances(default))).Enabled);
        var stored = ok<InstanceConfigurationModel>(await payments.GetProviderConfiguration(Guid.Parse(created.Id), default));
        Assert.Equal(["plain"], stored.Settings.Single(s => s.Id == "text").Value);
        // The plain "text" setting is returned as stored, while the "secret" setting comes back
        // with a null value.
        Assert.Null(stored.Settings.Single(s => s.Id == "secret").Value);
        // An unknown provider type is reported by throwing HttpResponseException with Status 404.
        // The controller does not return a NotFound result.
        var unknown = await Assert.ThrowsAsync<HttpResponseException>(() => payments.GetProviderTypeCapabilities("nobody", default));
        Assert.Equal(404, unknown.Status);
    }

    [Fact]
    public async Task An_endpoints_capabilities_and_a_capability_template_are_read_and_an_unknown_capability_is_not_found()
    {
        var externalApi = new AdministrationExternalApiController(mediator);

        // The endpoint type and its single capability share the same id, so the same string is
        // passed as both the type and the capability.
        var capabilities = ok<EndpointCapabilitiesResponse>(await externalApi.GetEndpointTypeCapabilities("abnLookup", default));
        var template = ok<EndpointCapabilityTemplateResponse>(await externalApi.GetEndpointTypeCapabilityConfiguration("abnLookup", "abnLookup", default));

        Assert.Equal("abnLookup", capabilities.Endpoint.Id);
        Assert.Equal("abnLookup", Assert.Single(capabilities.Capabilities).Id);
        Assert.Equal("abnLookup", template.EndpointId);
        // A capability id the endpoint does not define raises a 404 HttpResponseException, the
        // same way an unknown payment provider does.
        var unknown = await Assert.ThrowsAsync<HttpResponseException>(() =>
            externalApi.GetEndpointTypeCapabilityConfiguration("abnLookup", "nothing", default));
        Assert.Equal(404, unknown.Status);
    }

    [Fact]
    public async Task The_registered_capture_devices_are_listed_and_a_revoked_one_is_gone()
    {
        var first = Guid.NewGuid();
        // The devices file is written in the XmlCaptureDevicesModel shape before the controller is
        // built. The second device also carries a Type, while the first leaves it unset.
        using (var file = File.Create(Path.Combine(_root, "devices.xml")))
            new XmlSerializer(typeof(XmlCaptureDevicesModel)).Serialize(file, new XmlCaptureDevicesModel
            {
                Devices = [new() { Id = first.ToString(), Serial = "SN-1" }, new() { Id = Guid.NewGuid().ToString(), Serial = "SN-2", Type = "scanner" }]
            });
        var captureDevices = new AdministrationCaptureDevicesController(mediator);

        var listed = ok<CaptureDevices>(await captureDevices.GetDevices(default));
        // Deregistering uses the first device's Id as a string. Afterwards only the second device,
        // SN-2, is expected to be listed.
        await captureDevices.DeregisterDevice(first.ToString(), default);
        var after = ok<CaptureDevices>(await captureDevices.GetDevices(default));

        Assert.Equal(2, listed.Registered);
        // The serials are sorted before comparing, so the order the service lists devices in does
        // not matter.
        Assert.Equal(["SN-1", "SN-2"], listed.Devices.Select(d => d.Serial).Order());
        // With NoLicence, capture devices report Enabled as false and have no device Limit.
        Assert.False(listed.Enabled);
        Assert.Null(listed.Limit);
        Assert.Equal("SN-2", Assert.Single(after.Devices).Serial);
    }
}

/// <summary>No licence loaded: capture devices are not licensed, and the quota periods have no licensed expiry.</summary>
internal sealed class NoLicence : ILicenseManager
{
    /// <summary>
    /// Loading a licence is not supported. Every other member returns null, except the fixed host
    /// name and the module lookup below.
    /// </summary>
    public void Load(Stream stream) => throw new NotSupportedException();
    public PriraTor.WebApps.Licensing.License License => null!;
    public ILicenseQuota LicenseQuota => null!;
    public ILicenseStatus Status => null!;
    public string HostName => "localhost";
    /// <summary>
    /// Every module lookup fails and returns a null module, so any check for a licensed module sees
    /// it as not licensed.
    /// </summary>
    public bool TryGetModule(string name, out PriraTor.WebApps.Licensing.Module module)
    {
        module = null!;
        return false;
    }
}
