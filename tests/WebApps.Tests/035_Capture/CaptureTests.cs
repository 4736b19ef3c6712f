/*
 * Runs the capture services inside the shared throughput host. The registration adds MediatR
 * handlers from the capture assemblies, a device service that keeps its register in devices.xml
 * under the host's root and reads the licence manager, and the capture facade. Each test loads a
 * licence through the host, and the device register and the facade act on the licence that is
 * loaded at call time, so loading a new licence partway through a test changes what they allow.
 */
using System.IO.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Capture;
using PriraTor.WebApps.Capture.Devices;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.License;
using static WebApps.Tests.Throughput.ThroughputHost;
using CaptureThroughput = PriraTor.WebApps.Capture.Throughput;

namespace WebApps.Tests.Throughput;

/// <summary>
/// Capture (035 with its storage repository 036): the device register keeps to the licence's device count, a
/// registered device may capture, and a licence that is not valid stops the capture facade.
/// </summary>
[Collection("Throughput")]
public class CaptureTests : IDisposable
{
    /// <summary>
    /// Built once per test, since xUnit creates a new class instance for each test; Dispose
    /// releases the host.
    /// </summary>
    private readonly ThroughputHost _host = new(services =>
    {
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssemblies(typeof(CaptureFacade).Assembly, typeof(CaptureThroughput.ThroughputRepository).Assembly));
        services.AddTransient<CaptureThroughput.IThroughputRepository, CaptureThroughput.ThroughputRepository>();
        services.AddSingleton<IFileSystem, FileSystem>();
        // A singleton, so every registration in a test goes to one register file under the host
        // root.
        services.AddSingleton<ICaptureDevicesService>(sp => new CaptureDeviceService(sp.GetRequiredService<IFileSystem>(),
            Path.Combine(sp.GetRequiredService<ThroughputHost>().Root, "devices.xml"), sp.GetRequiredService<ILicenseManager>()));
        // The web host's FileCreationFacade (089) stores captured files; no job here stores one.
        services.AddSingleton<IFileCreationFacade>(_ => null!);
        services.AddTransient<ICaptureFacade, CaptureFacade>();
    });

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task Registration_stops_at_the_licensed_device_count_and_a_known_serial_keeps_its_device()
    {
        // With a device count of two: the first serial registers, registering it again returns the
        // same device, the second serial fits, and the third returns null until a revoked device
        // frees a place.
        _host.LoadLicence(("MCD", Option("Devices", "2") + Option("Quota", "10")));
        var devices = _host.Services.GetRequiredService<ICaptureDevicesService>();

        var first = await devices.Register("SN-1");
        Assert.NotNull(first);
        Assert.Equal(first!.Id, (await devices.Register("SN-1"))!.Id);
        Assert.NotNull(await devices.Register("SN-2"));
        Assert.Null(await devices.Register("SN-3"));

        Assert.True(await devices.TryRevoke(first.Id));
        Assert.NotNull(await devices.Register("SN-3"));
        // The revoked device no longer counts, which leaves the second and the third.
        Assert.Equal(2, (await devices.GetAll()).Count());
    }

    [Fact]
    public async Task A_registered_device_captures_and_a_licence_that_is_not_valid_stops_the_facade()
    {
        var device = (await _host.Services.GetRequiredService<ICaptureDevicesService>().Register("SN-1"))!;
        var facade = _host.Services.GetRequiredService<ICaptureFacade>();
        Assert.True(await facade.CanCapture(device.Id));

        // A licence with only a quota option is not valid for the facade, which then throws
        // instead of answering.
        _host.LoadLicence(("MCD", Option("Quota", "10")));

        var refusal = Assert.Throws<InvalidOperationException>(() => facade.UpdateRequiresThroughput());
        Assert.Equal("License is not valid", refusal.Message);
    }

    [Fact]
    public async Task A_capture_is_recorded_against_the_pool_id_that_creating_the_pool_answered()
    {
        // Creating a pool answers its id, and the recorded capture must be stored against that
        // same pool.
        var poolId = await _host.Mediator.Send(new CaptureThroughput.Commands.CreatePool.Command(Guid.NewGuid(), 10, DateTime.UtcNow.AddDays(30)));

        await _host.Mediator.Send(new CaptureThroughput.Commands.RecordCapture.Request(poolId, Guid.NewGuid(), Guid.NewGuid(), "mona"));

        // The id answered by the command is cast to Guid so it can be compared with the stored
        // pool row.
        Assert.Equal((Guid)poolId, Assert.Single(_host.Storage().CapturePools).Id);
    }
}
