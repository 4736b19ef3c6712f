using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class RenderProfile_Form
    {
        private List<RenderProfileConfiguration>? _profilesGivenAtConstruction;

        /// <summary>
        /// The form the route and job editors make: the profiles to edit are given here and the dialog shown with
        /// <see cref="ShowRenderProfileSettings(IWin32Window)"/>.
        /// </summary>
        public RenderProfile_Form(PriraTor.Core.Common.AppContext app_context, List<RenderProfileConfiguration> render_profiles, ILogger logger)
            : this(app_context, logger)
        {
            _profilesGivenAtConstruction = render_profiles;
        }

        /// <summary>
        /// Opens the dialog over the profiles given to the constructor (saved edits are written into them).
        /// </summary>
        public DialogResult ShowRenderProfileSettings(IWin32Window owner)
            => ShowRenderProfileSettings(_profilesGivenAtConstruction ?? new List<RenderProfileConfiguration>(), owner);
    }
}
