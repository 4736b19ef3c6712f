// Written for the build: the temporary admin key requests that AdministrationServiceKeysController sends (not
// shipped), handled over the storage context's AdminAccessKeys table.
using System.Security.Cryptography;
using System.Security.Principal;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Authentication.TempAdminKeys;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.AdminAccess;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication.TempAdminKeys;

/// <summary>One page (1-based) of the keys whose entity matches the filter.</summary>
public class GetTempAdminKeysRequest : IRequest<GetTempAdminKeyResponse>
{
    /// <summary>
    /// PageNumber counts from 1; the handler treats values below 1 as the first page and a PageSize
    /// below 1 as 1.
    /// </summary>
    public GetTempAdminKeysRequest(GetTempAdminKeyFilter filter, int pageSize, int pageNumber)
    {
        Filter = filter;
        PageSize = pageSize;
        PageNumber = pageNumber;
    }

    public GetTempAdminKeyFilter Filter { get; }
    public int PageSize { get; }
    public int PageNumber { get; }
}

/// <summary>
/// Names the stored key by its int id; the handler ignores an id that is not found.
/// </summary>
public class DeleteTempAdminKeyRequest : IRequest
{
    public DeleteTempAdminKeyRequest(int id) => Id = id;

    public int Id { get; }
}

/// <summary>Stores a new key for the entity, made by the current user, and answers it with its access key.</summary>
public class CreateTempAdminKeyRequest : IRequest<TempAdminKeyModel>
{
    public CreateTempAdminKeyRequest(TempAdminKeyModel adminKey) => AdminKey = adminKey;

    public TempAdminKeyModel AdminKey { get; }
}

internal class TempAdminKeyRequestHandlers :
    IRequestHandler<GetTempAdminKeysRequest, GetTempAdminKeyResponse>,
    IRequestHandler<DeleteTempAdminKeyRequest>,
    IRequestHandler<CreateTempAdminKeyRequest, TempAdminKeyModel>
{
    /// <summary>
    /// Built once from AdministratorTempAdminKeysProfile and shared by every handler instance.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(cfg => cfg.AddProfile<AdministratorTempAdminKeysProfile>()).CreateMapper();

    private readonly StorageContext _storage;
    /// <summary>
    /// The current user, whose id and name are stamped on keys this class creates.
    /// </summary>
    private readonly IPrincipal _user;

    public TempAdminKeyRequestHandlers(StorageContext storage, IPrincipal user)
    {
        _storage = storage;
        _user = user;
    }

    public async Task<GetTempAdminKeyResponse> Handle(GetTempAdminKeysRequest request, CancellationToken cancellationToken)
    {
        // AsNoTracking because the page is only read and mapped, never saved.
        var query = _storage.AdminAccessKeys.AsNoTracking();
        // A null filter acts as an empty one: no entity or search condition and the default sort.
        var filter = request.Filter ?? new GetTempAdminKeyFilter();
        if (!string.IsNullOrEmpty(filter.EntityName))
            query = query.Where(key => key.EntityName == filter.EntityName);
        if (!string.IsNullOrEmpty(filter.Search))
            query = query.Where(key => key.EntityDisplayName.Contains(filter.Search) || key.CreatedByUserDisplayName.Contains(filter.Search));

        // Counted after filtering but before paging, so Total is every match, not the size of the
        // page.
        var total = await query.CountAsync(cancellationToken);
        var descending = filter.Sort?.Descending ?? false;
        // Sort names are matched case-insensitively; any other name, or none, sorts by Id,
        // ascending unless Descending is set.
        query = (filter.Sort?.By?.ToLowerInvariant()) switch
        {
            "entitydisplayname" => descending ? query.OrderByDescending(key => key.EntityDisplayName) : query.OrderBy(key => key.EntityDisplayName),
            "expiresat" => descending ? query.OrderByDescending(key => key.ExpiresAt) : query.OrderBy(key => key.ExpiresAt),
            _ => descending ? query.OrderByDescending(key => key.Id) : query.OrderBy(key => key.Id)
        };
        var pageSize = Math.Max(request.PageSize, 1);
        // Example: PageNumber 3 with PageSize 20 skips 40 rows and takes 20; PageNumber 0 or 1
        // skips none.
        var results = await query.Skip(Math.Max(request.PageNumber - 1, 0) * pageSize).Take(pageSize).ToListAsync(cancellationToken);
        return new GetTempAdminKeyResponse { Total = total, Results = Mapper.Map<List<TempAdminKeyModel>>(results) };
    }

    public async Task Handle(DeleteTempAdminKeyRequest request, CancellationToken cancellationToken)
    {
        var key = await _storage.AdminAccessKeys.FirstOrDefaultAsync(y => y.Id == request.Id, cancellationToken);
        // An unknown id is not an error: nothing is removed or saved.
        if (key == null)
            return;
        _storage.AdminAccessKeys.Remove(key);
        await _storage.SaveChangesAsync(cancellationToken);
    }

    public async Task<TempAdminKeyModel> Handle(CreateTempAdminKeyRequest request, CancellationToken cancellationToken)
    {
        var key = Mapper.Map<AdminAccessKeyDto>(request.AdminKey);
        // Clears any id the caller sent, so the store gives the new row its own key.
        key.Id = 0;
        // 24 random bytes as lowercase hex make a 48-character access key, generated here and
        // never taken from the request.
        key.AccessKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
        key.CreatedByUser = _user.GetUserId();
        // Keeps a display name the caller sent; the identity's name is used only when it is null.
        key.CreatedByUserDisplayName ??= _user.Identity?.Name;
        key.Created = DateTimeOffset.Now;
        key.IsActive = true;
        _storage.AdminAccessKeys.Add(key);
        await _storage.SaveChangesAsync(cancellationToken);
        // Mapped after saving, so the answer carries the stored id and the generated access key.
        return Mapper.Map<TempAdminKeyModel>(key);
    }
}
