// Written for the build: the two OpenAPI document processors Startup adds to the API document. The first marks the
// success answers of actions that return a file as binary downloads; the second puts the schemas of the types it is
// given (the field models the pages' scripts read) into the document although no operation names them.
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Namotion.Reflection;
using NJsonSchema;
using NSwag;
using NSwag.Generation.Processors;
using NSwag.Generation.Processors.Contexts;

namespace PriraTor.WebApps.Web.API;

public class FileResultContentTypeOperationFilter : IOperationProcessor
{
    public bool Process(OperationProcessorContext context)
    {
        var returnType = context.MethodInfo.ReturnType;
        if (returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(Task<>))
            returnType = returnType.GetGenericArguments()[0];
        if (!typeof(FileResult).IsAssignableFrom(returnType))
            return true;

        foreach (var (status, response) in context.OperationDescription.Operation.Responses)
        {
            if (!status.StartsWith('2'))
                continue;
            response.Content.Clear();
            response.Content["application/octet-stream"] = new OpenApiMediaType
            {
                Schema = new JsonSchema { Type = JsonObjectType.String, Format = JsonFormatStrings.Binary }
            };
        }
        return true;
    }
}

public class AddJsonTypeSchemaDocumentProcessor : IDocumentProcessor
{
    private readonly Type[] _types;

    public AddJsonTypeSchemaDocumentProcessor(IEnumerable<Type> types)
    {
        _types = types.ToArray();
    }

    public void Process(DocumentProcessorContext context)
    {
        foreach (var type in _types)
        {
            if (!context.SchemaResolver.HasSchema(type, false))
                context.SchemaGenerator.GenerateWithReference<JsonSchema>(type.ToContextualType(), context.SchemaResolver);
        }
    }
}
