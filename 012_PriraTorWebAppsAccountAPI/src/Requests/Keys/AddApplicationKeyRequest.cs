/*
 * MediatR command carrying an ApplicationKeyModel; its handler answers with the
 * ApplicationKeyModel of the newly created key.
 */
using PriraTor.WebApps.Account.API.Models.Keys;
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests.Keys
{
    public class AddApplicationKeyRequest : IRequest<ApplicationKeyModel>
    {
        public ApplicationKeyModel KeyModel { get; }

        public AddApplicationKeyRequest(ApplicationKeyModel keyModel)
        {
            KeyModel = keyModel;
        }
    }
}
