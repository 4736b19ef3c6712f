/*
 * Record carrying a type id, a folder name and an optional list of catalogue field values, filled
 * in by CreateSubFolderOptionsParser.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Shared.Core;
using PriraTor.ObjectiveEcmApi.Common;
using Newtonsoft.Json;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload
{
  record CreateSubFolderOptions
  {
    public string TypeId { get; init; }

    public string FolderName { get; init; }

    public IReadOnlyList<CatalogueFieldValue> CatalogueFieldValues { get; init; }
  }
}
