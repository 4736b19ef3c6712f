/*
 * Asks for a GenerateBarcodeModel for a form and a user. The form id and the user are fixed at
 * construction, while the barcode URL can still be set afterwards.
 */
using System.Security.Principal;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class GenerateBarcodeRequest : IRequest<GenerateBarcodeModel>
{
    public GenerateBarcodeRequest(string formId, string barcodeGeneratedURL, IPrincipal user)
    {
        FormId = formId;
        BarcodeGeneratedURL = barcodeGeneratedURL;
        User = user;
    }

    public string FormId { get; }
    public string BarcodeGeneratedURL { get; set; }
    public IPrincipal User { get; }
}
