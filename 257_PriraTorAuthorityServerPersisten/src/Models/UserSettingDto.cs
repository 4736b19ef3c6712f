/*
 * Mutable record of one named string setting for a username, with a creation time.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class UserSettingDto
  {
    public int Id { get; set; }
    public string Username { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
    public DateTimeOffset Created { get; set; }
  }
}
