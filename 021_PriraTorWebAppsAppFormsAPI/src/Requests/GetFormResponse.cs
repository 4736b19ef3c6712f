/*
 * Response pairing the mapped form with its campaign summary, which may be null.
 */
using PriraTor.WebApps.App.Forms.API.Management.Models;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class GetFormResponse
  {
    public Form Form { get; set; }
    public CampaignSummary Campaign { get; set; }
  }
}
