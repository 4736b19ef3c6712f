/*
 * Converts action results between the connector SDK type and the gRPC contract type in both
 * directions, using a direct explicit cast each way.
 */
using ActionResult_Sdk = PriraTor.Connectors.Sdk.Client.ActionResult;
using ActionResult_Grpc = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts.ActionResult;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;

public static class ActionResultMapper
{
    public static ActionResult_Grpc Map(ActionResult_Sdk input) => (ActionResult_Grpc)input;

    public static ActionResult_Sdk Map(ActionResult_Grpc input) => (ActionResult_Sdk)input;
}
