/*
 * Builds, on demand, the Objective ECM connector's services from one HTTP client, one logger and
 * one ConnectionInfo. Each property creates its object on first access, keeps it in a backing
 * field and returns that same instance afterwards. Each property resolves its own dependencies
 * through the other properties, so reading DocumentTypeService also creates
 * CachedDocumentTypeRepository, CacheManager, DocumentTypeRepository and TypeDefinitionRepository.
 * Objects that need the same dependency get one shared instance. Disposing the collection disposes
 * the HTTP client it was given.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Caching;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Upload;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Repositories;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Services;
using PriraTor.ObjectiveEcmApi;
using RalrotroDocumentType = PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.DocumentType;
using RalrotroScannerBatch = PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.ScannerBatch;
using RalrotroWorkgroup = PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Workgroup;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client
{
   internal class ServiceCollection : IDisposable
   {
      private readonly ILogger _logger;
      private readonly EcmHttpClient _client;
      private readonly ConnectionInfo _connectionInfo;
      /// <summary>
      /// Set by the first Dispose call so that later calls do nothing.
      /// </summary>
      private Boolean _isDisposed;
      /// <summary>
      /// Stays null until CacheManager is first read, as does every nullable field below.
      /// </summary>
      private CacheManager? _cacheManager;
      private RalrotroUploadHandler? _ralrotroUploadHandler;
      private RalrotroFileDistribution? _ralrotroFileDistribution;
      private ElrilioFileSearch? _elrilioFileSearch;
      private RalrotroWorkgroupDistribution? _ralrotroWorkgroupDistribution;
      private CatalogueRepository? _catalogueRepository;
      private DocumentTypeRepository? _documentTypeRepository;
      private CachedDocumentTypeRepository? _cachedDocumentTypeRepository;
      private DocumentTypeService? _documentTypeService;
      private ScannerBatchRepository? _scannerBatchRepository;
      private CachedScannerBatchRepository? _cachedScannerBatchRepository;
      private ScannerBatchService? _scannerBatchService;
      private TypeDefinitionRepository? _typeDefinitionRepository;
      private WorkgroupRepository? _workgroupRepository;
      private CachedWorkgroupRepository? _cachedWorkgroupRepository;
      private WorkgroupService? _workgroupService;

      /// <summary>
      /// Nothing is created here; every service waits until its property is first read.
      /// </summary>
      public ServiceCollection( ILogger logger, EcmHttpClient client, ConnectionInfo connection_info )
      {
         _logger = logger;
         _client = client;
         _connectionInfo = connection_info;
      }

      /// <summary>
      /// Shared by the three cached repositories, each of which requests a cache under its own
      /// name.
      /// </summary>
      public CacheManager CacheManager => _cacheManager ?? ( _cacheManager = new CacheManager( _logger, _connectionInfo ) );

      /// <summary>
      /// First access builds the whole upload dependency tree: both services, both distributions
      /// and the file search. Together these reach every repository in this class except
      /// CatalogueRepository.
      /// </summary>
      public RalrotroUploadHandler RalrotroUploadHandler => _ralrotroUploadHandler ?? ( _ralrotroUploadHandler = new RalrotroUploadHandler( _logger, DocumentTypeService, ScannerBatchService, RalrotroFileDistribution, RalrotroWorkgroupDistribution, ElrilioFileSearch ) );

      public RalrotroFileDistribution RalrotroFileDistribution => _ralrotroFileDistribution ?? ( _ralrotroFileDistribution = new RalrotroFileDistribution( _logger, _client, TypeDefinitionRepository ) );

      public ElrilioFileSearch ElrilioFileSearch => _elrilioFileSearch ?? ( _elrilioFileSearch = new ElrilioFileSearch( _logger, _client, TypeDefinitionRepository ) );

      public RalrotroWorkgroupDistribution RalrotroWorkgroupDistribution => _ralrotroWorkgroupDistribution ?? ( _ralrotroWorkgroupDistribution = new RalrotroWorkgroupDistribution( _logger, _client, WorkgroupService ) );

      /// <summary>
      /// No other property in this class uses it, and it is the only repository built without the
      /// logger or TypeDefinitionRepository.
      /// </summary>
      public CatalogueRepository CatalogueRepository => _catalogueRepository ?? ( _catalogueRepository = new CatalogueRepository( _client ) );

      public DocumentTypeRepository DocumentTypeRepository => _documentTypeRepository ?? ( _documentTypeRepository = new DocumentTypeRepository( _logger, _client, TypeDefinitionRepository ) );

      /// <summary>
      /// "DocumentTypes" is the name passed to CacheManager; the scanner batch and workgroup
      /// repositories pass "ScannerBatches" and "Workgroups".
      /// </summary>
      public CachedDocumentTypeRepository CachedDocumentTypeRepository => _cachedDocumentTypeRepository ?? ( _cachedDocumentTypeRepository = new CachedDocumentTypeRepository( CacheManager.GetOrCreate<RalrotroDocumentType>( "DocumentTypes" ), DocumentTypeRepository ) );

      /// <summary>
      /// Reads go through the cached repository rather than DocumentTypeRepository directly.
      /// </summary>
      public DocumentTypeService DocumentTypeService => _documentTypeService ?? ( _documentTypeService = new DocumentTypeService( _logger, CachedDocumentTypeRepository ) );

      public ScannerBatchRepository ScannerBatchRepository => _scannerBatchRepository ?? ( _scannerBatchRepository = new ScannerBatchRepository( _logger, _client, TypeDefinitionRepository ) );

      /// <summary>
      /// Wraps ScannerBatchRepository with the "ScannerBatches" cache from the shared CacheManager.
      /// </summary>
      public CachedScannerBatchRepository CachedScannerBatchRepository => _cachedScannerBatchRepository ?? ( _cachedScannerBatchRepository = new CachedScannerBatchRepository( CacheManager.GetOrCreate<RalrotroScannerBatch>( "ScannerBatches" ), ScannerBatchRepository ) );

      public ScannerBatchService ScannerBatchService => _scannerBatchService ?? ( _scannerBatchService = new ScannerBatchService( _logger, CachedScannerBatchRepository ) );

      /// <summary>
      /// One instance is shared by the file distribution, file search, and the document type,
      /// scanner batch and workgroup repositories.
      /// </summary>
      public TypeDefinitionRepository TypeDefinitionRepository => _typeDefinitionRepository ?? ( _typeDefinitionRepository = new TypeDefinitionRepository( _client ) );

      public WorkgroupRepository WorkgroupRepository => _workgroupRepository ?? ( _workgroupRepository = new WorkgroupRepository( _logger, _client, TypeDefinitionRepository ) );

      /// <summary>
      /// Wraps WorkgroupRepository with the "Workgroups" cache from the shared CacheManager.
      /// </summary>
      public CachedWorkgroupRepository CachedWorkgroupRepository => _cachedWorkgroupRepository ?? ( _cachedWorkgroupRepository = new CachedWorkgroupRepository( CacheManager.GetOrCreate<RalrotroWorkgroup>( "Workgroups" ), WorkgroupRepository ) );

      /// <summary>
      /// Also reached through RalrotroWorkgroupDistribution, which receives this same instance.
      /// </summary>
      public WorkgroupService WorkgroupService => _workgroupService ?? ( _workgroupService = new WorkgroupService( _logger, CachedWorkgroupRepository ) );

      /// <summary>
      /// Only the HTTP client is released here; the lazily created services and CacheManager are
      /// not disposed by this method.
      /// </summary>
      protected virtual void Dispose( Boolean disposing )
      {
         if ( !_isDisposed )
         {
            if ( disposing )
               _client.Dispose();

            _isDisposed = true;
         }
      }

      public void Dispose()
      {
         // Do not change this code. Put clean-up code in  Dispose(bool disposing) above.
         Dispose( true );
         // Called after Dispose(true) so the object is cleaned up once, through Dispose rather
         // than by the garbage collector.
         GC.SuppressFinalize( this );
      }
   }
}
