/*
 * Stores endpoint instances by Guid. Reads are synchronous, while Create, Update and Delete return
 * tasks, and Create's task yields the new instance's Guid.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.ExternalApi;

public interface IExternalApiEndpointInstanceRepository
{
    IEnumerable<ExternalApiEndpointInstance> GetAll();
    
    ExternalApiEndpointInstance Get(Guid id);
    
    Task<Guid> Create(ExternalApiEndpointInstance instance);

    Task Update(ExternalApiEndpointInstance instance);

    Task Delete(Guid id);
}
