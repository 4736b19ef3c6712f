/*
 * Keeps a registry of capture devices in one XML file and handles lookups, registrations and
 * revocations against it. The constructor loads the file into the cached _model. TryRevoke,
 * ForSerial and the license limit read that cache, while GetAll and Get deserialize the file again
 * on each call. Register runs the license guard, then either reuses a device with the same serial
 * and type or appends a new entry. It writes the whole model back through save, which also
 * replaces the cache.
 */
using System.IO.Abstractions;
using System.Xml.Serialization;
using PriraTor.WebApps.License;
using Serilog;

namespace PriraTor.WebApps.Capture.Devices;

public class CaptureDeviceService: ICaptureDevicesService
{
    private readonly IFileSystem _fileSystem;
    private readonly string _devicePath;
    private readonly ILicenseManager _licenseManager;
    private readonly ILogger _logger = Log.ForContext<CaptureDeviceService>();
    
    /// <summary>
    /// Cached copy of the file contents, set in the constructor and replaced by each save, so it is
    /// non-null once construction finishes.
    /// </summary>
    private XmlCaptureDevicesModel? _model;
    
    public CaptureDeviceService(IFileSystem fileSystem, string devicePath, ILicenseManager licenseManager)
    {
        _fileSystem = fileSystem;
        _devicePath = devicePath;
        _licenseManager = licenseManager;
        
        // A missing file gives an empty model, so later calls that dereference _model with ! still
        // work before any device exists.
        var model = new XmlCaptureDevicesModel();
        if (getXmlFile().Exists)
        {
            model = getModel();
        }
        _model = model;
    }
    
    public Task<bool> TryRevoke(DeviceId device)
    {
        _logger.Debug("Revoking device {deviceId}", device);
        
        // Check if any devices exist here
        if (_model!.Devices.All(model => model.Id != device))
        {
            _logger.Warning("Failed to find device {deviceId}", device);
            return Task.FromResult(false);
        }

        // RemoveAll drops every entry with this id, so count can exceed one if the file holds
        // duplicates, and the trimmed model is written at once.
        var count = _model.Devices.RemoveAll(model => model.Id == device);
        save(_model);

        _logger.Debug("Removed {count} devices matching Id {deviceId}", count,device);
        
        return Task.FromResult(true);
    }

    public async Task<IEnumerable<IDevice>> GetAll(string? deviceType = null)
    {
        var file = getXmlFile();
        if (!file.Exists)
        {
            _logger.Warning("Xml devices file {path} does not exist. Assuming no devices", file.FullName);
            return Enumerable.Empty<IDevice>();
        }
        
        _logger.Debug("Reading XML File");

        XmlCaptureDevicesModel? devices;
        try
        {
            using var readStream = file.OpenRead();
            var serializer = new XmlSerializer(typeof(XmlCaptureDevicesModel));
            devices = (XmlCaptureDevicesModel?)serializer.Deserialize(readStream);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to read xml devices file {filePath}", file.FullName);
            throw;
        }

        _logger.Debug("Returning device list");
        
        // Select and Where are deferred, so mapDevice runs, and stamps Registered, each time the
        // caller enumerates. A null deserialization result becomes an empty list.
        return devices is null
            ? Enumerable.Empty<IDevice>()
            : devices.Devices.Select(mapDevice).Where(d=>deviceType == null || d.Type == deviceType);
    }

    public async Task<IDevice?> Get(DeviceId id)
    {
        _logger.Debug("Getting device {deviceId}",id);
        var devices = await GetAll();
        // Both sides are compared in their hyphenated string form.
        return devices.FirstOrDefault(d => (string)d.Id == (string)id);
    }

    /// <summary>
    /// Registered is not stored in the file; it is set to the current UTC instant whenever an entry
    /// is mapped.
    /// </summary>
    private IDevice mapDevice(XmlCaptureDeviceModel arg) => new CaptureDevice
    {
        Id = arg.Id,
        Registered = NodaTime.Instant.FromDateTimeOffset(DateTimeOffset.UtcNow),
        Nickname = arg.Name,
        Serial = arg.Serial,
        Type = arg.Type
    };

    private IFileInfo getXmlFile() => _fileSystem.FileInfo.FromFileName(_devicePath);

    public async Task<IDevice?> Register(string serial, string? deviceType = null)
    {
        _logger.Debug("Registering device {serial}", serial);

        // Run Licensing checks first
        if (!await guardLicenses())
        {
            _logger.Warning("License restricts registration, or does not have capture enabled");
            return null;
        }
        
        // The license guard runs before this lookup, so once the limit is reached even an already
        // registered serial gets null.
        var file = getXmlFile();
        
        var model = new XmlCaptureDevicesModel();
        if (file.Exists)
        {
            model = getModel();
        }
        
        _logger.Debug("Checking if device {serial} already exists", serial);
        // Check if we already know about this device
        var existing = model.Devices.FirstOrDefault(d => d.Serial == serial && d.Type == (deviceType ?? "device"));
        if (existing is not null)
        {
            return mapDevice(existing);
        }
        
        // we don't know this device yet. Let's register it.
        var id = DeviceId.New();
        model.Devices.Add(new XmlCaptureDeviceModel
        {
            Id = id,
            Name = null,
            Serial = serial,
            Type = deviceType ?? "device"
        });
        save(model);
        
        _logger.Debug("Created new device, with id {deviceId}",id);
        
        // Returns the new device by reading the saved file back through GetAll.
        return await Get(id);
    }

    /// <summary>
    /// Returns true when registration may go ahead, and a missing or non-numeric option becomes
    /// null. With no MCD module, or with it disabled, registration is allowed. Quota=0 with Devices
    /// absent or 0 refuses it. Devices absent with Quota absent or non-zero allows it, and so does
    /// Devices=0 with Quota=5. Devices=3 with three cached entries refuses it, as does Devices=0
    /// with Quota absent.
    /// </summary>
    private async Task<bool> guardLicenses()
    {
        // Unlimited capture devices allowed if no license found, or MCD module not enabled.
        if (!_licenseManager.TryGetModule("MCD", out var module) || !module.Enabled)
        {
            _logger.Debug("MCD module not licensed, or not enabled. Unlimited capture devices allowed");
            return true;
        }
        
        var devicesOpt = module.Options.FirstOrDefault(o=>o.Name == "Devices");
        var quotaOpt = module.Options.FirstOrDefault(o=>o.Name == "Quota");
        int? devices = int.TryParse(devicesOpt?.Value, out var devicesValue) ? devicesValue : null;
        int? quota = int.TryParse(quotaOpt?.Value, out var quotaValue) ? quotaValue : null;

        if (isDisabled(devices, quota))
        {
            _logger.Debug("Capture devices disabled for this license");
            return false;
        }
        
        if (isUnlimitedDevices(devices, quota))
        {
            _logger.Debug("Capture devices not restricted for this license");
            return true;
        }
        
        // Capture devices are limited. Check currently registered devices.
        if (!atOrAboveLimit(devices))
        {
            return true;
        }
        
        _logger.Debug("Capture devices currently at, or exceeding the licensed limit");
        
        return false;
    }
    
    /// <summary>
    /// A null or zero limit counts as reached. Otherwise the limit is checked against the cached
    /// entry count, so Devices=3 with 2 entries allows one more.
    /// </summary>
    private bool atOrAboveLimit(int? devices)
    {
        if (devices is null or 0)
        {
            return true;
        }
        
        var values = _model!.Devices.Count;

        return devices.Value <= values;
    }

    /// <summary>
    /// Quota arrives here as throughput, and a missing Devices option alone makes the count
    /// unlimited.
    /// </summary>
    private bool isUnlimitedDevices(int? devices, int? throughput)
    {
        if (devices is null)
        {
            return true;
        }
        
        return devices == 0 && throughput is > 0;
    }
    
    public Task<IDevice?> ForSerial(string serial, string? deviceType = null)
    {
        _logger.Debug("Getting device that matches serial {serial}",serial);
        
        // Reads the cached model, not the file, and a null deviceType matches any type, unlike
        // Register, which defaults it to "device".
        var sessions = _model!.Devices;

        var match = sessions.FirstOrDefault(d => d.Serial == serial && (deviceType == null || d.Type == deviceType));
        
        return Task.FromResult(match is null ? null : mapDevice(match));
    }

    /// <summary>
    /// Only an explicit Quota of 0 disables capture: either alone when Devices is absent, or
    /// together with Devices=0.
    /// </summary>
    private bool isDisabled(int? devices, int? throughput)
    {
        if (devices is null)
        {
            return throughput is 0;
        }
            
        return throughput is 0 && devices is 0; // explicitly both set to 0
    }
    
    private XmlCaptureDevicesModel getModel()
    {
        _logger.Debug("Reading XML Model");
        
        var file = getXmlFile();
        // Once _model is set the file is not read again, so within one service instance this
        // returns the cached model.
        return _model ?? (_model = read(file));
    }
    
    private static XmlCaptureDevicesModel? read(IFileInfo file)
    {
        using var stream = file.OpenRead();
        var serializer = new XmlSerializer(typeof(XmlCaptureDevicesModel));
        return (XmlCaptureDevicesModel?)serializer.Deserialize(stream);
    }
    
    private void save(XmlCaptureDevicesModel model)
    {
        // FileMode.Create overwrites the whole file with the full model, and FileShare.None keeps
        // others from opening it during the write.
        using (var stream = getXmlFile().Open(FileMode.Create, FileAccess.Write, FileShare.None))
        {
            var serializer = new XmlSerializer(typeof(XmlCaptureDevicesModel));
            serializer.Serialize(stream, model);
        }
        _model = model;
    }
}
