using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts;
using PriraTor.AuthorityServer.Contracts.Discovery;
using PriraTor.Configuration.Models;
using PriraTor.Settings.Serialisers.Json;
using Microsoft.Extensions.Logging;
using NodaTime;
using IDiscoveryClient = PriraTor.AuthorityServer.Client.IDiscoveryClient;
using PrimaryMetaSettings = PriraTor.AuthorityServer.Contracts.PrimaryMetaSettings;

namespace PriraTor.AuthorityServer.Discovery
{
	public class DiscoveryRequestBuilder
	{
		private readonly Microsoft.Extensions.Logging.ILogger _logger;
		private readonly int _settingsBuildVersion;
		private readonly IJsonSettingsSerialiser _serialiser;

		public DiscoveryRequestBuilder(Microsoft.Extensions.Logging.ILogger logger, int settings_build_version, IJsonSettingsSerialiser serialiser)
		{
			_logger = logger;
			_settingsBuildVersion = settings_build_version;
			_serialiser = serialiser;
		}

		/// <summary>
		/// Create an API request for the discovery profiles endpoint
		/// </summary>
		public DiscoveryProfile MakeDiscoveryProfileRequest(Guid uid, DiscoveryProfileConfiguration profile, byte[] row_version = null)
		{
			using (var stream = new MemoryStream())
			{
				// The profile is serialised as JSON and stored as a UTF-8 string in CompactedData.
				_serialiser.Serialise(stream, profile);

				return new DiscoveryProfile
				{
					Name = profile.Name,
					Meta = MakePrimaryMetaProfileSettings(uid, profile),
					CompactedData = Encoding.UTF8.GetString(stream.ToArray()),
					RowVersion = row_version
				};
			}
		}

		public bool TryDeserialiseDiscoveryProfileFromResult(DiscoveryProfile result, [NotNullWhen(true)] out DiscoveryProfileConfiguration? discovery_profile)
		{
			try
			{
				discovery_profile = DeserialiseDiscoveryProfileFromResult(result);
				return true;
			}
			catch (Exception ex)
			{
				// Any deserialisation failure is logged and reported as false instead of thrown.
				_logger.LogError("{ex}", ex);

				discovery_profile = null;
				return false;
			}
		}

		/// <summary>
		/// Deserialise a discovery profile from a discovery profile response result, combining data with meta data as needed from the results meta data.
		///
		/// Null handling and backwards compatability measures here due to the <c>DiscoveryProfileConfiguration</c> object containing duplicates of
		/// the settings stored in the primary meta data.
		/// </summary>
		public DiscoveryProfileConfiguration DeserialiseDiscoveryProfileFromResult(DiscoveryProfile result)
		{
			using (var stream = new MemoryStream())
			using (var writer = new StreamWriter(stream))
			{
				writer.Write(result.CompactedData);
				writer.Flush();

				// The stream is rewound after writing so the deserialiser reads from the start.
				stream.Position = 0;

				var discovery_profile = _serialiser.Deserialise<DiscoveryProfileConfiguration>(stream);

				// The UID always comes from the server meta data, overriding any UID in the
				// compacted data.
				discovery_profile.Uid = Guid.Parse(result.Meta.Uid);

				// Creator and created time are filled from meta only when the compacted data has
				// no creator; a present creator keeps its stored time.
				if (string.IsNullOrEmpty(discovery_profile.CreatedBy))
				{
					discovery_profile.CreatedBy = result.Meta.CreatedBy;
					discovery_profile.CreatedAt = result.Meta.CreatedTime;
				}

				if (string.IsNullOrEmpty(discovery_profile.LastModifiedBy))
				{
					discovery_profile.LastModifiedBy = result.Meta.ModifiedBy;
					discovery_profile.LastModifiedAt = result.Meta.ModifiedTime;
				}

				// Check for name differences due to going through compacted data in database
				var name_changed = !string.Equals(discovery_profile.Name, result.Name);

				if (name_changed)
				{
					_logger.LogDebug($"Applying name changes to deserialised discovery profile: OldName='{discovery_profile.Name}' NewName='{result.Name}'");
					discovery_profile.Name = result.Name;
				}

				// The server name always wins; the check above only decides whether to log the
				// difference.
				discovery_profile.Name = result.Name;

				return discovery_profile;
			}
		}

		/// <summary>
		/// Create primary meta settings
		/// </summary>
		public PrimaryMetaSettings MakePrimaryMetaProfileSetSettings(Guid uid)
		{
			// One timestamp is used for both created and modified, so a new set starts with equal
			// times.
			var now = NodaTime.SystemClock.Instance.GetCurrentInstant();

			return new PrimaryMetaSettings()
			{
				Uid = uid.ToString("D"),
				CreatedBy = System.Environment.UserName,
				CreatedTime = now,
				ModifiedBy = System.Environment.UserName,
				ModifiedTime = now,
				BuildVersion = _settingsBuildVersion,
			};
		}

		/// <summary>
		/// Creates a primary meta setting instance from a discovery profile with possible null meta data
		/// </summary>
		/// <remarks>
		/// Migration code: on migration from one to another, we need to create the new primary/discovery meta
		/// settings from the profile, due to the duplicate meta (to achieve runtime performance).
		///
		/// We try to preserver the values already assigned in the profile, even if default. Replacing them
		/// with empty or user name may break historical reports.
		/// </remarks>
		public PrimaryMetaSettings MakePrimaryMetaProfileSettings(Guid uid, DiscoveryProfileConfiguration profile)
		{
			var now = NodaTime.SystemClock.Instance.GetCurrentInstant();

			return new PrimaryMetaSettings()
			{
				Uid = uid.ToString("D"),
				CreatedBy = !string.IsNullOrEmpty(profile.CreatedBy) ? profile.CreatedBy : System.Environment.UserName,
				CreatedTime = profile.CreatedAt.ToDateTimeOffset().Year > 2000 ? profile.CreatedAt : now,
				ModifiedBy = !string.IsNullOrEmpty(profile.LastModifiedBy) ? profile.LastModifiedBy : System.Environment.UserName,
				ModifiedTime = profile.LastModifiedAt.ToDateTimeOffset().Year > 2000 ? profile.LastModifiedAt : now,
				BuildVersion = _settingsBuildVersion,
			};
		}
	}
}
