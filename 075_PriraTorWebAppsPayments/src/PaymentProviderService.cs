/*
 * Routes payment operations to provider modules and records their outcome. Each lookup compares
 * Provider.Id with a provider id and takes the first match, so when modules share an id only the
 * first one is used. Charge loads the instance, validates it, builds a PaymentContext from the
 * instance's connection settings and the caller's capability settings, awaits the module, and
 * stores a Transaction when a source is given. GetProviders, GetConnectionSettings, GetProvider
 * and GetInstance wrap synchronous results in Task.FromResult.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Payments.Modules;
using PriraTor.WebApps.Payments.Modules.Capabilities;
using PriraTor.WebApps.Payments.Operations;
using PriraTor.WebApps.Payments.Settings;
using PriraTor.WebApps.Payments.Transactions;
using PriraTor.WebApps.Util.Filter;
using Newtonsoft.Json.Linq;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Payments
{
	public class PaymentProviderService : IPaymentProviderService
	{
		private readonly IEnumerable<IProviderModule> _modules;
		private readonly IPaymentProviderInstanceRepository _instanceRepository;
		private readonly ITransactionRepository _transactionRepository;
		private readonly ILogger _logger = Serilog.Log.ForContext<PaymentProviderService>();

		public PaymentProviderService(
			IEnumerable<IProviderModule> modules,
			IPaymentProviderInstanceRepository instanceRepository,
			ITransactionRepository transactionRepository
		)
		{
			_modules = modules;
			_instanceRepository = instanceRepository;
			_transactionRepository = transactionRepository;
		}

		public Task<IEnumerable<IProvider>> GetProviders()
		{
			// The Select is lazy, so each module's Provider is read again every time the result is
			// enumerated.
			return Task.FromResult(_modules.Select(module => module.Provider));
		}

		public Task<ProviderSetting[]> GetConnectionSettings(string providerId)
		{
			// Yields null when no module has this provider id.
			return Task.FromResult(_modules.FirstOrDefault(p => p.Provider.Id == providerId)?.Connection);
		}

		public Task<IProvider> GetProvider(string providerId)
		{
			return Task.FromResult(_modules.Select(module => module.Provider).FirstOrDefault(p => p.Id == providerId));
		}

		public async Task<ProviderChargeResult> Charge(
			Guid instanceId,
			Charge charge,
			IMetadataCollection chargeData,
			string capabilityId,
			IEnumerable<SettingValue> capabilitySettings,
			CancellationToken cancellationToken,
			TransactionSource source
		)

		{
			// The checks run in this order, so a missing instance is reported before enabled or
			// deleted is checked; each check logs a warning and throws InvalidOperationException.
			var instance = _instanceRepository.Get(instanceId);

			if (instance == null)
			{
				_logger.Warning("Failed to find instance {instanceId}", instanceId);
				throw new InvalidOperationException($"Instance {instanceId} does not exist");
			}

			if (!instance.Enabled)
			{
				_logger.Warning("Instance {instanceId} is disabled", instanceId);
				throw new InvalidOperationException($"Instance {instanceId} is disabled");
			}

			if (instance.Deleted)
			{
				_logger.Warning("Instance {instanceId} has been deleted", instanceId);
				throw new InvalidOperationException($"Instance {instanceId} has been deleted");
			}

			var module = getModule(instance.ProviderId);

			var context = new PaymentContext()
			{
				ProviderId = instance.ProviderId,
				CapabilityId = capabilityId,
				Charge = charge,
				Settings = capabilitySettings,
				Connection = mapConnectionSettings(instance.Settings),
				ChargeData = chargeData,
			};

			var result = await module.ProcessPayment(context, cancellationToken);


			// When the module reports IsCharge false, the stored transaction gets Charge.Zero, a
			// zero credit with an empty currency, while the returned result still carries the
			// requested charge. ResponseCode is always 0 here.
			var transaction = new Transaction()
			{
				Charge = result.IsCharge ? charge : PriraTor.WebApps.Payments.Charge.Zero,
				InstanceId = instanceId,
				Response = new ProviderTransaction()
				{
					Timestamp = result.Timestamp,
					Success = result.IsSuccess,
					ResponseCode = 0,
					Message = result.Message,
					Data = result.Data,
					Reference = result.Reference
				},
				Source = source,
				Timestamp = result.Timestamp
			};

			// With a null source nothing is stored and the result's TransactionId stays
			// Guid.Empty.
			var transactionId = Guid.Empty;

			if (source != null)
			{
				transactionId = await _transactionRepository.Create(transaction);
			}

			return new ProviderChargeResult()
			{
				TransactionId = transactionId,
				InstanceId = instanceId,
				IsSuccess = result.IsSuccess,
				Timestamp = result.Timestamp,
				Charge = charge,
				ProviderMessage = result.Message,
				ProviderReference = result.Reference,
				Data = result.Data
			};
		}

		/// <summary>
		/// Throws InvalidOperationException when the page's instance or its provider's module is
		/// missing; instance?. stops a missing instance from throwing before that check. The
		/// instance's settings are passed as the connection and the page's settings as the payment
		/// settings.
		/// </summary>
		public JObject GetFieldConfiguration(IPayments paymentPage, IFilterContext filter = null)
		{
			var instance = _instanceRepository.Get(paymentPage.InstanceId);

			var module = _modules.FirstOrDefault(m => m.Provider.Id == instance?.ProviderId);

			if (instance != null && module != null)
			{
				return module.GenerateFieldSettings(paymentPage.CapabilityId, mapConnectionSettings(instance.Settings), mapConnectionSettings(paymentPage.Settings), filter, paymentPage);
			}

			throw new InvalidOperationException("Could not find instance, or provider");
		}

		public Task<PaymentProviderInstance> GetInstance(Guid instanceId)
		{
			return Task.FromResult(_instanceRepository.Get(instanceId));
		}

		/// <summary>
		/// Lazy projection: Id, Value, Values and Encoded are copied unchanged each time the result
		/// is enumerated.
		/// </summary>
		private IEnumerable<SettingValue> mapConnectionSettings(IEnumerable<Administration.Payments.ProviderSetting> instanceSettings)
		{
			return instanceSettings.Select(instanceSetting => new SettingValue()
			{
				Id = instanceSetting.Id,
				Value = instanceSetting.Value,
				Values = instanceSetting.Values,
				Encoded = instanceSetting.Encoded
			});
		}

		private IProviderModule getModule(string providerId)
		{
			return _modules.FirstOrDefault(m => m.Provider.Id == providerId);
		}

		/// <summary>
		/// Returns null when the instance, its module or a capability with this id is missing;
		/// nothing is awaited, so it completes synchronously.
		/// </summary>
		public async Task<IProviderCapability> GetProviderCapability(Guid instanceId, string capabilityId)
		{
			var instance = _instanceRepository.Get(instanceId);

			if (instance == null)
			{
				return null;
			}

			var module = getModule(instance.ProviderId);

			return module?.Provider.Capabilities.FirstOrDefault(y => y.Id == capabilityId);
		}
	}

	public class ProviderChargeResult
	{
		public Guid TransactionId { get; set; }

		public Guid InstanceId { get; set; }

		public DateTimeOffset Timestamp { get; internal set; }

		public bool IsSuccess { get; set; }

		public Charge Charge { get; set; }

		public string ProviderReference { get; set; }

		public string ProviderMessage { get; set; }

		public IMetadataCollection Data { get; set; }

		/// <summary>
		/// Each read builds a new successful result with Charge.Zero, an empty TransactionId and
		/// the current UTC time, for a charge that was not made.
		/// </summary>
		public static ProviderChargeResult Skipped
		{
			get
			{
				return new ProviderChargeResult()
				{
					Charge = Charge.Zero,
					ProviderMessage = "Charge Skipped",
					IsSuccess = true,
					Timestamp = DateTimeOffset.UtcNow
				};
			}
		}
	}
}
