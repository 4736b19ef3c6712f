/*
 * Class with no members, so it carries no data.
 */
namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class ReviewModel
  {
  }
}
