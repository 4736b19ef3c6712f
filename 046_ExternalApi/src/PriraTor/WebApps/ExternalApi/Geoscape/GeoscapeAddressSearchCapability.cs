/*
 * Declares the address-search capability and its settings, built once through CapabilityBuilder
 * and exposed as a shared Instance. Its Id must equal the string that ProcessStrategy.Process
 * compares against, and the "state" setting is what ProcessStrategy reads to restrict predictive
 * search results.
 */
using System.Collections.Generic;
using PriraTor.WebApps.ExternalApi.Modules;
using PriraTor.WebApps.ExternalApi.Modules.Capabilities;
using PriraTor.WebApps.ExternalApi.Settings;

namespace PriraTor.WebApps.ExternalApi.Geoscape
{
	public class GeoscapeAddressSearchCapability
	{
		/// <summary>
		/// Represents an endpoint capability to search for addresses using the Geoscape API.
		/// </summary>
		internal static class GeoscapeAddressSearchEndpoint
		{
			private static IEndpointCapability createCapability()
			{
				// The builder runs when the nested class is initialised to supply Instance, not on
				// each access.
				return CapabilityBuilder.Create()
					.WithId("addressSearch")
					.WithName("Address Search")
					.WithDescription("Search for Addresses with Geoscape")
					.WithSettings(builder =>
					{
						// The state value is put into the search URL exactly as entered, so
						// TAS,QLD becomes stateTerritory=TAS,QLD; an empty value adds no
						// restriction. In the select setting's options, the empty-string key is
						// listed as None.
						builder.AddSetting(new TextEndpointSetting
						{
							Id = "state",
							Name = "Restrict to State/Territory",
							Description = "A single abbreviated state/territory or a comma separated list of abbreviated states/territories. e.g. TAS,QLD,NSW",
							Required = false
						}).AddSetting(new SelectEndpointSetting
						{
							Id = "manualDefaultState",
							Name = "Default manually selected State/Territory",
							Description = "The default selected state/territory when manually entering an address.",
							Required = false,
							Options = new Dictionary<string, string>
							{
								{ "", "None" },
								{ "ACT", "ACT" },
								{ "NSW", "NSW" },
								{ "NT", "NT" },
								{ "QLD", "QLD" },
								{ "SA", "SA" },
								{ "TAS", "TAS" },
								{ "VIC", "VIC" },
								{ "WA", "WA" }
							},
							Type = SelectEndpointSettingType.Single
						});
					})
					.Build();
			}

			// Singleton capability - only instance with default constructor
			public static IEndpointCapability Instance { get; } = createCapability();
		}
	}
}
