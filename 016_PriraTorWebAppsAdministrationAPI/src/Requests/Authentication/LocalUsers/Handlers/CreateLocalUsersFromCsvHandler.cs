/*
 * Bulk-creates local users from an uploaded CSV. The upload is copied to a temporary file, the
 * header row is checked, and each later line is sent as a CreateLocalUserRequest through the
 * mediator. That way every row gets the same duplicate, complexity and profile handling as a
 * single creation. Each line's outcome is recorded and a failing row does not stop the rest.
 * Success becomes true only after the whole file has been read. File or header problems return
 * false with a message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers.Handlers
{
    public static class CreateLocalUsersFromCsvHandler
    {
        public class Handler : IRequestHandler<CreateLocalUsersFromCsvRequest, UploadableLocalUsersResponse>
        {
            private readonly IMediator _mediator;
            private readonly IFileSystem _fileSystem;

            public Handler(IMediator mediator, IFileSystem filesystem)
            {
                _fileSystem = filesystem;
                _mediator = mediator;
            }

            public async Task<UploadableLocalUsersResponse> Handle(CreateLocalUsersFromCsvRequest request, CancellationToken cancellationToken)
            {
                try
                {
                    UploadableLocalUsersResponse response = new UploadableLocalUsersResponse();
                    // Success starts false, so every early return below reports a failure.
                    response.Success = false;

                    var file = request.File;

                    // For a null file the lifted comparison null > 0 is false, so a missing file
                    // and a zero-length file both end in the "empty" branch.
                    if (file?.Length > 0)
                    {
                        // This is a substring test on the lowercased name, so "users.CSV" and
                        // "users.csv.bak" both pass.
                        if (file.FileName.ToLower().Contains(".csv"))
                        {
                            List<UploadableLocalUser> localUserList = new List<UploadableLocalUser>();

                            // GetTempFileName already creates an empty file, which is why the next
                            // step can open it with FileMode.Truncate, a mode that requires an
                            // existing file.
                            var tempFilePath = _fileSystem.Path.GetTempFileName();
                            try
                            {
                                using (var stream = _fileSystem.FileStream.Create(tempFilePath, FileMode.Truncate, FileAccess.ReadWrite, FileShare.None, 4096))
                                {
                                    await file.CopyToAsync(stream, cancellationToken);
                                }
                            }
                            catch
                            {
                                // If copying fails, the temporary file is deleted before the
                                // exception is rethrown. On success it is kept for the reader
                                // below.
                                _fileSystem.File.Delete(tempFilePath);
                                throw;
                            }

                            // The temp file is removed when the reader is disposed.
                            using (var reader = new StreamReader(_fileSystem.FileStream.Create(tempFilePath, FileMode.Open, FileAccess.Read, FileShare.None, 4096, FileOptions.DeleteOnClose)))
                            {
                                // ReadLineAsync returns null only when the file has no lines at
                                // all, which leads to the "no headers" message.
                                string? headers = await reader.ReadLineAsync();

                                if (headers != null)
                                {

                                    // Columns are split on every comma. Quotes are not treated
                                    // specially, so a quoted value containing a comma produces
                                    // extra columns.
                                    var headerArray = headers.Split(',');
                                    // At least four header columns are required, and extra columns
                                    // are accepted.
                                    if (headerArray.Length < 4)
                                    {
                                        response.ReturnMessage = "The headers for the file are incorrect.";
                                        return response;
                                    }

                                    var emailHeaderString = headerArray[0];
                                    var usernameHeaderString = headerArray[1];
                                    var passwordHeaderString = headerArray[2];
                                    var displayNameHeaderString = headerArray[3];

                                    // The first three header names must be "username", "email" and
                                    // "password" in that order, ignoring case; the fourth is not
                                    // checked. Example: "UserName,Email,Password,Display Name"
                                    // passes.
                                    if (emailHeaderString.ToLower() != "username" || usernameHeaderString.ToLower() != "email" || passwordHeaderString.ToLower() != "password")
                                    {
                                        response.ReturnMessage = "The headers for the file are incorrect.";
                                        return response;
                                    }

                                    // Each remaining line, blank or not, adds exactly one entry to
                                    // localUserList.
                                    while (!reader.EndOfStream)
                                    {
                                        // A fresh LocalUser per row, so values from a previous row
                                        // never carry over.
                                        LocalUser localUser = new LocalUser();
                                        var errorMessage = "";
                                        bool wasCreated = true;
                                       
                                        var line = await reader.ReadLineAsync();

                                        // A blank line gives an entry with no username, WasCreated
                                        // false and an "Empty line found" message.
                                        if (string.IsNullOrEmpty(line))
                                        {
                                            wasCreated = false;
                                            errorMessage = "Empty line found";
                                        }
                                        else
                                        {
                                            var lineArray = line.Split(',');

                                            // Data rows need exactly four values. Split always
                                            // returns at least one element, so the first value is
                                            // kept as the username to identify the rejected row.
                                            if (lineArray.Length != 4)
                                            {
                                                localUser.UserName = lineArray.Any() ? lineArray[0] : "No line";
                                                wasCreated = false;
                                                errorMessage = "User is missing values";
                                            }
                                            else
                                            {
                                                // Values are taken in the column order username,
                                                // email, password, display name.
                                                localUser.UserName = lineArray[0];
                                                localUser.EmailAddress = lineArray[1];
                                                localUser.Password = lineArray[2];
                                                localUser.DisplayName = lineArray[3];

                                                // The first failing check wins, in the order
                                                // username, email, password. A whitespace-only value
                                                // counts as missing, and an empty display name is
                                                // allowed.
                                                if (string.IsNullOrEmpty(localUser.UserName) || string.IsNullOrWhiteSpace(localUser.UserName))
                                                {
                                                    wasCreated = false;
                                                    errorMessage = "A username is required";
                                                }
                                                else if (string.IsNullOrEmpty(localUser.EmailAddress) || string.IsNullOrWhiteSpace(localUser.EmailAddress))
                                                {
                                                    wasCreated = false;
                                                    errorMessage = "An email address is required";
                                                }
                                                else if (string.IsNullOrEmpty(localUser.Password) || string.IsNullOrWhiteSpace(localUser.Password))
                                                {
                                                    wasCreated = false;
                                                    errorMessage = "A password is required";
                                                }
                                            }


                                            // An empty errorMessage is what marks a row as valid.
                                            // Only valid rows reach CreateLocalUserRequest.
                                            if (errorMessage == "")
                                            {
                                                try
                                                {

                                                    // On success localUser is replaced by the handler's
                                                    // returned copy. That copy has no DisplayName and an
                                                    // empty password.
                                                    localUser = await _mediator.Send(new CreateLocalUserRequest(localUser), cancellationToken);

                                                }
                                                catch (Exception e)
                                                {
                                                    // The handler's exception message, for example a
                                                    // duplicate username or a failed complexity check,
                                                    // is reported for this row only, and the loop
                                                    // continues.
                                                    errorMessage = e.Message;
                                                    // The password is cleared so the raw value read from
                                                    // the file is not kept on failure.
                                                    localUser.Password = "";
                                                    wasCreated = false;
                                                }
                                            }
                                            else
                                            {
                                                // Rows rejected by the checks above also have their
                                                // password cleared.
                                                localUser.Password = "";
                                            }
                                        }

                                        // DisplayName falls back to the username. Created rows
                                        // always take this fallback because the returned copy
                                        // carries no display name.
                                        localUserList.Add(new UploadableLocalUser
                                        {
                                            EmailAddress = localUser.EmailAddress,
                                            UserName = localUser.UserName,
                                            DisplayName = localUser.DisplayName ?? localUser.UserName,
                                            ReturnMessage = errorMessage,
                                            WasCreated = wasCreated
                                        });
                                    }
                                }
                                else
                                {
                                    response.ReturnMessage = "The uploaded file has no headers.";
                                    return response;
                                }
                            }

                            // Success is true once all lines are read, even if every row failed.
                            // Each entry's WasCreated gives the per-row result.
                            response.UploadableLocalUsers = localUserList;
                            response.Success = true;
                            return response;
                        }
                        else
                        {
                            response.ReturnMessage = "The uploaded file is not a CSV.";
                        }
                    }
                    else
                    {
                        response.ReturnMessage = "The uploaded file is empty.";
                    }

                    return response;
                }
                catch (Exception e)
                {
                    // The exception is written to the console and rethrown, so the caller still
                    // receives it.
                    Console.WriteLine(e);
                    throw;
                }
            }
        }
    }
}
