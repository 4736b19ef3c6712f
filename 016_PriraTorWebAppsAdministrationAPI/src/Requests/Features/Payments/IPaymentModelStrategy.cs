using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Apps.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments;

/// <summary>
/// Copies payment data between the API model and the page's payment settings. FromModel accepts a
/// null model.
/// </summary>
interface IPaymentModelStrategy
{
    /// <summary>
    /// Copies values from the model on to the payment settings.
    /// </summary>
    /// <param name="model"></param>
    /// <param name="paymentSettings"></param>
    /// <returns></returns>
    Task FromModel(Models.Apps.Forms.Payments? model, PaymentsSettings paymentSettings);

    /// <summary>
    /// Copies values from the payment settings on to the model.
    /// </summary>
    /// <param name="paymentSettings"></param>
    /// <param name="model"></param>
    /// <returns></returns>
    Task ToModel(PaymentsSettings paymentSettings, Models.Apps.Forms.Payments model);
}
