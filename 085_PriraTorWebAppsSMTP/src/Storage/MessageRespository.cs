/*
 * Persists received messages through an Entity Framework Core context, storing the summary as JSON
 * text and the status as the storage enum. Domain and storage statuses are converted by name with
 * a case-insensitive Enum.Parse, so each domain status needs a storage value with the same name or
 * the conversion throws. Reads use AsNoTracking, and Update reloads the tracked row to change only
 * its status.
 */
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.SMTP;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DtoMailItemStatus = PriraTor.WebApps.Administration.Storage.Dto.SMTP.MailItemStatus;

namespace PriraTor.WebApps.SMTP.Storage;

public class MessageRespository : IMessageRepository
{
    private readonly StorageContext _storageContext;

    public MessageRespository(StorageContext storageContext)
    {
        _storageContext = storageContext;
    }
    
    /// <summary>
    /// The entity's own Id is not copied into the row, so the returned id is the row's id after
    /// saving; callers must use this value, not entity.Id.
    /// </summary>
    public async Task<Guid> Create(ReceivedMessage entity)
    {
        ReceivedMessageDto dto = createDto(entity);
        await _storageContext.ReceivedMessages.AddAsync(dto);
        await _storageContext.SaveChangesAsync();

        return dto.Id;
    }

    private static ReceivedMessageDto createDto(ReceivedMessage entity)
    {
        return new ReceivedMessageDto()
        {
            Received = entity.Received,
            Status = (DtoMailItemStatus)Enum.Parse(typeof(DtoMailItemStatus), entity.Status.ToString(), true),
            Summary = JsonConvert.SerializeObject(entity.Summary)
        };
    }

    public void Delete(ReceivedMessage entity)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Only Status is written back; if no row matches, nothing changes and no error is raised.
    /// </summary>
    public async Task Update(ReceivedMessage entity)
    {
        ReceivedMessageDto? dto = await _storageContext.ReceivedMessages.Where(y=> y.Id == entity.Id).FirstOrDefaultAsync();

        if (dto != null)
        {
            dto.Status = (DtoMailItemStatus)Enum.Parse(typeof(DtoMailItemStatus), entity.Status.ToString(), true);
            await _storageContext.SaveChangesAsync();
        }
    }

    public IEnumerable<ReceivedMessage> Find(System.Linq.Expressions.Expression<Func<ReceivedMessage, bool>> predicate)
    {
        throw new NotSupportedException();
    }

    public async Task<ReceivedMessage> GetById(Guid id)
    {
        // FirstOrDefaultAsync gives null when no row has this id, and that null is passed on to
        // readDomainObject.
        return readDomainObject(await _storageContext.ReceivedMessages.AsNoTracking().Where(y=>y.Id == id).FirstOrDefaultAsync());
    }

    public IEnumerable<ReceivedMessage> GetAll()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Reverses createDto, parsing the JSON summary back into a MessageSummary.
    /// </summary>
    private static ReceivedMessage? readDomainObject(ReceivedMessageDto dto)
    {
        return new ReceivedMessage()
        {
            Id = dto.Id,
            Received = dto.Received,
            Status = (MailItemStatus)Enum.Parse(typeof(MailItemStatus), dto.Status.ToString(), true),
            Summary = JsonConvert.DeserializeObject<MessageSummary>(dto.Summary)
        };
    }

    public async Task<IEnumerable<ReceivedMessage>> GetAllPending()
    {
        return await getForStatus(MailItemStatus.Pending);
    }

    public async Task<IEnumerable<ReceivedMessage>> GetAllFailed()
    {
        return await getForStatus(MailItemStatus.Faulted);
    }

    public async Task<IEnumerable<ReceivedMessage>> GetAllHeld()
    {
        return await getForStatus(MailItemStatus.Hold);
    }

    /// <summary>
    /// Rows are loaded in full with ToListAsync, then mapped to domain objects lazily each time the
    /// result is enumerated.
    /// </summary>
    private async Task<IEnumerable<ReceivedMessage>> getForStatus(SMTP.MailItemStatus status)
    {
        var mappedStatus = (DtoMailItemStatus)Enum.Parse(typeof(DtoMailItemStatus), status.ToString(), true);
        var dbItems = await _storageContext.ReceivedMessages.AsNoTracking().Where(y => y.Status == mappedStatus).ToListAsync();
        
        return dbItems.Select(readDomainObject);
    }
}
