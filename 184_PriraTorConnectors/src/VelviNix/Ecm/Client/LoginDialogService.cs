using System.Windows.Forms;

using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.Client
{
    // 
    // This class implements PriraTor.Connectors.VelviNix.Ecm.Library.ILoginDialogService to provide the concrete class for
    // a service to show a built-in component or form to the client.
    //
    internal class LoginDialogService : ILoginDialogService
    {
        /// <summary>
        /// Returns success with the entered credentials only when the form closes with OK; any
        /// other result gives false and two nulls.
        /// </summary>
        public (bool success, string username, string password) ShowDialog()
        {
            // The using block disposes the form after the credentials are read, on both return
            // paths.
            using (Login_Form form = new())
            {
                if(form.ShowDialog() == DialogResult.OK)
                {
                    return (true, form.UserName, form.Password);
                }

                return (false, null, null);
            }
        }
    }
}
