/*
 * Mirrors the layout of the legacy license pool JSON file so that LicenseMigrations can read it
 * with Json.NET and copy its pools and on-hold machines into the repository. These classes only
 * hold data and contain no logic.
 */
using System;

namespace PriraTor.AuthorityServer.Licensing.Database
{
  namespace LegacyStorageModels
  {
    #region LicensePoolData

    internal class LicenseFileStorageModel
    {
      // Index in File pool
      public int FileIndex { get; set; }

      // license name, e.g. license4wksN.lic
      public string FileName { get; set; }

      // the import count – amount of licenses that can be taken
      public int Count { get; set; }

      // The amount of licenses still available
      public string ConfirmedCount { get; set; }
    }

    /// <summary>
    /// Root object of the file. Migration loops over Pools and OnHold, and a list missing from the
    /// JSON stays null.
    /// </summary>
    internal class LicensePoolDataStorageModel
    {
      public System.Collections.Generic.IReadOnlyList<LicenseFileStorageModel> LicenseFiles { get; init; }

      public System.Collections.Generic.IReadOnlyList<LicensePoolStorageModel>   Pools { get; init; }

      public System.Collections.Generic.IReadOnlyList<OnHoldEntryStorageModel>  OnHold { get; init; }
    }

    /// <summary>
    /// One stored pool. Migration reads Name, LicenseFileName, LicenseCount, Notes and Machines,
    /// and adds each machine name to the newly created pool.
    /// </summary>
    internal class LicensePoolStorageModel
    {
      public int                              PoolIndex           { get; init; }

      public string                           Name                { get; init; }

      public string                           Notes               { get; init; }

      public string                           LicenseFileName     { get; init; }

      public int                              LicenseFileIndex    { get; init; }

      public int                              LicenseCount        { get; init; }

      public System.Collections.Generic.IReadOnlyList<string>    Machines { get; init; }
    }

    /// <summary>
    /// An on-hold entry, whose MachineName and ReleaseTime migration passes unchanged to
    /// PutMachineOnHold.
    /// </summary>
    internal class OnHoldEntryStorageModel
    {
      public string                           MachineName         { get; init; }

      public DateTimeOffset                   ReleaseTime         { get; init; }
    }

    #endregion
  }
}
