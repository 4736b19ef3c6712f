/*
 * Serializes an ExportBundle to JSON with embedded .NET type names and reads it back, limiting
 * which types those names may resolve to. Export writes the whole document into an in-memory
 * buffer and only then copies it to the caller's stream. Import reads straight from the caller's
 * stream through a serializer that sends every type name to BundleBinder. BundleBinder first maps
 * a fixed set of older assembly and type names onto current model types. It falls back to the
 * default Json.NET lookup for all other names, and rejects any resolved type outside its allowed
 * set.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

/// <summary>
/// Holds no state; each call builds its own serializer, so instances can be shared.
/// </summary>
public class JsonExportService: IExportService
{
    /// <summary>
    /// The caller owns writeTo: it is written from its current position and is neither flushed nor
    /// closed here. Because output goes to a buffer first, nothing reaches writeTo if serialization
    /// throws partway.
    /// </summary>
    public void ExportToStream( Stream writeTo, ExportBundle bundle )
    {
        // TypeNameHandling.All writes a $type property for every object and collection, including
        // the root, so the import side can restore each concrete runtime type even where the
        // declared property type is more general.
        var serializer = new JsonSerializer
        {
            TypeNameHandling = TypeNameHandling.All
        };
        
        // Disposing the StreamWriter below also closes this buffer, so the copy has to happen
        // inside the inner block, as it does.
        using var memoryStream = new MemoryStream();
        // StreamWriter's default encoding here is UTF-8 without a byte order mark.
        using (var streamWriter = new StreamWriter( memoryStream ))
        {
            using (var writer = new JsonTextWriter( streamWriter ))
            {
                serializer.Serialize( writer, bundle, typeof( ExportBundle ) );

                // Both flushes are needed before the buffer is read: the JsonTextWriter and the
                // StreamWriter each hold buffered characters, and without them the copy would miss
                // the tail of the JSON.
                writer.Flush();
                streamWriter.Flush();
							
                // Writing left the position at the end and CopyTo reads from the current position,
                // so without this rewind nothing would be copied.
                memoryStream.Seek( 0, SeekOrigin.Begin );
                memoryStream.CopyTo( writeTo );
            }
        }
    }

    /// <summary>
    /// Disposing the readers at the end also closes readFrom, so the caller cannot reuse that
    /// stream afterwards.
    /// </summary>
    public ExportBundle ImportFromStream( Stream readFrom )
    {
        // Auto honours $type wherever the file carries one, so files written with All still load.
        // Every name goes through BundleBinder, and a JsonSerializationException from it aborts
        // the whole import.
        var serializer = new JsonSerializer()
        {
            TypeNameHandling = TypeNameHandling.Auto,
            TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
            SerializationBinder = new BundleBinder()
        };

        // StreamReader detects a byte order mark and otherwise assumes UTF-8, which matches what
        // ExportToStream writes.
        using var streamReader = new StreamReader( readFrom );
        using var reader = new JsonTextReader( streamReader );
        var result = serializer.Deserialize<ExportBundle>( reader );

        return result;
    }

    /// <summary>
    /// Given without a leading dot.
    /// </summary>
    public string ExportExtension => "ewx";
}

/// <summary>
/// Json.NET calls BindToType for each $type name it meets while deserializing. This binder remaps
/// listed names, lets the default binder resolve the rest, then applies IsBundleType to whatever
/// came back.
/// </summary>
public class BundleBinder : DefaultSerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        var type = ResolveType( assemblyName, typeName );
        // A null result, which the Type.GetType remaps return when a rewritten name does not load,
        // is passed back unchecked. The error message quotes the name as it appeared in the file,
        // not the remapped one.
        if ( type is not null && !IsBundleType( type ) )
        {
            throw new JsonSerializationException( $"Type '{typeName}, {assemblyName}' is not permitted in an export bundle." );
        }

        return type;
    }

    /// <summary>
    /// Recursive allow-list check. Example: List&lt;OutputItem&gt; passes because its definition
    /// List&lt;&gt; is in System.Collections.Generic and OutputItem belongs to this assembly;
    /// Dictionary&lt;string, X&gt; fails as soon as X fails.
    /// </summary>
    private static bool IsBundleType( Type type )
    {
        // An array is judged by its element type, so OutputItem[] passes exactly when OutputItem
        // does; jagged arrays recurse one level at a time.
        if ( type.IsArray )
            return IsBundleType( type.GetElementType() );

        // Open definitions skip this branch and fall through to the assembly check at the end.
        // That is how a generic definition from this assembly is accepted in the recursive call
        // below.
        if ( type.IsGenericType && !type.IsGenericTypeDefinition )
        {
            var definition = type.GetGenericTypeDefinition();
            var definitionAllowed = IsBundleType( definition )
                || definition.Namespace == "System.Collections.Generic"
                || definition.Namespace == "System.Collections.ObjectModel";
            return definitionAllowed && type.GetGenericArguments().All( IsBundleType );
        }

        // Admitting object covers untyped slots, but a $type naming a concrete class still has to
        // pass on its own.
        if ( type == typeof(string) || type == typeof(object) )
            return true;

        // Admits core-library structs such as Guid or DateTime. Nullable<Guid> passes too: its
        // open definition is itself a core-library struct, and so is Guid.
        if ( type.IsValueType && type.Assembly == typeof(object).Assembly )
            return true;

        // Also admits types from this assembly and from any assembly whose name starts with
        // "PriraTor". The comparison is ordinal, so it is case-sensitive.
        return type.Assembly == typeof(ExportBundle).Assembly
            || ( type.Assembly.GetName().Name?.StartsWith( "PriraTor", StringComparison.Ordinal ) ?? false );
    }

    /// <summary>
    /// Maps fixed assembly and type name pairs onto types in the current model namespaces; pairs
    /// not listed go to DefaultSerializationBinder. Both strings must match exactly and
    /// case-sensitively, and the first matching case wins.
    /// </summary>
    private Type ResolveType(string assemblyName, string typeName)
    {
        switch ( assemblyName )
        {
            // The only case for this assembly name; other names under it fall through to the
            // default binder.
            case "WelroMex" when typeName == "WelroMex.New_Core.Types.Configuration.ExportBundle":
                return typeof(ExportBundle);
            
            // Array and element names arrive as separate $type values, so each array case is
            // paired with a case for its element type.
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfiguration[]":
                return typeof(Models.Pages.Forms.OutputConfigurations.OutputConfiguration[]);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfiguration":
                return typeof(Models.Pages.Forms.OutputConfigurations.OutputConfiguration);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItem[]":
                return typeof(Models.Pages.Forms.OutputItems.OutputItem[]);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItem":
                return typeof(Models.Pages.Forms.OutputItems.OutputItem);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing":
                return typeof(Models.Pages.Indexing.PreProcessing.PreProcessing);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.CustomAction[]":
                return typeof(Models.Pages.Indexing.CustomActions.CustomAction[]);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.CustomAction":
                return typeof(Models.Pages.Indexing.CustomActions.CustomAction);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActionPermissions":
                return typeof(Models.Pages.Indexing.CustomActions.CustomActionPermissions);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.CustomActionDisplay":
                return typeof(Models.Pages.Indexing.CustomActions.CustomActionDisplay);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.CustomActionFrontend[]":
                return typeof(Models.Pages.Indexing.CustomActions.CustomActionFrontend[]);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActionHooks":
                return typeof(Models.Pages.Indexing.CustomActions.CustomActionHooks);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActionStage[]":
                return typeof(Models.Pages.Indexing.CustomActions.CustomActionStage[]);
      
            // Stage names map one to one from the Indexing namespace onto CustomActions.Stages. A
            // stage class not listed here resolves only if the file already uses its current full
            // name.
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.AppFormsActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.AppFormsActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.AppIndexingActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.AppIndexingActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.AzureBlobStorageActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.AzureBlobStorageActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.ConditionEndActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.ConditionEndActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.ConditionActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.ConditionActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.DeleteActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.DeleteActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.BrilelinCustomActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.BrilelinCustomActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PriraTorServerActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.PriraTorServerActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.FilesystemActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.FilesystemActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.GenerateAttachmentActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.GenerateAttachmentActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.HistoryActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.HistoryActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.IncrementCounterActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.IncrementCounterActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.MergeAttachmentsActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.MergeAttachmentsActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.NoteActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.NoteActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.RenameItemActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.RenameItemActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.RouteActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.RouteActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.SmtpActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.SmtpActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.SqlQueryActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.SqlQueryActionStage);
            
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName == "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.UpdateMetadataActionStage":
                return typeof(Models.Pages.Indexing.CustomActions.Stages.UpdateMetadataActionStage);
            
            // Catches generic names whose argument is the relocated PreProcessingStage, reported
            // under the core library's name because the generic definition lives there. Example: a
            // List`1 name with argument ...Indexing.PreProcessingStage is rewritten to use
            // ...Indexing.PreProcessing.PreProcessingStage, and Type.GetType then loads the whole
            // name or returns null.
            case "System.Private.CoreLib" when typeName.Contains("PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessingStage"):
                return Type.GetType( typeName.Replace("PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessingStage", "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage") );
            
            // Catches remaining Forms names containing OutputConfiguration that are not yet under
            // OutputConfigurations, after the exact cases above have had their turn. Replace
            // rewrites every occurrence of the Forms prefix. Type.GetType gets no assembly name,
            // so it searches this assembly and the core library.
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName.Contains("PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.") && typeName.Contains("OutputConfiguration") && !typeName.Contains("PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations."):
                return Type.GetType( typeName.Replace("PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.", "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations.") );
            
            // Same rewrite for OutputItem names. Because the OutputConfiguration case is tested
            // first, a name containing both words takes that branch instead.
            case "PriraTor.WebApps.Administration.Infrastructure" when typeName.Contains("PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.") && typeName.Contains("OutputItem") && !typeName.Contains("PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems."):
                return Type.GetType( typeName.Replace("PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.", "PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems.") );
        }
        
        // DefaultSerializationBinder throws if the assembly or type cannot be loaded; any type it
        // returns still has to pass IsBundleType in BindToType.
        return base.BindToType(assemblyName, typeName);
    }
}
