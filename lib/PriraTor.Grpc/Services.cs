// PriraTor.Grpc: the project's own gRPC library, not among the shipped parts. The coordinator (217) and the
// routing server's worker listener (110) talk through it: the contracts below hold the members they call.
using System.Runtime.Serialization;
using System.ServiceModel;

namespace PriraTor.Grpc
{
    /// <summary>
    /// Served by the coordinator on its port; the worker holds a client of it.
    /// </summary>
    [ServiceContract]
    public interface ICoordinatorService
    {
        void HeartBeat();

        void Restart();
    }

    /// <summary>
    /// Served by the worker (the server started with -SpawnWorker) on the worker port; the coordinator
    /// queries it and asks it to exit.
    /// </summary>
    [ServiceContract]
    public interface IWorkerService
    {
        ServiceIdQueryResult ServiceIdQuery();

        void Kill();
    }

    [DataContract]
    public sealed class ServiceIdQueryResult
    {
        [DataMember(Order = 1)]
        public string Value { get; set; }
    }
}
