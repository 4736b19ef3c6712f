// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// The module parameters as GetModuleParametersAsync answers them (written for the build: the purchases connector names
    /// the answer's type so and its members after AccountsPayableOcrModuleParameters, whose members it holds).
    /// </summary>
    public class AccountsPayableOcrModuleParametersData : AccountsPayableOcrModuleParameters
    {
    }
}
