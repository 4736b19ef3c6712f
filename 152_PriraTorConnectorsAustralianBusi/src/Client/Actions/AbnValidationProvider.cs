using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AustralianBusinessRegister.Client.Actions;

/// <summary>
///     The validate operation provider
/// </summary>
// ReSharper disable once UnusedType.Global
internal class AbnValidationProvider : IValidation
{
  private readonly Connector _connector;

  /// <summary>
  ///     Initializes a new instance of the <see cref="AbnValidationProvider" /> class.
  /// </summary>
  /// <param name="connector">The connector instance</param>
  public AbnValidationProvider(Connector connector)
  {
    _connector = connector;
  }

  /// <summary>
  ///     Gets the setting definitions.
  /// </summary>
  /// <param name="context">The context instance.</param>
  /// <param name="setting_definitions">The setting definitions instance.</param>
  /// <returns>
  ///     <c>true</c> If the context has been changed, otherwise <c>false</c>.
  /// </returns>
  /// <seealso cref="PriraTor.Connectors.Sdk.Client.ISettings" />
  public bool SettingDefinitions(IContext context, ISettings setting_definitions)
  {
    // No validation settings.
    return true;
  }

  /// <summary>
  ///     Validate the values based on the passed settings.
  /// </summary>
  /// <param name="context">The context instance.</param>
  /// <param name="connection_settings">The connection settings instance.</param>
  /// <param name="validation_settings">The validation settings instance.</param>
  /// <param name="values_to_validate">The values to validate.</param>
  /// <param name="validation_errors">The list that receives validation errors.</param>
  /// <param name="is_valid">Determines whether the value is valid.</param>
  /// <returns>
  ///     <para>
  ///       <see cref="PriraTor.Connectors.Sdk.Client.ActionResult.Success" /> - Return success
  ///         when the validation was successful.
  ///     </para>
  ///     <para>
  ///       <see cref="PriraTor.Connectors.Sdk.Client.ActionResult.Failure" /> - Return failure
  ///         when the validation was unsuccessful
  ///         in a way that means the currently running Content Analysis session should be terminated.
  ///     </para>
  /// </returns>
  public ActionResult ValidateValues(IContext context, ISettings connection_settings, ISettings validation_settings, IEnumerable<string> values_to_validate,
    IList<string> validation_errors, out bool is_valid)
  {
    // is_valid starts false, so every Failure path and the catch block report the values as not
    // valid.
    is_valid = false;

    try
    {
      // Verify credentials
      if (!_connector.GetAuthenticationGuid(context, connection_settings, out var guid))
      {
        return ActionResult.Failure;
      }

      foreach (var search_value in values_to_validate)
      {
        // Empty values are skipped, so a list that is empty or holds only empty values validates
        // as true without querying the register.
        if (string.IsNullOrEmpty(search_value))
        {
          continue;
        }

        // A new service client is created and disposed for each value.
        using var client = _connector.CreateServiceClient(context);
        context.Logger.LogInformation($"Executing ABR search: Method=ABRSearchByABNAsync Value={search_value}");
        // ValidateValues is synchronous, so the async call runs on the thread pool and is waited
        // on, which keeps it from capturing the caller's synchronisation context.
        var response_body = Task.Run(() => client.SearchByABNv201408Async(search_value, "N", guid)).GetAwaiter().GetResult()
          .ABRPayloadSearchResults.response.Item;

        if (response_body is AbrXmlSearch.ResponseException response_exception)
        {
          context.Logger.LogWarning(
            $"Search failed: Code='{response_exception.exceptionCode}' Description='{response_exception.exceptionDescription}'");
          // A register exception such as an invalid or unknown number is a validation result, not
          // a session failure. It returns Success with is_valid false and stops at the first bad
          // value.
          validation_errors.Add(response_exception.exceptionDescription);

          is_valid = false;
          return ActionResult.Success;
        }

        if (response_body is AbrXmlSearch.ResponseBusinessEntity201408 response_business_entity)
        {
          context.Logger.LogInformation(
            $"Found business entity: ASICNumber={response_business_entity.ASICNumber}");

          is_valid = true;
        }
        else
        {
          context.Logger.LogWarning("Unexpected response type: " + response_body.GetType().Name);
          validation_errors.Add($"Search for ABN '{search_value}' encountered an unexpected response type");
          // An unexpected response type returns Failure, which ends the running session, unlike a
          // rejected number.
          return ActionResult.Failure;
        }
      }

      // This is reached only when every non-empty value returned a business entity.
      is_valid = true;
      return ActionResult.Success;
    }
    catch (Exception ex)
    {
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage("ValidateValues Ex: " + ex.Message);
      return ActionResult.Failure;
    }
  }
}
