namespace PriraTor.Desktop.Common
{
  /// <summary>The one-argument form the layers form uses: every layer, the current one too, takes the change.</summary>
  internal static class LayersCodeCallerForm
  {
    public static bool SetAllLayersActiveAndVisible(this ILayersCode layers_code, bool layer_active_and_visible)
      => layers_code.SetAllLayersActiveAndVisible(layer_active_and_visible, false);
  }
}
