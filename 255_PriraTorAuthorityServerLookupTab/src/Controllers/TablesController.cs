/*
 * Exposes lookup tables over HTTP under api/v1/tables: listing and creating tables, changing their
 * columns, reading, writing and deleting rows, uploading CSV text, downloading a table as CSV, and
 * running validated queries. Each action logs the call and hands its work to the injected
 * ITablesRepository, so the controller keeps no table state of its own. Each action wraps its
 * repository call in a try block and turns any exception into a failed WebApiResult carrying the
 * exception message. The CSV download is the exception to this, and answers Not Found instead. Ids
 * taken from a route must be integers of at least 1, so other values never match these routes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Response;
using PriraTor.AuthorityServer.LookupTables.Database;
using PriraTor.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.AuthorityServer.LookupTables.Controllers
{
    [ApiController]
    [Route("api/v1/tables")]
    [Permission("LookupTables.Read")]
    public class TablesController : ControllerBase
    {        
        readonly ILogger _logger;

        /// <summary>
        /// All reads and writes go through this repository; besides the logger it is the only state
        /// the controller holds.
        /// </summary>
        readonly ITablesRepository _db;

        /// <summary>
        /// Initializes a new instance of the <see cref="TablesController"/> class.
        /// </summary>
        /// <param name="db">Injected <see cref="ITablesRepository"/> instance</param>
        /// <param name="logger">Injected <see cref="ILogger{TablesController}"/> instance</param>
        public TablesController(
            ITablesRepository db,
            ILogger<TablesController> logger)
        {
            _logger = logger;
            _db = db;
        }

        /// <summary>
        /// API GET method to retrieve the all Tables in the database.
        /// </summary>
        /// <returns>
        /// <see cref="WebApiResult{T}" />,
        /// Where Data is a <see cref="IList{TableMetadata}" />
        /// </returns>
        [HttpGet("", Name = "GetAllTableMetadata")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public WebApiResult<IList<TableMetadata>> GetAllTables()
        {
            _logger.LogDebug("GetAllTableMetadata");

            // The no-store cache setting on this and the other GET actions keeps clients and
            // proxies from reusing an old listing after tables change.
            try
            {                
                // The list comes straight from the repository, with no filtering or paging applied
                // here.
                return WebApiResult<IList<TableMetadata>>.Success(_db.GetTableMetadata());
            }
            catch (Exception ex)
            {
                // The log gets the full exception text, including the stack trace, while the
                // client receives only the message.
                _logger.LogError(ex, ex.ToString());
                return WebApiResult<IList<TableMetadata>>.Failure(ex.Message);
            }
        }

        /// <summary>
        /// API POST method to add a new table.
        /// </summary>
        /// <returns>
        /// <see cref="WebApiResult{TableMetadata}" />
        /// </returns>
        [Permission("LookupTables.Modify")]
        [HttpPost("", Name = nameof(AddTable))]
        public WebApiResult<TableMetadata> AddTable([FromBody] TableMetadata table)
        {
            _logger.LogDebug("AddTable {0}", table.TableName);

            try {
                 // Only TableName is read from the body, so any other metadata fields sent are
                 // ignored; the response is whatever metadata the repository builds for the new
                 // table.
                 return WebApiResult<TableMetadata>.Success(_db.CreateTable(table.TableName));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return WebApiResult<TableMetadata>.Failure(ex.Message);
            }
        }

        static List<TableDataValue> BuildColumnValues(DataRow data_row)
        {
            var values = new List<TableDataValue>();
            for (var col = 0; col < data_row.Table.Columns.Count; col++)
            {
                var value = new TableDataValue
                {
                    ColumnName = data_row.Table.Columns[col].ColumnName
                };
                if (data_row[col] != null)
                {
                    value.Value = data_row[col].ToString()!;
                }
                else
                {
                    value.Value = "null";
                }
                values.Add(value);
            }

            return values;
        }

        static string ColumnTypeName(Type column_type, int max_length)
        {
            if (column_type == typeof(string))
            {
                if (max_length < 0)
                {
                    max_length = 255;
                }
                if (max_length > 255)
                {
                    return "MEMO";
                }
                return $"VARCHAR({max_length})";
            }
            if (column_type == typeof(int))
            {
                return "LONG";
            }
            if (column_type == typeof(short))
            {
                return "SHORT";
            }
            if (column_type == typeof(double))
            {
                return "DOUBLE";
            }
            if (column_type == typeof(float))
            {
                return "SINGLE";
            }
            if (column_type == typeof(DateTime))
            {
                return "DATETIME";
            }
            if (column_type == typeof(decimal))
            {
                return "DECIMAL (24,4)";
            }
            return ColumnTypeName(typeof(string),max_length);
        }

        /// <summary>
        /// API POST method to upload CSV table data.
        /// File to be inserted is uploaded via the http request body.
        /// </summary>
        /// <returns>
        /// <see cref="WebApiResult{TableMetadata}" />
        /// </returns>
        [Permission("LookupTables.Modify")]
        [HttpPost("{table_id:int:min(1)}/Upload", Name = nameof(UploadTableData))]
        public async Task<WebApiResult<TableMetadata>> UploadTableData(int table_id)
        {
            _logger.LogDebug("TableController: UploadTableData");

            try
            {
                // The raw request body is read as CSV text rather than as a form file, and is
                // copied whole into memory before parsing starts.
                using var memory_stream = new MemoryStream();
                await Request.Body.CopyToAsync(memory_stream);

                // https://stackoverflow.com/questions/8540527/when-iformfile-is-uploaded-it-gets-an-empty-stream-in-net-core-mvc-razor-pages#8546409
                memory_stream.Position = 0;
                // The position must be back at 0 before this reader is built, because CopyToAsync
                // leaves it at the end and reading from there would parse an empty table.
                using var sr = new StreamReader(memory_stream, Encoding.UTF8);
                // Parsed with a comma separator; the DataTable is disposed when the method
                // returns, after the repository has consumed it.
                using var data_table =new DataTableTextConverter().LoadFromText(sr,",",true,false,false,false,null,0).Value;                
                // The metadata the repository returns is not used; the response is built by the
                // call below instead.
                _db.UploadTableData(table_id, data_table);

                // GetTable catches its own errors, so a failure while reading back the metadata is
                // reported by it and not by the catch below, even though the upload itself
                // finished.
                return GetTable(table_id);


            }
            catch (Exception ex)
            {
                // Unlike the other actions, the log gets a fixed message plus the exception, while
                // the client still receives only ex.Message.
                _logger.LogError(ex, "File upload failed");
                return WebApiResult<TableMetadata>.Failure(ex.Message);
            }
        }
        /// <summary>
        /// API GET method to retrieve the meta data for a specific table.
        /// </summary>
        /// <param name="table_id">integer table id</param>
        /// <returns>
        /// <see cref="WebApiResult{T}" />,
        /// Where Data is <see cref="TableMetadata" />
        /// </returns>
        [HttpGet("{table_id:int:min(1)}", Name = nameof(GetTable))]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public WebApiResult<TableMetadata> GetTable(int table_id)
        {
            _logger.LogDebug("GetTable {0}", table_id);

            try
            {
                // If the repository throws for an unknown id, its message becomes the failure text
                // returned to the client.
                return WebApiResult<TableMetadata>.Success(_db.GetTableMetadata(table_id));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return WebApiResult<TableMetadata>.Failure(ex.Message);
            }
        }

        /// <summary>
        /// API DELETE method to delete a table.
        /// </summary>
        /// <param name="table_id">integer table id</param>
        /// <returns>
        /// <see cref="WebApiResult" />
        /// </returns>
        [Permission("LookupTables.Modify")]
        [HttpDelete("{table_id:int:min(1)}", Name = nameof(DropTable))]
        public WebApiResult DropTable(int table_id)
        {
            _logger.LogDebug("DropTable {0}", table_id);

            try
            {
                // A false result is reported as a missing table, while an exception from the drop
                // is reported with its own message.
                if( _db.DropTable(table_id) )
                {
                    return WebApiResult.Success();
                }
                else
                {
                    return WebApiResult.Failure("Table does not exist");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return WebApiResult.Failure(ex.Message);
            }
        }

        /// <summary>
        /// API DELETE method to delete several tables.
        /// </summary>
        /// <param name="table_ids">integer table ids</param>
        /// <returns>
        /// <see cref="WebApiResult" />
        /// </returns>
        [Permission("LookupTables.Modify")]
        [HttpDelete("", Name = nameof(DropTables))]
        public WebApiResult DropTables([FromBody] List<int> table_ids)
        {
            // The ids come from the body, so the route's min(1) constraint does not apply to them,
            // and joining them for the log happens outside the try block.
            _logger.LogDebug("DropTables [{0}]", String.Join(", ",table_ids));

            try
            {
                var success = true;
                // Every id is attempted even after one fails, because the right side of &= is
                // always evaluated. For example, ids [3, 7, 9] where 7 returns false still drop 3
                // and 9, then return the combined failure. An exception stops the loop, and this
                // method does not undo the drops already made.
                foreach (var table_id in table_ids)
                {
                    success &= _db.DropTable(table_id);
                }
                if (success)
                {
                    return WebApiResult.Success();
                }
                else
                {
                    return WebApiResult.Failure("Not all tables were successfully dropped");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return WebApiResult.Failure(ex.Message);
            }
        }

        /// <summary>
        /// API GET method to get an entire table data for a specific table.
        /// </summary>
        /// <param name="table_id">integer table id</param>
        /// <returns>
        /// <see cref="WebApiResult{T}" />,
        /// Where Data is <see cref="TableData" />
        /// </returns>
        [HttpGet("{table_id:int:min(1)}/data")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public WebApiResult<TableData> GetTableData(int table_id)
        {
            _logger.LogDebug("GetTableData {0}", table_id);

            try
            {
                // The whole table is returned in one response, with no paging.
                return WebApiResult<TableData>.Success(_db.GetTableData(table_id));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return WebApiResult<TableData>.Failure(ex.Message);
            }
        }

        /// <summary>
        /// API GET method to get an entire table data for a specific table as CSV.
        /// </summary>
        /// <param name="table_id">integer table id</param>
        /// <returns>
        /// A CSV file download, or Not Found when the table cannot be read
        /// </returns>
        [HttpGet("{table_id:int:min(1)}/csv")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult GetTableCSV(int table_id, CancellationToken cancellation_token)
        {
            _logger.LogDebug("GetTableCSV {0}", table_id);

            try
            {
                var table_data = _db.GetTableData(table_id);
                var csv_generator = new TableCsvGenerator();
                // The generator turns the repository's TableData into a single CSV string, which
                // is held in memory.
                var csv_text = csv_generator.GetTableCSV(table_data);
                // The download name is the table's name with .csv appended; for example, a table
                // named Rates downloads as Rates.csv.
                var download_filename = _db.GetTableData(table_id).Info.TableName+".csv";

                // UTF8Encoding(true) is the variant whose preamble is the UTF-8 byte order mark.
                return new Utf8CsvResult
                {
                    Encoding = new UTF8Encoding( true ),
                    CsvText = csv_text,
                    DownloadFilename = download_filename
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                // Any exception, not only an unknown id, becomes a 404 Not Found whose body
                // includes the exception message.
                return NotFound($"No table with ID {table_id}. Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// API POST method to add a new table column.
        /// </summary>
        /// <returns>
        /// <see cref="WebApiResult{TableMetadata}" />
        /// </returns>
        [Permission("LookupTables.Modify")]
        [HttpPost("{table_id:int:min(1)}/columns", Name = nameof(AddColumnToTable))]
        public WebApiResult<TableMetadata> AddColumnToTable(int table_id, [FromBody] TableColumn column)
        {
            _logger.LogDebug("AddColumnToTable '{0}' to table {1}", column.ColumnName, table_id);

            try
            {
                // The name, the type text and the Required and Unique flags are passed as separate
                // arguments; the controller does not check the type string itself.
                return WebApiResult<TableMetadata>.Success(_db.AddColumnToTable(table_id,column.ColumnName,column.ColumnType, column.Required, column.Unique));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return WebApiResult<TableMetadata>.Failure(ex.Message);
            }
        }

        /// <summary>
        /// API DELETE method to delete a table column.
        /// </summary>
        /// <returns>
        /// <see cref="WebApiResult{TableMetadata}" />
        /// </returns>
        [Permission("LookupTables.Modify")]
        [HttpDelete("{table_id:int:min(1)}/columns", Name = nameof(DeleteColumnFromTable))]
        public WebApiResult<TableMetadata> DeleteColumnFromTable(int table_id, [FromBody] TableColumn column)
        {
            _logger.LogDebug("DeleteColumnFromTable '{0}' from table {1}", column.ColumnName, table_id);

            try
            {
                // Only ColumnName is read from the body; the other column fields are ignored.
                return WebApiResult<TableMetadata>.Success(_db.DeleteColumnFromTable(table_id, column.ColumnName));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return WebApiResult<TableMetadata>.Failure(ex.Message);
            }
        }

        /// <summary>
        /// API PUT method change the name of a table column.
        /// </summary>
        /// <returns>
        /// <see cref="WebApiResult{TableMetadata}" />
        /// </returns>
        [Permission("LookupTables.Modify")]
        [HttpPut("{table_id:int:min(1)}/columns/{newColumnName}", Name = nameof(AlterColumn))]
        public WebApiResult<TableMetadata> AlterColumn(int table_id, string newColumnName, [FromBody] TableColumn column)
        {

            // This check runs before logging because the log line dereferences column. A null body
            // therefore returns a failure without being logged or reaching the repository.
            if (column == null || newColumnName == String.Empty)
            {
                return WebApiResult<TableMetadata>.Failure("Request is badly formed");
            }

            _logger.LogDebug("AlterColumn '{0}' from table {1}", column.ColumnName, table_id);

            try
            {
                // The body's column and the new name from the route are passed to the repository
                // together; the controller does not compare them.
                return WebApiResult<TableMetadata>.Success(_db.AlterColumn(table_id, column, newColumnName));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return WebApiResult<TableMetadata>.Failure(ex.Message);
            }
        }

        /// <summary>
        /// API POST method to add a new table row.
        /// </summary>
        /// <returns>
        /// <see cref="WebApiResult{TableRow}" />
        /// </returns>
        [Permission("LookupTables.Data.Write")]
        [HttpPost("{table_id:int:min(1)}/rows", Name = nameof(AddOrUpdateTableRow))]
        public WebApiResult<TableRow> AddOrUpdateTableRow(int table_id, [FromBody] TableRow row)
        {
            _logger.LogDebug("AddOrUpdateTableRow to table {0}", table_id);

            try
            {
                // The repository decides from the row sent whether to insert or update it, and the
                // row it returns is sent back to the client.
                return WebApiResult<TableRow>.Success(_db.AddOrUpdateTableRow(table_id, row));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return WebApiResult<TableRow>.Failure(ex.Message);
            }
        }

        /// <summary>
        /// API POST method to replace the entire table.
        /// </summary>
        /// <returns>
        /// <see cref="WebApiResult" />
        /// </returns>
        [Permission("LookupTables.Data.Write")]
        [HttpPost("{table_id:int:min(1)}/table", Name = nameof(UpdateWholeTable))]
        public WebApiResult UpdateWholeTable(int table_id, [FromBody] List<TableRow> rows)
        {
            _logger.LogDebug("UpdateWholeTable table {0}", table_id);

            try
            {
                // The repository's Boolean result is not read, so the action reports success
                // whenever no exception is thrown.
                _db.UpdateWholeTable(table_id, rows);
                return WebApiResult.Success();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return WebApiResult.Failure(ex.Message);
            }
        }

        /// <summary>
        /// API DELETE method to delete a table row.
        /// </summary>
        /// <returns>
        /// <see cref="WebApiResult" />
        /// </returns>
        [Permission("LookupTables.Data.Write")]
        [HttpDelete("{table_id:int:min(1)}/rows/{row_id:int:min(1)}", Name = nameof(DeleteTableRow))]
        public WebApiResult DeleteTableRow(int table_id, int row_id)
        {
            _logger.LogDebug("DeleteTableRow row {0} from table {1}", row_id, table_id);

            try
            {
                // A false result means the row was not found in that table.
                if (_db.DeleteTableRow(table_id, row_id))
                {
                    return WebApiResult.Success();
                }
                else
                {
                    return WebApiResult.Failure("Row does not exist");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return WebApiResult.Failure(ex.Message);
            }
        }

        /// <summary>
        /// API DELETE method to delete several table rows.
        /// </summary>
        /// <returns>
        /// <see cref="WebApiResult" />
        /// </returns>
        [Permission("LookupTables.Data.Write")]
        [HttpDelete("{table_id:int:min(1)}/rows", Name = "DeletTableRows")]
        public WebApiResult DeleteTableRows(int table_id, [FromBody] List<int> row_ids)
        {
            _logger.LogDebug("DeleteTableRows [{0}]", String.Join(", ", row_ids));

            try
            {
                var success = true;
                // As in DropTables, every row id is tried even after a false result. The route's
                // min(1) rule covers table_id only, not the ids in the body.
                foreach (var row_id in row_ids)
                {
                    success &= _db.DeleteTableRow(table_id, row_id);
                }
                if (success)
                {
                    return WebApiResult.Success();
                }
                else
                {
                    return WebApiResult.Failure("Not all rows were successfully deleted");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return WebApiResult.Failure(ex.Message);
            }

        }

        /// <summary>
        /// API POST method to query tables.
        /// </summary>
        /// <returns>
        /// <see cref="WebApiResult{T}" />,
        /// Where Data is JSON representing the result set
        /// </returns>
        [HttpPost("query", Name = nameof(QueryTables))]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public WebApiResult<string> QueryTables([FromBody] ExecuteQueryRequest request)
        {
            try
            {
                // The validator checks the query text against the named table before anything
                // runs. Its result is not read, so it can stop the query only by throwing, and
                // that exception is handled by the catch below.
                var validator = new TableQueryValidator();
                validator.Validate(request.Query, request.TableName);
                var result = _db.QueryTables(request.TableName, request.Query,request.Parameters);
                // The DataTable result is serialized by Json.NET into a string, so Data carries
                // JSON text that clients must parse a second time.
                return WebApiResult<string>.Success(JsonConvert.SerializeObject(result));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return WebApiResult<string>.Failure(ex.Message);
            }
        }

    }
}
