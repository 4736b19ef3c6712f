namespace PriraTor.ObjectiveEcmApi.Repositories { internal static class NamespaceMarker { } }
