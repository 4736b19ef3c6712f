/*
 * Stores payment provider instances: synchronous lookup of all or one by id, and asynchronous
 * create, update and delete, with create yielding a Guid.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.Payments
{
    public interface IPaymentProviderInstanceRepository
    {
        IEnumerable<PaymentProviderInstance> GetAll();

        PaymentProviderInstance Get(Guid id);

        Task<Guid> Create(PaymentProviderInstance instance);

        Task Update(PaymentProviderInstance instance);

        Task Delete(Guid id);
    }
}
