/*
 * Lets the user pick an UploadMode from a list form and returns either the value or its display
 * name. PickUploadMode builds a list of every enum value and a parallel list of their
 * descriptions, so the index the form returns maps straight back to a value; PickUploadModeName
 * wraps it and turns the choice into a name.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using PriraTor.Connectors.FentaRen.AltusEcm.Utils.Extensions;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Common;

    internal static class UploadModeExtensions
    {
        public static UploadMode? PickUploadMode( IContext context )
        {
            // Enum.GetValues orders values by their underlying number, and descriptionList keeps
            // that same order, which the index lookup below relies on.
            var my_enum = Enum.GetValues( typeof( UploadMode ) ).Cast<UploadMode>().ToList();

            var descriptionList = my_enum.Select( x => x.GetDisplayDescription() ).ToList();
            
            if( context.GetService<IFormTools>().ShowChooseFromListForm( "Choose Upload mode",
                                                                         string.Empty,
                                                                         descriptionList,
                                                                         null,
                                                                         false,
                                                                         out IEnumerable<int> selectedItems,
                                                                         null,
                                                                         context.OwnerWindowHandle ) == ActionResult.Success )
            {
                // Only the first selected index is used; for example, index 1 returns the second
                // value in my_enum.
                return my_enum[selectedItems.First()];
            }

            return null;
        }

        public static string PickUploadModeName( IContext context )
        {
            var uploadmode = UploadModeExtensions.PickUploadMode( context );

            if( uploadmode is not null )
            {
                return ( ( UploadMode )uploadmode).GetDisplayName();
            }
            else
            {
                return null;
            }
        }
    }
