/*
 * Mutable settings class for an import search form; its properties can be reassigned after
 * creation and equality is by reference.
 */
using System.Collections.Generic;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Import;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;

internal class ImportSearchFormSettings
{
	public string TextQuery{ get; set; }
	public string MetadataQuery{ get; set; }
	/// <summary>
	/// The property stores the caller's list itself, not a copy.
	/// </summary>
	public List<SearchVariable> Variables{ get; set; }
	public int ImportDocumentLimit{ get; set; }
	public int SearchResultLimit{ get; set; }
}
