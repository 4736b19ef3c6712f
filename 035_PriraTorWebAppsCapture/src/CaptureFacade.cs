/*
 * Gates captures on device state and licensed throughput pools, stores the captured files, and
 * records each capture against a pool through MediatR. Capture and RecordCapture both run
 * canCapture, which checks the device and then picks the latest-expiring pool that is unexpired,
 * under quota and matching the license expiry. When no pool fits and overage is allowed, they fall
 * back to getCurrentPool, which ignores usage. The static throughput flag comes from the license's
 * MCD module, is computed in the constructor and in UpdateRequiresThroughput, and is read by every
 * instance. UpdatePools creates or resizes the pool for the current license quota expiry.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Capture.Devices;
using PriraTor.WebApps.Capture.Throughput;
using static PriraTor.WebApps.Capture.Throughput.Commands.ChangePoolQuota;
using static PriraTor.WebApps.Capture.Throughput.Commands.CreatePool;
using static PriraTor.WebApps.Capture.Throughput.Commands.RecordCapture;
using PriraTor.WebApps.Capture.Throughput.Domain;
using PriraTor.WebApps.Capture.Throughput.Queries;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Licensing;
using PriraTor.WebApps.Metadata;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Capture
{
	public class CaptureFacade: ICaptureFacade
	{
		private readonly IMediator _mediator;
		private readonly ICaptureDevicesService _deviceService;
		private readonly IFileCreationFacade _filesystemFacade;
		private readonly ILicenseManager _licenseManager;

		private readonly ILogger _logger = Log.ForContext<CaptureFacade>();
		/// <summary>
		/// Static, so one value is shared by every instance; each construction or
		/// UpdateRequiresThroughput call overwrites it for all of them, and RecordCapture and
		/// getCapturePool read it without recomputing.
		/// </summary>
		private static bool _requiresThroughput { get; set; }

		public CaptureFacade(IMediator mediator, ICaptureDevicesService deviceService, IFileCreationFacade filesystemFacade, ILicenseManager licenseManager)
		{
			_mediator = mediator;
			_deviceService = deviceService;
			_filesystemFacade = filesystemFacade;
			_licenseManager = licenseManager;
			// Reads the license immediately, so a license that is present but not valid makes the
			// constructor throw.
			UpdateRequiresThroughput();
		}


		/// <summary>
		/// Counts one capture with no stored file (FileId.Empty) against the chosen pool; when
		/// throughput is not required, nothing is recorded at all.
		/// </summary>
		public async Task RecordCapture(DeviceId device, string username)
		{
			if (!_requiresThroughput)
			{
				return;
			}

			var (isValid, pool) = await canCapture(device);

			if (!isValid)
			{
				if (_licenseManager.LicenseQuota.CaptureQuotaOverageAllowed)
				{
					// Overage fallback: getCurrentPool skips the quota check and takes the
					// earliest-expiring pool that still matches the license, so consumption can go
					// past the quota.
					var defaultPool = await getCurrentPool();
					if (defaultPool == null)
					{
						throw new InvalidOperationException($"Cannot capture to any pool using device {device}");
					}

					pool = defaultPool;
				}
				else
				{
					_logger.Warning("No available pool to consume quota from");
					throw new InvalidOperationException($"Cannot capture to any pool using device {device}");
				}
			}

			// When throughput is required, canCapture reports valid only together with a pool id,
			// and the fallback either sets one or throws, so pool has a value here.
			var captureId = await _mediator.Send(new Request(pool!.Value, device, FileId.Empty, username, 1));
			_logger.Debug("Recorded new capture {captureId}", captureId);
		}

		/// <summary>
		/// Uses the same pool selection as RecordCapture, but stores the file before recording
		/// usage; a storage failure is logged and rethrown, so no capture is counted for it.
		/// </summary>
		public async Task<IFile> Capture(DeviceId device, string name, Stream data, string username, IMetadataCollection? metadata = null)
		{
			var (isValid, pool) = await canCapture(device);

			if (!isValid)
			{
				if (_licenseManager.LicenseQuota.CaptureQuotaOverageAllowed)
				{
					var defaultPool = await getCurrentPool();
					if (defaultPool == null)
					{
						throw new InvalidOperationException($"Cannot capture to any pool using device {device}");
					}

					pool = defaultPool;
				}
				else
				{
					_logger.Warning("No available pool to consume quota from");
					throw new InvalidOperationException($"Cannot capture to any pool using device {device}");
				}
			}

			IFile file;
			try
			{
				_logger.Debug("Creating file from stream, name, and metadata");
				file = await _filesystemFacade.Create(data, name, metadata);
				_logger.Debug("Created file {fileId}", file.Id);
			}
			catch (Exception ex)
			{
				_logger.Warning(ex, "Failed to capture file to storage");
				throw;
			}

			// A null pool here means throughput is not required, so the file is kept without
			// recording usage against any pool.
			if (pool == null)
			{
				return file;
			}

			var captureId = await _mediator.Send(new Request(pool.Value, device, file.Id, username, 1));
			_logger.Debug("Recorded new capture {captureId}", captureId);
			return file;
		}

		/// <summary>
		/// Worked cases from the MCD module options: Quota 500 with Devices 3 gives true; Quota 0
		/// with Devices 0 gives true, because capture is disabled and a zero quota must be
		/// enforced; Quota 0 with Devices 5 gives false. Without a parseable Devices option, any
		/// parseable Quota, even 0, gives true.
		/// </summary>
		private bool requiresThroughput()
		{
			var license = _licenseManager?.License;
			if (license == null)
			{
				return false;
			}

			// A missing license means unlimited capture, but a license that is present and not
			// valid throws instead of returning false.
			if (!license.Valid)
			{
				throw new InvalidOperationException("License is not valid");
			}

			var mcdModule = license.LicensedModules.FirstOrDefault(m => m.Name == "MCD");

			if (mcdModule == null || !mcdModule.Enabled)
			{
				_logger.Debug("MCD Module not enabled, so capture is unlimited");
				return false;
			}


			long captureCount = 0;
			int deviceCount = 0;

			var captureCountOption = mcdModule.Options.FirstOrDefault(o => o.Name == "Quota");
			// captureCount stays 0 when the option is missing or not a number, and the checks
			// below read that as a zero quota.
			var captureCountfound = captureCountOption != null && long.TryParse(captureCountOption.Value, out captureCount);
			var deviceCountOption = mcdModule.Options.FirstOrDefault(o => o.Name == "Devices");

			if (captureCountOption != null && deviceCountOption != null && int.TryParse(deviceCountOption.Value, out deviceCount))
			{
				if (captureCount == 0 && deviceCount == 0)
				{
					_logger.Debug("Capture explicitly disabled, Throughput of zero required");
					return true;
				}
				else if (captureCount != 0)
				{
					_logger.Debug("Capture count {count} in license. Throughput is required", captureCount);
					return true;
				}
				else
				{
					_logger.Debug("Throughput is not required");
					return false;
				}
			}

			// backward compatible for older license 
			else if (captureCountfound)
			{
				_logger.Debug("Capture count {count} in license. Throughput is required", captureCount);
				return true;
			}

			_logger.Debug("Capture count not found in license. Throughput is not required");
			return false;
		}

		/// <summary>
		/// Any false from canCapture, including one caused by an invalid device, becomes true when
		/// overage is allowed, because Capture would then fall back to getCurrentPool.
		/// </summary>
		public async Task<bool> CanCapture(DeviceId deviceId)
		{
			var (isValid, _) = await canCapture(deviceId);
			if (!isValid)
			{
				if (_licenseManager.LicenseQuota.CaptureQuotaOverageAllowed)
				{
					_logger.Debug("No available pool to consume quota from with overage");
					return true;
				}
				else
				{
					_logger.Warning("No available pool to consume quota from");
					return false;
				}
			}

			return isValid;
		}

		/// <summary>
		/// Picks the earliest-expiring pool that is within its grace period and matches the license
		/// expiry, regardless of usage; returns null when none qualifies.
		/// </summary>
		private async Task<Guid?> getCurrentPool()
		{
			var query = new GetPoolsQuery();
			var pools = await _mediator.Send(query);
			IThroughputPool throughputPool = pools
				.OrderBy(p => p.Expiry)
				.FirstOrDefault(p => poolNotExpired(p) && poolMatchesCurrentLicense(p));
			return throughputPool?.Id;
		}
		/// <summary>
		/// Returns (valid, pool): an invalid device gives (false, null), pools not required gives
		/// (true, null), and otherwise the result is valid only when getCapturePool found a usable
		/// pool.
		/// </summary>
		private async Task<(bool, PoolId?)> canCapture(DeviceId deviceId)
		{
			if (!await deviceValid(deviceId))
			{
				return (false, null);
			}

			var (poolRequred, pool) = await getCapturePool();
			if (!poolRequred)
			{
				_logger.Debug("Pool not required. Returning can capture result");
				return (true, pool?.Id);
			}

			if (pool == null)
			{
				_logger.Warning("Could not find pool to capture to");
				return (false, null);
			}

			_logger.Debug("Can capture, with best pool being {poolId}", pool.Id);
			return (true, pool.Id);
		}

		/// <summary>
		/// Keeps the pool for the current license quota expiry in step with the MCD module's Quota
		/// option; a missing license, a missing or disabled module, or a zero quota leaves the
		/// pools untouched.
		/// </summary>
		public async Task UpdatePools(
			Licensing.License? license,
			ILicenseQuota licenseQuotaInfo,
			CancellationToken cancellationToken
		)
		{
			if (license == null)
			{
				_logger.Warning("Empty, or no license provided. Skipping pool updates");
				return;
			}

			var captureLicense = license.LicensedModules.FirstOrDefault(module => module.Name == "MCD");

			if (captureLicense == null)
			{
				_logger.Debug("Capture license could not be found. Not updating pools");
				return;
			}

			if (!captureLicense.Enabled)
			{
				_logger.Debug("Capture license is disabled. Not updating pools");
				return;
			}

			var licenseQuotaString = captureLicense.Options.Find(option => option.Name == "Quota")?.Value;

			int licenseQuota;
			if (licenseQuotaString == null)
			{
				_logger.Debug("No quota value set. Assuming zero (unlimited)");
				licenseQuota = 0;
			}
			else
			{
				// int.Parse throws on a non-numeric value, so a malformed Quota option stops the
				// update.
				licenseQuota = int.Parse(licenseQuotaString);
			}

			// If quota is explicitly set to 0 (unlimited), do not try pool management and bail
			if (licenseQuota == 0)
			{
				_logger.Information("Capture Quota is unlimited. Not using pool management");
				return;
			}

			// Finds this license's pool by an exact expiry match, the same key that
			// poolMatchesCurrentLicense uses when pools are selected for capture.
			var currentPool = (await _mediator.Send(new GetPoolsQuery(), cancellationToken))
				.FirstOrDefault(p => p.Expiry == licenseQuotaInfo.CaptureQuotaExpiry);

			// An existing pool is changed in place only when its quota differs from the license;
			// if no pool exists, a new one is created.
			if (currentPool != null && captureLicense.Enabled)
			{
				// explicitly set no change to no touch
				if (currentPool.Usage.Quota == licenseQuota)
				{
					return;
				}

				await _mediator.Send(new Throughput.Commands.ChangePoolQuota.Command(currentPool.Id, licenseQuota), cancellationToken);
			}
			else
			{
				// The license id must be in Guid format, because new Guid(string) throws
				// otherwise; the quota expiry becomes the pool expiry, which is what lets later
				// selection match this pool.
				await _mediator.Send(new Throughput.Commands.CreatePool.Command(new Guid(license.Id), licenseQuota, (DateTime) licenseQuotaInfo.CaptureQuotaExpiry), cancellationToken);
			}
		}

		/// <summary>
		/// A device is usable only when it exists and is neither inactive nor blocked.
		/// </summary>
		private async Task<bool> deviceValid(DeviceId deviceId)
		{
			_logger.Debug("Checking validity of capture device {deviceId}", deviceId);
			var device = await _deviceService.Get(deviceId);
			if (device != null && !device.Inactive && !device.Blocked)
			{
				_logger.Debug("Device {deviceId} is valid", deviceId);
				return true;
			}

			_logger.Debug("Device {deviceId} is not valid", deviceId);
			return false;
		}

		/// <summary>
		/// Prefers the latest-expiring pool that still has quota left, is within its grace period
		/// and matches the license. The first item is true whenever throughput is required, even if
		/// no pool is found.
		/// </summary>
		private async Task<(bool, IThroughputPool?)> getCapturePool()
		{
			if (!_requiresThroughput)
			{
				_logger.Debug("Usage of pools is not required");
				return (false, null);
			}

			_logger.Debug("Usage of pools is required. Gettings best pool");

			var query = new GetPoolsQuery();
			var allPools = await _mediator.Send(query);
			var pool = allPools
				.OrderByDescending(pool => pool.Expiry)
				.FirstOrDefault(p => poolNotExceeded(p) && poolNotExpired(p) && poolMatchesCurrentLicense(p));

			if (pool == null)
			{
				_logger.Debug("No pools can be used. Returning null pool result");
			}
			else
			{
				_logger.Debug("Pool {poolId} is the best pool to use", pool.Id);
			}

			return (true, pool);
		}

		private bool poolNotExpired(IThroughputPool throughputPool)
		{
			_logger.Debug("Checking if pool {poolId} has expired", throughputPool.Id);
			// Gives one day of grace against local time: a pool expiring at midnight on the 10th
			// stays usable until midnight on the 11th.
			if (throughputPool.Expiry.AddDays(1) > DateTime.Now)
			{
				_logger.Debug("Pool {poolId} not yet expired (on {expiry})", throughputPool.Id, throughputPool.Expiry);
				return true;
			}

			_logger.Debug("Pool {poolId} expired on {expiry}", throughputPool.Id, throughputPool.Expiry);
			return false;
		}

		private bool poolNotExceeded(IThroughputPool throughputPool)
		{
			_logger.Debug("Checking if pool {poolId} has exceeded its quota", throughputPool.Id);
			var usage = throughputPool.Usage;
			// A pool with no usage data counts as full, so getCapturePool never chooses it.
			if (usage == null)
			{
				_logger.Debug("Pool quota not present. Implicitly exceeded");
				return false;
			}

			// The comparison is strict: a pool with Consumed 100 and Quota 100 counts as full.
			if (usage.Consumed < usage.Quota)
			{
				_logger.Debug("Pool {poolId} usage {consumed} is still under quota {quota}", throughputPool.Id, usage.Consumed, usage.Quota);
				return true;
			}

			_logger.Debug("Pool {poolId} usage {consumed} is over quota {quota}", throughputPool.Id, usage.Consumed, usage.Quota);
			return false;
		}

		private bool poolMatchesCurrentLicense(IThroughputPool throughputPool)
		{
			// A pool belongs to the current license only when its expiry exactly equals the
			// license quota expiry.
			return throughputPool.Expiry == _licenseManager.LicenseQuota.CaptureQuotaExpiry;
		}

		/// <summary>
		/// Call this after the license changes; because the flag is static, the new result applies
		/// to every instance.
		/// </summary>
		public void UpdateRequiresThroughput()
		{
			_requiresThroughput = requiresThroughput();
		}
	}
}
