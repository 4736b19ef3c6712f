/*
 * Renders a BLOB file of unknown type into pages in a temporary folder and opens those pages in a
 * secondary viewer window. Execute gets a renderer for the job and licence from the factory and
 * passes it to UnknownFileTypeRenderer. When pages come back, the viewer opens at page zero.
 * Exceptions are logged, not thrown, and the temporary folder is deleted afterwards.
 */
using AppContext = PriraTor.Core.Common.AppContext;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Desktop.Jobs.Rendering;
using PriraTor.IO;
using ApplicationInstance = PriraTor.Core.Common.ApplicationInstance;
using SecondaryViewer_Form = PriraTor.Desktop.UI.WinForms.SecondaryViewer_Form;

namespace PriraTor.Desktop.Kfis.ViewManagers;

internal class OpenBlobWithSecondaryViewer {
    private readonly string _blobFilePath;
    private readonly JobConfiguration _job;
    private readonly AppContext _appContext;
    private readonly IItemProgressFactory _itemProgressFactory;
    private readonly IWin32Window _owner;
    private readonly ILogger _logger;

    public OpenBlobWithSecondaryViewer( string blob_file_path,
                                        JobConfiguration job,
                                        AppContext app_context,
                                        IItemProgressFactory item_progress_factory,
                                        IWin32Window owner,
                                        ILogger logger ) {
        _blobFilePath = blob_file_path;
        _job = job;
        _appContext = app_context;
        _itemProgressFactory = item_progress_factory;
        _owner = owner;
        _logger = logger;
    }


    public void Execute() {
        // Every call renders into the same fixed subfolder of the application temp folder.
        var options = new ImportRenderOptions {
            TargetFolderPath = PathUtil.Combine( ApplicationInstance.TempFolder, "unknown_render" )
        };

        try {
            var renderer = ImportRendererFactory.Create( _job, _appContext.License, _logger );
            var unknownFileTypeRenderer = new UnknownFileTypeRenderer( _logger );

            var page_references = unknownFileTypeRenderer.RenderDocument( _blobFilePath, renderer, options, _itemProgressFactory, CancellationToken.None );

            // A null result and an empty sequence both skip the viewer.
            if( page_references is {
                    } && page_references.Any() ) {
                _logger.LogInformation( "Loading document from BLOB into the 2nd viewer" );

                SecondaryViewer_Form.ShowSecondaryViewer( _appContext, _owner, _logger, page_references, 0, true, "", Rectangle.Empty, true, true );
            }
        } catch( Exception ex ) {
            _logger.LogError( "{ex}", ex );
        }

        // This runs after the try block, so the folder is removed both after success and after a
        // logged failure.
        new LoggedSafeDirectoryDeleter( _logger ).Delete( options.TargetFolderPath );
    }
}
