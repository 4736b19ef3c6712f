namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// The module parameters as GetModuleParametersAsync answers them (written for the build: the purchases connector names
    /// the answer's type so and its members after AccountsPayableOcrModuleParameters, whose members it holds).
    /// </summary>
    public class AccountsPayableOcrModuleParametersData : AccountsPayableOcrModuleParameters
    {
    }
}
