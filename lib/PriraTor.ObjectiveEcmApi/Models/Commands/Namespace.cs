namespace PriraTor.ObjectiveEcmApi.Models.Commands { internal static class NamespaceMarker { } }
