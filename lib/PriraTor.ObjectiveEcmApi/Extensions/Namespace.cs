namespace PriraTor.ObjectiveEcmApi.Extensions { internal static class NamespaceMarker { } }
