namespace PriraTor.ObjectiveEcmApi.Query { internal static class NamespaceMarker { } }
