/*
 * Level 0 shows just the name; otherwise level 3 with name X shows as 3 ... X.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

public class SecurityLevelInfo {
	public int Level { get; set; }
	public string Name { get; set; }

	public override string ToString() {
		if (Level == 0) {
			return Name;
		}
		return Level.ToString() + " ... " + Name;
	}
}
