// Stand-in for protobuf-net.Grpc.Native (the code-first binding for the Grpc.Core server), which no
// registry here serves: the one member its callers use, AddCodeFirst. The binding work is handed on to
// protobuf-net.Grpc's own ServerBinder, which crawls the service contracts; this file only adds each
// bound method to a Grpc.Core service definition.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grpc.Core;
using Grpc.Core.Interceptors;
using ProtoBuf.Grpc.Configuration;

namespace ProtoBuf.Grpc.Server
{
    public static class ServicesExtensions
    {
        /// <summary>Binds every code-first contract that the service object implements and adds it to the server.</summary>
        public static int AddCodeFirst(this global::Grpc.Core.Server.ServiceDefinitionCollection services, object service,
            BinderConfiguration binderConfiguration = null, TextWriter log = null, IEnumerable<Interceptor> interceptors = null)
        {
            if (service is null) throw new ArgumentNullException(nameof(service));

            var builder = ServerServiceDefinition.CreateBuilder();
            var count = new NativeBinder(log).Bind(builder, service.GetType(), binderConfiguration, service);

            var definition = builder.Build();
            var interceptor_array = interceptors?.ToArray() ?? Array.Empty<Interceptor>();
            if (interceptor_array.Length > 0)
            {
                definition = definition.Intercept(interceptor_array);
            }

            services.Add(definition);
            return count;
        }

        private sealed class NativeBinder : ServerBinder
        {
            private readonly TextWriter _log;

            public NativeBinder(TextWriter log) => _log = log;

            protected override bool TryBind<TService, TRequest, TResponse>(ServiceBindContext bindContext, Method<TRequest, TResponse> method, MethodStub<TService> stub)
                where TService : class
                where TRequest : class
                where TResponse : class
            {
                var builder = (ServerServiceDefinition.Builder)bindContext.State;
                switch (method.Type)
                {
                    case MethodType.Unary:
                        builder.AddMethod(method, stub.CreateDelegate<UnaryServerMethod<TRequest, TResponse>>());
                        return true;
                    case MethodType.ClientStreaming:
                        builder.AddMethod(method, stub.CreateDelegate<ClientStreamingServerMethod<TRequest, TResponse>>());
                        return true;
                    case MethodType.ServerStreaming:
                        builder.AddMethod(method, stub.CreateDelegate<ServerStreamingServerMethod<TRequest, TResponse>>());
                        return true;
                    case MethodType.DuplexStreaming:
                        builder.AddMethod(method, stub.CreateDelegate<DuplexStreamingServerMethod<TRequest, TResponse>>());
                        return true;
                    default:
                        return false;
                }
            }

            protected override void OnWarn(string message, object[] args = null) => _log?.WriteLine(message, args ?? Array.Empty<object>());

            protected override void OnError(string message, object[] args = null) => _log?.WriteLine(message, args ?? Array.Empty<object>());
        }
    }
}
