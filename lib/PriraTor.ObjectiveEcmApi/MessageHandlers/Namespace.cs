namespace PriraTor.ObjectiveEcmApi.MessageHandlers { internal static class NamespaceMarker { } }
