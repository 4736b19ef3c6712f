namespace PriraTor.Connectors.VelviNix.Ecm.Library;

public interface ILoginDialogService
{
    (bool, string, string) ShowDialog();
}
