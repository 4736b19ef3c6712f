/*
 * Copies the user-prompted output directory, image base filename and image base number to and from
 * their storage model, and null in either direction gives null. Both methods list the same three
 * fields, so a field added to one must also be added to the other to round-trip.
 */
using PriraTor.Core.Documents.Serialisation;

namespace PriraTor.Desktop.Jobs.Serialisation;

internal static class
    UserPromptedJobOutputValuesStorageModelSerialiser
{
    public static UserPromptedJobOutputValuesStorageModel? Serialise(Output.UserPromptedJobOutputValues? job_output_values)
    {
        // When no values were prompted, null is stored rather than an empty model.
        if (job_output_values == null) return null;
        return new UserPromptedJobOutputValuesStorageModel
               {
                   OutputDirectory = job_output_values.OutputDirectory
                 , ImageBaseFilename = job_output_values.ImageBaseFilename
                 , ImageBaseNumber = job_output_values.ImageBaseNumber
               };
    }

    public static Output.UserPromptedJobOutputValues? Deserialise(
        UserPromptedJobOutputValuesStorageModel? job_output_values_storage_model)
    {
        if (job_output_values_storage_model is null) return null;
        return new Output.UserPromptedJobOutputValues
               {
                   OutputDirectory = job_output_values_storage_model.OutputDirectory
                 , ImageBaseFilename = job_output_values_storage_model.ImageBaseFilename
                 , ImageBaseNumber = job_output_values_storage_model.ImageBaseNumber
               };
    }
}
