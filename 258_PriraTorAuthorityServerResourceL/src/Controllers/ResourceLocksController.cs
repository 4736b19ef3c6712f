/*
 * Exposes HTTP endpoints that list, claim and release resource locks. Each request goes straight
 * to IResourceLockRepository, and the outcome is then written onto the posted ResourceLockData. A
 * claim is keyed by resource, ID, user and machine, and its Length in seconds sets the reported
 * expiry. The controller holds no lock state of its own; everything lives behind the injected
 * repository.
 */
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.ResourceLocks.Database;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.ResourceLocks.Controllers
{
    /// <summary>
    /// The class-level Read permission covers GetAllLocks, and every POST action adds the Modify
    /// permission.
    /// </summary>
    [ApiController]
    [Permission("ResourceLocks.Read")]
    [Route("api/v1/locks")]
    public class ResourceLocksController : ControllerBase
    {
        readonly ILogger _logger;
        readonly IResourceLockRepository _db;

        public ResourceLocksController(
            IResourceLockRepository db,
            ILogger<ResourceLocksController> logger)
        {
            _logger = logger;
            _db = db;
        }


        /// <summary>
        /// The no-store cache setting keeps clients and proxies from reusing an old lock list, and
        /// the repository is called with its default, so expired locks are left out.
        /// </summary>
        [HttpGet("", Name = "GetAllLocks")]
        [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult GetAllLocks()
        {
            _logger.LogDebug("GetAllLocks");

            return Ok(_db.GetAllLocks());
        }

        [Permission("ResourceLocks.Modify")]
        [HttpPost("lock", Name = "LockOne")]
        public IActionResult LockOne([FromBody] ResourceLockData claim)
        {
            _logger.LogDebug("LockOne");

            // On success the echoed claim gets times computed here: a Length of 30 gives an
            // Expires 30 seconds after the request. The response is 201 with an empty location.
            if (_db.ClaimLock(claim.Resource, claim.ID, claim.User, claim.Machine, claim.Length))
            {
                claim.Locked = true;
                claim.Created = DateTime.UtcNow;
                claim.Expires = DateTime.UtcNow.AddSeconds(claim.Length);

                return Created("", claim);
            }
            else
            {
                // A refused claim is echoed back with only Locked changed, under a 403 status.
                claim.Locked = false;

                return StatusCode(403, claim);
            }
        }

        [Permission("ResourceLocks.Modify")]
        [HttpPost("release", Name = "ReleaseLock")]
        public IActionResult ReleaseLock([FromBody] ResourceLockData claim)
        {
            _logger.LogDebug("ReleaseLock");

            // Passes the same four identity fields used when claiming, and a false result from the
            // repository becomes a 403 with no body.
            if (_db.ReleaseLock(claim.Resource, claim.ID, claim.User, claim.Machine))
            {
                return Ok();
            }
            else
            {
                return StatusCode(403);
            }
        }


        [Permission("ResourceLocks.Modify")]
        [HttpPost("lock-many", Name = "LockMany")]
        public IActionResult LockMany([FromBody] List<ResourceLockData>? claims)
        {
            // A missing body becomes an empty list, so the loop below runs zero times and the
            // response is an empty array.
            if (claims == null)
            {
                claims = new List<ResourceLockData>();
                _logger.LogWarning("LockMany: no claims in list");
            }
            else
            {
                _logger.LogDebug("LockMany: {0}", claims.Count);
            }

            foreach (var claim in claims)
            {
                // Claims are tried one by one, so some may lock while others fail. The status is
                // 200 either way, so callers must read each item's Locked flag.
                if (_db.ClaimLock(claim.Resource, claim.ID, claim.User, claim.Machine, claim.Length))
                {
                    claim.Locked = true;
                    claim.Created = DateTime.UtcNow;
                    claim.Expires = DateTime.UtcNow.AddSeconds(claim.Length);
                }
                else
                {
                    claim.Locked = false;
                }
            }

            return Ok(claims);
        }

        [Permission("ResourceLocks.Modify")]
        [HttpPost("lock-all", Name = "LockAll")]
        public IActionResult LockAll([FromBody] List<ResourceLockData>? claims)
        {
            if (claims == null)
            {
                claims = new List<ResourceLockData>();
                _logger.LogWarning("LockAll: no claims in list");
            }
            else
            {
                _logger.LogDebug("LockAll: {0}", claims.Count);
            }

            // The repository judges the whole list in one call, and its single result applies to
            // every item: all are marked locked with 200, or all unlocked with 403.
            if (_db.ClaimAllLocks(claims))
            {
                foreach (var claim in claims)
                {
                    claim.Locked = true;
                    claim.Created = DateTime.UtcNow;
                    claim.Expires = DateTime.UtcNow.AddSeconds(claim.Length);
                }
                return Ok(claims);
            }
            else
            {
                foreach (var claim in claims)
                {
                    claim.Locked = false;
                }

                return StatusCode(403, claims);
            }
        }

        [Permission("ResourceLocks.Modify")]
        [HttpPost("release-many", Name = "ReleaseMany")]
        public IActionResult ReleaseMany([FromBody] List<ResourceLockData>? locks)
        {
            if (locks == null)
            {
                locks = new List<ResourceLockData>();
                _logger.LogWarning("ReleaseMany: no locks in list");
            }
            else
            {
                _logger.LogDebug("ReleaseMany: {0}", locks.Count);
            }

            foreach (var lockObj in locks)
            {
                // Each release result is discarded, so the response is 200 whatever the repository
                // returned.
                _db.ReleaseLock(lockObj.Resource, lockObj.ID, lockObj.User, lockObj.Machine);
            }

            return Ok();
        }
    }
}
