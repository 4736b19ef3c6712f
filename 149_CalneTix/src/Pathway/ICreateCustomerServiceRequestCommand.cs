/*
 * A common contract for creating a request; null signals failure.
 */
namespace CalneTix.Pathway
{
    internal interface ICreateCustomerServiceRequestCommand
    {
        CustomerServiceRequestReference? Create();
    }
}
