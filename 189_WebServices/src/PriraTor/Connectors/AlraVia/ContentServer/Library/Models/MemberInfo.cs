/*
 * Describes a user or a group, with IsGroup telling which, plus names, department, email, id and a
 * group id.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

public class MemberInfo {
	public string FirstName { get; set; }
	public long GroupID { get; set; }
	public string LastName { get; set; }
	public string UserName { get; set; }
	public string Department { get; set; }
	public bool IsGroup { get; set; }
	public string Email { get; set; }
	public long ID { get; set; }
}
