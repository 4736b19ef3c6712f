/*
 * A contract for listing layers and acting on all of them at once, plus the record each listed
 * layer returns with its name, number, handle and visibility.
 */
namespace PriraTor.Desktop.Common
{
  internal interface ILayersCode
  {
    LayerDetails[] RefreshLayerList();

    void CollapseLayers();

    void DeleteAllLayers();

    bool SetAllLayersActiveAndVisible(bool layer_active_and_visible, bool except_current);
  }

  internal struct LayerDetails
  {
    public string Name;
    public int LayerNumber;
    public int Handle;
    public bool Visible;
  }
}
