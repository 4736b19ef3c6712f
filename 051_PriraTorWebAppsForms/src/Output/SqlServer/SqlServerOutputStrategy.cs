/*
 * Writes a submitted form bundle into SQL Server by running two configured queries: one subject
 * query, then one attachment query per attachment. Each run looks up a data source and a query by
 * id in the cached settings. It decrypts the connection string and resolves its placeholders
 * through a filter context that includes password-store values. It then turns each double-brace
 * placeholder in the query into a Dapper parameter whose value comes from a second filter context
 * without passwords. Payment data is loaded only when the text being processed contains a payment
 * placeholder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Pages.Forms.Output;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.Filters;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Output.SqlServer {
    
    internal class SqlServerOutputStrategy : IOutputStrategy<ISqlServerOutput> {

        /// <summary>
        /// Decrypts stored connection strings and password-store values before they go through
        /// placeholder processing.
        /// </summary>
        private readonly IEncryptionHelper _encryptionHelper;
        /// <summary>
        /// Cached settings supply the data sources, queries, password stores and global
        /// placeholders used below.
        /// </summary>
        private readonly SettingsManager _settingsManager;
        private readonly FormsReadContext _formsReadContext;
        private readonly IMediator _mediator;
        private readonly IProfileService _profileService;
        private readonly ILogger<SqlServerOutputStrategy> _logger;

        public SqlServerOutputStrategy(IEncryptionHelper encryptionHelper, SettingsManager settingsManager,
            IMediator mediator, FormsReadContext formsReadContext, IProfileService profileService,
            ILogger<SqlServerOutputStrategy> logger) {
            _encryptionHelper = encryptionHelper;
            _settingsManager = settingsManager;
            _mediator = mediator;
            _formsReadContext = formsReadContext;
            _profileService = profileService;
            _logger = logger;
        }

        /// <summary>
        /// The subject runs before the attachments. An early return in RunSubject still lets the
        /// attachments run, but an exception thrown there stops them.
        /// </summary>
        public async Task Run(ISqlServerOutput configuration, OutputStrategyContext context) {
            await RunSubject(configuration, context);
            await RunAttachments(configuration, context);
        }

        public async Task RunSubject(ISqlServerOutput configuration, OutputStrategyContext context) {
            var currentDataConnection = _settingsManager.Cached.ConnectionDataSources.FirstOrDefault(q => q.Id == configuration.DataSourceId);
            var currentDataQuery = _settingsManager.Cached.ConnectionDataQueries.FirstOrDefault(q => q.Id == configuration.DataQueryId);

            // A missing id match is logged as a warning and skipped, unlike RunAttachments, which
            // returns silently.
            if (currentDataConnection == null || currentDataQuery == null) {
                _logger.LogWarning("Unable to find either the sql stage data query or data source");
                return;
            }
            
            _logger.LogInformation("Running subject output");
         
            var rawQuery = currentDataQuery.Query;
            var connectionString = currentDataConnection.ConnectionString;

            if (string.IsNullOrEmpty(connectionString)) {
                _logger.LogWarning("Connection string is blank or empty");
                return;
            }
         
            connectionString = _encryptionHelper.Decrypt(connectionString);
            
            // The query context omits passwords while the connection-string context includes them,
            // so password-store values can fill connection-string placeholders but never query
            // parameters.
            var contextToUseInQuery = await this.GetFilterHelper(context, includePasswords: false, includePayment: requiresPaymentPlaceholder(rawQuery));
            var dataSourceContext = await this.GetFilterHelper(context, includePasswords: true, includePayment: requiresPaymentPlaceholder(connectionString));
            
            // The decrypted connection string may itself contain placeholders; the processed
            // result is cast back to a string before it is used.
            var result = await dataSourceContext.Process(connectionString, false);
            connectionString = (string) result;

            await using var connection = new SqlConnection(connectionString);
            // This logs the query before substitution, so the raw placeholders still appear in the
            // log.
            _logger.LogInformation("Query to run: {0}", rawQuery);
            
            var replaceTask = await replacePlaceholdersWithParameters(rawQuery, contextToUseInQuery);

            await using var command = connection.CreateCommand();
            var parameterObject = new DynamicParameters();

            // After substitution each parameter name is a 32-character hex GUID, and its value is
            // the resolved placeholder text.
            foreach (var parameter in replaceTask.Parameters) {
                _logger.LogInformation("Adding parameter "+parameter.Name+ " with value " + parameter.Value);
                parameterObject.Add(parameter.Name, parameter.Value);
            }
            
            await connection.OpenAsync();
            var results = await connection.QueryAsync(replaceTask.Query, parameterObject);

            // The rows returned by the query are only logged; nothing else is done with them.
            _logger.LogInformation("Subject query has ran, results: {0}", results);
        }

        public async Task RunAttachments(ISqlServerOutput configuration, OutputStrategyContext context) {
            var currentDataConnection = _settingsManager.Cached.ConnectionDataSources.FirstOrDefault(q => q.Id == configuration.AttachmentDataSourceId);
            var currentDataQuery = _settingsManager.Cached.ConnectionDataQueries.FirstOrDefault(q => q.Id == configuration.AttachmentDataQueryId);

            if (currentDataConnection == null || currentDataQuery == null) {
                return;
            }

            _logger.LogInformation("Running attachments output");

            // Each attachment gets its own connection, its own filter contexts and its own
            // execution of the same query.
            foreach (var attachment in context.Bundle.Attachments) {
                // This skips the attachment already tied to the subject. With no subject or no
                // AttachmentId the left side is null, so only an attachment whose Info.Id is null
                // would match.
                if (context.Bundle.Subject?.AttachmentId?.ToString() == attachment.Info.Id) {
                    continue;
                }
                
                var rawQuery = currentDataQuery.Query;
                var connectionString = currentDataConnection.ConnectionString;

                if (string.IsNullOrEmpty(connectionString)) {
                    _logger.LogWarning("Connection string is blank or empty");
                    continue;
                }
                
                _logger.LogInformation("Running query for attachment " + attachment.Info.Id + " - " + attachment.Info.Name);
                
                connectionString = _encryptionHelper.Decrypt(connectionString);
                
                // Only the query context receives the current attachment; the connection-string
                // context gets none, so connection-string placeholders are resolved the same way
                // for every attachment.
                var contextToUseInQuery = await this.GetFilterHelper(context, false, attachment, requiresPaymentPlaceholder(rawQuery));
                var dataSourceContext = await this.GetFilterHelper(context, true, null, requiresPaymentPlaceholder(connectionString));
                
                var result = await dataSourceContext.Process(connectionString, false);
                connectionString = (string) result;

                await using var connection = new SqlConnection(connectionString);
                _logger.LogInformation("Query to run: {0}", rawQuery);
                
                var replaceTask = await replacePlaceholdersWithParameters(rawQuery, contextToUseInQuery);

                await using var command = connection.CreateCommand();
                
                var parameterObject = new DynamicParameters();

                foreach (var parameter in replaceTask.Parameters) {
                    // A placeholder whose resolved value is exactly the text {attachmentData} is
                    // bound to the attachment's raw bytes instead of a string.
                    if (parameter.Value == "{attachmentData}") {
                        _logger.LogInformation("Adding byte parameter "+parameter.Name);
                        parameterObject.Add(parameter.Name, readAttachment(attachment));
                    }
                    else {
                        _logger.LogInformation("Adding parameter " + parameter.Name + " with value " + parameter.Value);
                        parameterObject.Add(parameter.Name, parameter.Value);
                    }
                }
                
                await connection.OpenAsync();
                var results = await connection.QueryAsync(replaceTask.Query, parameterObject);
                
                _logger.LogInformation("Attachment query with ID {1} has ran, results: {0}", results, attachment.Info.Id);
                
            }
        }

        /*
         * Opens the stream of the attachment and copies it to an array of bytes
         */
        private byte[] readAttachment(WebApps.Bundle.IAttachment attachment) {
            
            // The whole attachment stream is buffered in memory; both streams are disposed when
            // the method returns.
            using var attachmentData = attachment.Open();
            using var inMemoryStream = new MemoryStream();
            
            attachmentData.CopyTo(inMemoryStream);
            
            return inMemoryStream.ToArray();
        }
        
        /// <summary>
        /// Returns the query unchanged with no parameters when the query is null, has no
        /// placeholder, or no filter context is given.
        /// </summary>
        private async Task<ReplaceResults> replacePlaceholdersWithParameters(string? query, FilterHelper? filterContext = null) {

            var results = new ReplaceResults();
            // The lazy match ends at the first closing double brace. For example, "VALUES ({{a}},
            // {{b}})" yields two matches, {{a}} and {{b}}.
            var regexPlaceholders = @"{{.+?}}";

            if (query != null && Regex.IsMatch(query, regexPlaceholders) && filterContext != null) {
                foreach (var placeholder in Regex.Matches(query, regexPlaceholders)) {
                    // The "N" format gives 32 hex digits with no hyphens, so "@" plus the name is
                    // a valid SQL parameter. A placeholder that appears twice is replaced
                    // everywhere by the first name, and its second match still adds a parameter
                    // that the query no longer references.
                    var parameterName = Guid.NewGuid().ToString("N");
                    results.Parameters.Add(new ReplaceResults.QueryParameter {Name = parameterName ?? "", Value = placeholder.ToString()});
                    // Replace acts on every occurrence of the matched text, not just the current
                    // match position.
                    query = query.Replace(placeholder.ToString(), "@" + parameterName);
                }
                
                /*
                 * Processes the placeholders as we need to know what value to attach to the parameters 
                 */
                foreach (var placeholder in results.Parameters) {
                    // Until this step each Value holds the raw placeholder text, such as {{a}};
                    // processing swaps it for the resolved value.
                    placeholder.Value = (string) await filterContext.Process(placeholder.Value); 
                }
            }
            
            results.Query = query;

            return results;
        }

        /// <summary>
        /// The builder always adds defaults, global placeholders, bundle metadata, the form and the
        /// user summary. Passwords, the attachment and payment are added only on request. The user
        /// summary is fetched on every call, which means twice per attachment in RunAttachments.
        /// </summary>
        private async Task<FilterHelper> GetFilterHelper(OutputStrategyContext context, bool includePasswords = false, WebApps.Bundle.IAttachment? attachment = null, bool includePayment = false) {
            var filterContext = new WebApps.Util.Filter.FilterContextBuilderFactory()
                .Default()
                .AddGlobalPlaceholders(_settingsManager)
                .AddMetadata(context.Bundle.Metadata)
                .AddForm(context.Form);

            var user = await _profileService.GetSummary(context.UserId);
            filterContext.AddUser(user);
            
            if (includePasswords) {
                filterContext.AddPasswords(getPasswords());
            }

            if (attachment != null) {
                filterContext.AddAttachment(attachment);
            }
            
            if (includePayment) {
                // The payment may be null when the submission has no recorded transaction, and it
                // is still passed to the builder.
                var payment = await getPayment(context);
                filterContext.AddFormPayment(payment);
            }
            
            return new FilterHelper(filterContext.Build());
        }

        private bool requiresPaymentPlaceholder(string input) {
            
            if (string.IsNullOrEmpty(input)) {
                return false;
            }

            // A case-insensitive substring test, so text like {{Payment["Amount"]}} returns true
            // and causes a database lookup.
            return input.Contains("payment[\"", StringComparison.InvariantCultureIgnoreCase);
        }

        private async Task<WebApps.Payments.Transactions.Transaction?> getPayment(OutputStrategyContext context) {
            
            // Forms with no submission id have no payment to look up.
            if (context.Form.SubmissionId is null) {
                return null;
            }
            
            var submissionEntity = await _formsReadContext.Submissions.Include(dto => dto.Payment)
                .FirstOrDefaultAsync(y => y.Id == context.Form.SubmissionId);

            // The property pattern returns null when the submission row, its Payment or its
            // TransactionId is missing, so the mediator is only called with a real id.
            if (submissionEntity is not { Payment.TransactionId: not null }) {
                return null;
            }

            return await _mediator.Send(new WebApps.Payments.Transactions.Query.GetTransactionQuery(submissionEntity.Payment.TransactionId.Value));
        }

        /// <summary>
        /// Stores with an empty value are dropped before decryption. Each remaining store becomes a
        /// name/value pair carrying the decrypted secret.
        /// </summary>
        private List<WebApps.Util.Filter.Data.FilterPrimitive<string>> getPasswords() {
            return _settingsManager.Cached.ConnectionPasswordStores
                .Where(p => !string.IsNullOrEmpty(p.Value))
                .Select(y => new WebApps.Util.Filter.Data.FilterPrimitive<string>(y.Name, _encryptionHelper.Decrypt(y.Value)))
                .ToList();
        }
        
        /// <summary>
        /// Carries the rewritten query and the generated parameters from
        /// replacePlaceholdersWithParameters back to the run methods.
        /// </summary>
        private class ReplaceResults {
            /// <summary>
            /// Stays null only when the input query was null.
            /// </summary>
            public string? Query { get; set; }

            public List<QueryParameter> Parameters { get; set; } = new List<QueryParameter>();

            public class QueryParameter {
                public string Name { get; set; } = null!;
                public string Value { get; set; } = null!;
            }
        }
    }
}
