/*
 * A classification entry with id, file number and a selectable flag; ToString returns only its
 * name.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

public class ClassificationInfo {
	public string Name { get; set; }
	public long Id { get; set; }
	public string FileNumber { get; set; }
	public bool Selectable { get; set; }

	public override string ToString() {
		return Name;
	}
}
