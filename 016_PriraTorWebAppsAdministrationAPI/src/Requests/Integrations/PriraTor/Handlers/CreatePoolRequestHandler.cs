/*
 * Creates a pool by building a server pool with a new Guid, filling it from the request payload,
 * adding it to the cached settings and saving them, then mapping the stored entry back to a Pool.
 */
using AutoMapper;
using MediatR;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers;

public class CreatePoolRequestHandler : IRequestHandler<CreatePoolRequest, Pool>
{
	/// <summary>
	/// Built once per type and shared by every handler instance.
	/// </summary>
	private static readonly IMapper Mapper = createMapper();

	private readonly SettingsManager _settings;

	private static IMapper createMapper()
	{
		return new MapperConfiguration(expression =>
		{
			expression.AddProfile<AdministrationPriraTorServerProfile>();
		}).CreateMapper();
	}

	public CreatePoolRequestHandler(SettingsManager settings)
	{
		_settings = settings;
	}

	public async Task<Pool> Handle(CreatePoolRequest request, CancellationToken cancellationToken)
	{
		var newPool = new PriraTorServerPool { Id = Guid.NewGuid() };

		// Maps into the existing object instead of creating a new one.
		Mapper.Map<UpdatePoolPayload, PriraTorServerPool>(request.Payload, newPool);
		_settings.Cached.PriraTorServerPool.Add(newPool);
		await _settings.Save(true);

		return Mapper.Map<Pool>(_settings.Cached.PriraTorServerPool
			.FirstOrDefault(p => p.Id == newPool.Id));
	}
}
