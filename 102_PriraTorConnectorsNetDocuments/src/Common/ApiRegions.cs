/*
 * Defines the fixed set of regional API endpoints the connector can talk to, each with a display
 * name, base address and client credentials, and looks one up by the name a user picked. The
 * region properties, All and AllNames are static auto-properties, initialised once and in
 * declaration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.NetDocuments.Common;

internal static class ApiRegions
{
  public static ApiRegion Australia { get; } = new ApiRegion()
                                              {
                                                Name = "Australia",
                                                BaseAddress = new Uri("https://api.au.netdocuments.com"),
                                                ClientId = "<client-id>",
                                                ClientSecret = "<client-secret>",
                                              };

  /// <summary>
  /// Canada and Germany carry null client credentials, unlike the other regions, so anything
  /// reading ClientId or ClientSecret for them gets null.
  /// </summary>
  public static ApiRegion Canada { get; } = new ApiRegion()
                                            {
                                              Name = "Canada",
                                              BaseAddress = new Uri("https://api.can.netdocuments.com"),
                                              ClientId = null,
                                              ClientSecret = null,
                                            };

  public static ApiRegion Germany { get; } = new ApiRegion()
                                            {
                                              Name = "Germany",
                                              BaseAddress = new Uri("https://api.de.netdocuments.com"),
                                              ClientId = null,
                                              ClientSecret = null,
                                            };

  public static ApiRegion UnitedKingdom { get; } = new ApiRegion()
                                                   {
                                                     Name = "United Kingdom",
                                                     BaseAddress = new Uri("https://api.eu.netdocuments.com"),
                                                     ClientId = "<client-id>",
                                                     ClientSecret = "<client-secret>",
                                                   };

  public static ApiRegion UnitedStates { get; } = new ApiRegion()
                                                  {
                                                    Name = "United States",
                                                    BaseAddress = new Uri("https://api.vault.netvoyage.com"),
                                                    ClientId = "<client-id>",
                                                    ClientSecret = "<client-secret>",
                                                  };

  /// <summary>
  /// All must stay declared after the region properties, because static initialisers run in textual
  /// order; moved above them, it would fill the list with nulls. Its order also sets the order of
  /// AllNames.
  /// </summary>
  public static IReadOnlyList<ApiRegion> All { get; } = new List<ApiRegion>()
                                                        {
                                                          Australia,
                                                          Canada,
                                                          Germany,
                                                          UnitedKingdom,
                                                          UnitedStates,
                                                        };

  /// <summary>
  /// Names are copied once at type initialisation, so they line up with All by position; for
  /// example AllNames[4] is "United States".
  /// </summary>
  public static IReadOnlyList<string> AllNames { get; } = All.Select(x => x.Name).ToArray();

  /// <summary>
  /// Comparison is exact and case sensitive. A name not in All makes First throw
  /// InvalidOperationException, and if two regions shared a name the earlier one would win.
  /// </summary>
  public static ApiRegion GetByName(string name)
  {
    return All.First(domain => domain.Name == name);
  }
}
