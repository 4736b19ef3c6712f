/*
 * Parses a delimited string into subfolder option records. Entries are separated by "||||", and
 * each entry holds a type id, a name and optional catalogue values separated by "|||".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload
{
  class CreateSubFolderOptionsParser
  {
    public IReadOnlyList<CreateSubFolderOptions> ParseMany(string input_value)
    {
      string[] folders =
        input_value.Trim().Split(new string[] { "||||" }, StringSplitOptions.None);
      return folders.Select(this.Parse).ToArray();
    }

    public CreateSubFolderOptions Parse(string input_value)
    {
      // The limit of 3 keeps any later "|||" inside the catalogue part. For example,
      // "T|||F|||a|||b" gives T, F and "a|||b".
      string[] parts = input_value.Split(new string[] { "|||" }, 3, StringSplitOptions.None);
      if (parts.Length < 2)
      {
        throw new ArgumentException("CreateSubFolderOptions string is missing one or more parts");
      }
      IReadOnlyList<PriraTor.ObjectiveEcmApi.Common.CatalogueFieldValue> catalogue_field_values = null;
      // With only two parts, CatalogueFieldValues stays null rather than empty.
      if (parts.Length == 3)
      {
        var parser = new CatalogueFieldValueParser();
        catalogue_field_values = parser.ParseMany(parts [2]);
      }
      return new CreateSubFolderOptions
      {
        TypeId = parts [0],
        FolderName = parts [1],
        CatalogueFieldValues = catalogue_field_values
      };
    }
  }
}
