using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Microsoft.Extensions.Logging;
using AlraVia.eDocs.RestApi;
using System.Windows;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Wpf
{
    /// <summary>
    /// Browse types
    /// </summary>
    public class BrowseTypes : BrowseObjectDefinitions
    {
        /// <summary>
        /// The tab
        /// </summary>
        static public readonly BrowseObjectDefinition TAB = new BrowseObjectDefinition( "Tab" );
        /// <summary>
        /// The folder
        /// </summary>
        static public readonly BrowseObjectDefinition FOLDER = new BrowseObjectDefinition( "Folder" );
        /// <summary>
        /// The document
        /// </summary>
        static public readonly BrowseObjectDefinition DOCUMENT = new BrowseObjectDefinition( "Document" );

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseTypes"/> class.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public BrowseTypes( params IBrowseObjectDefinition[] args ) : base( args )
        {
            // With no definitions given, all three types are added in this order: tab, folder,
            // document. When any definition is passed, only the given ones are used.
            if ( !args.Any() )
            {
                Add( TAB );
                Add( FOLDER );
                Add( DOCUMENT );
            }
        }
    }
}
