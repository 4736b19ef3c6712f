/*
 * Pairs a SuppMark code with its description, and ToString shows them as code ... description.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

public class SuppMarkingInfo {
	public string SuppMark { get; set; }
	public string Description { get; set; }

	public override string ToString() {
		return SuppMark + " ... " + Description;
	}
}
