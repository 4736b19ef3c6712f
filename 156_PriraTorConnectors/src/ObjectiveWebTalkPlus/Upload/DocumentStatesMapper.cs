/*
 * Maps a state name to DocumentStates by its first letter only, ignoring case under the current
 * culture, so "Published", "p" and "Pending" all give Publish; an empty or unmatched name throws.
 */
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload
{
  class DocumentStatesMapper
  {
    public DocumentStates Map(string name)
    {
      if (name.StartsWith("P", StringComparison.CurrentCultureIgnoreCase))
      {
        return DocumentStates.Publish;
      }
      if (name.StartsWith("D", StringComparison.CurrentCultureIgnoreCase))
      {
        return DocumentStates.Draft;
      }
      if (name.StartsWith("C", StringComparison.CurrentCultureIgnoreCase))
      {
        return DocumentStates.Current;
      }
      throw new ArgumentException($"Document state '{name}' is not supported");
    }
  }
}
