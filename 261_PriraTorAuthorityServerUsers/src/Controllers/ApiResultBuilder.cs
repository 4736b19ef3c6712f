/*
 * Builds MVC action results that wrap their bodies in the shared ApiResult envelope, so every
 * response has the same shape: a Result payload on success and an Errors array on failure. Each
 * method pairs one HTTP status with that envelope. The generic overloads type the envelope by its
 * payload, so the result matches the controller's declared return type. The builder keeps no state
 * between calls.
 */
using PriraTor.AuthorityServer.Contracts.Response;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.AuthorityServer.Users.Controllers
{
    internal class ApiResultBuilder
    {
        public ActionResult<ApiResult> Ok()
        {
            return new OkObjectResult( new ApiResult() );
        }

        public ActionResult<ApiResult<TResult>> Ok<TResult>( TResult? result )
        {
            return new OkObjectResult( new ApiResult<TResult>() { Result = result } );
        }

        /// <summary>
        /// The location becomes the Location header of the 201 response.
        /// </summary>
        public ActionResult<ApiResult> Created( string location )
        {
            return new CreatedResult( location, new ApiResult() );
        }

        public ActionResult<ApiResult<TResult>> Created<TResult>( string location, TResult? result )
        {
            return new CreatedResult( location, new ApiResult<TResult>() { Result = result } );
        }

        /// <summary>
        /// Called with no arguments, params passes an empty Errors array, not null.
        /// </summary>
        public ActionResult<ApiResult> BadRequest( params ErrorInfo[] errors )
        {
            return new BadRequestObjectResult( new ApiResult() { Errors = errors } );
        }

        public ActionResult<ApiResult<TResult>> BadRequest<TResult>( params ErrorInfo[] errors )
        {
            return new BadRequestObjectResult( new ApiResult<TResult>() { Errors = errors } );
        }

        public ActionResult<ApiResult> Conflict( params ErrorInfo[] errors )
        {
            return new ConflictObjectResult( new ApiResult() { Errors = errors } );
        }

        /// <summary>
        /// This is the only failure result that also carries a Result payload, so a body can be
        /// sent back together with the errors.
        /// </summary>
        public ActionResult<ApiResult<TResult>> Conflict<TResult>( TResult? result, params ErrorInfo[] errors )
        {
            return new ConflictObjectResult( new ApiResult<TResult>() { Result = result, Errors = errors } );
        }

        public ActionResult<ApiResult> NotFound( params ErrorInfo[] errors )
        {
            return new NotFoundObjectResult( new ApiResult() { Errors = errors } );
        }

        public ActionResult<ApiResult<TResult>> NotFound<TResult>( params ErrorInfo[] errors )
        {
            return new NotFoundObjectResult( new ApiResult<TResult>() { Errors = errors } );
        }

        /// <summary>
        /// No dedicated 500 result class is used, so a plain ObjectResult has its status code set
        /// to 500.
        /// </summary>
        public ActionResult<ApiResult> InternalServerError( params ErrorInfo[] errors )
        {
            var result = new ApiResult { Errors = errors };
            return new ObjectResult( result ) { StatusCode = 500 };
        }

        public ActionResult<ApiResult<TResult>> InternalServerError<TResult>( params ErrorInfo[] errors )
        {
            var result = new ApiResult<TResult> { Errors = errors };
            return new ObjectResult( result ) { StatusCode = 500 };
        }
    }
}
