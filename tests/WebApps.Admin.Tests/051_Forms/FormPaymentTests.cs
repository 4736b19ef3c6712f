/*
 * Checks that a page's payment charge, written as text with a dot, is taken at that amount when
 * the server's culture writes decimals with a comma. InitializeAsync sets up settings, a SQLite
 * event store with a silent bus, a filesystem form store, in-memory administration storage and one
 * enabled provider instance. It then builds the payment service over that instance store and the
 * transaction repository. The test commits a form, a submission and a payment, stores the form's
 * data, switches culture, runs the handler and reads the recorded transaction back.
 */
using System.Globalization;
using System.IO.Abstractions;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.Bus;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Forms.Commands.Handlers;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Infrastructure.EventStore.Sqlite;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Payments.Legacy;
using PriraTor.WebApps.Payments.Modules;
using PriraTor.WebApps.Payments.Providers.CalbeTra;
using PriraTor.WebApps.Payments.Transactions;
using PriraTor.WebApps.Payments.Transactions.Query;
using PaymentService = PriraTor.WebApps.Payments.PaymentProviderService;

namespace WebApps.Admin.Tests.Forms;

/// <summary>
/// A submission's payment run by the run-payment handler (051) as the payment process manager sends it: the
/// page's charge taken through the payment service (075) on a stored provider instance (077, 201's provider)
/// and the transaction recorded in the administration storage (076).
/// </summary>
public sealed class FormPaymentTests : IAsyncLifetime
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), $"form-payments-{Guid.NewGuid():N}");
    private readonly FileSystem _fileSystem = new();
    /// <summary>
    /// The in-memory database lasts only while this connection stays open, so it is opened in
    /// InitializeAsync and closed in DisposeAsync.
    /// </summary>
    private readonly SqliteConnection _storage = new("Data Source=:memory:");
    private SettingsManager _settings;
    private Repository<IDomainEvent> _repository;
    private IFormStorageRepository _formStorage;
    private StorageContext _storageContext;
    private PaymentService _payments;
    private Guid _instance;

    public async Task InitializeAsync()
    {
        Directory.CreateDirectory(_root);
        _settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), _fileSystem, null);
        var events = Path.Combine(_root, "events.db3");
        await new SqliteEventBootstrapper(events).Bootstrap(CancellationToken.None);
        var identityMap = new IdentityMap<IDomainEvent>();
        _repository = new Repository<IDomainEvent>(new EventStoreUnitOfWork<IDomainEvent>(new NoBus(), new SqliteEventStorage<IDomainEvent>(events), identityMap), identityMap);
        _formStorage = new FilesystemFormStorageRepository(_fileSystem, Path.Combine(_root, "forms"));

        await _storage.OpenAsync();
        _storageContext = new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(_storage).Options);
        await _storageContext.Database.EnsureCreatedAsync();

        // The instance store is built over the settings manager and an encryption helper keyed
        // under the test folder; Create returns the id that the page's InstanceId refers to.
        var instances = new PaymentProviderInstanceRepository(_settings, new LegacyEncryptionHelper(_fileSystem, Path.Combine(_root, "key")));
        _instance = await instances.Create(new PaymentProviderInstance
        {
            Name = "Test provider", ProviderId = new CalbeTraProvider().Id, Enabled = true,
            Settings = [new ProviderSetting { Id = "success", Values = ["succeed"] }]
        });
        // One provider module, the instance store, and transactions written to the in-memory
        // storage.
        _payments = new PaymentService([new CalbeTraProviderModule()], instances, new TransactionRepository(_storageContext));
    }

    public async Task DisposeAsync()
    {
        // The context is disposed before the connection it was built on.
        await _storageContext.DisposeAsync();
        await _storage.DisposeAsync();
        SqliteConnection.ClearAllPools();
        Directory.Delete(_root, true);
    }

    [Fact]
    public async Task A_page_charge_written_with_a_dot_is_taken_whole_on_a_server_whose_locale_writes_a_comma()
    {
        // The payment field is named payment, matching the metadata object stored for the form
        // below.
        var page = new DFAPage { Id = "fees", Name = "Fees", Enabled = true, Fields = [new PaymentField { FieldName = "payment" }] };
        page.Payments = new PaymentsSettings { InstanceId = _instance.ToString(), CapabilityId = "test", Charge = new PaymentsCharge { Amount = "12.50", Currency = "AUD" } };
        _settings.Cached.AppPages.Add(page);
        var form = Form.Create("fees", "tok-" + Guid.NewGuid().ToString("N")[..6], "jo@example.test");
        var submission = Submission.Submit(form.Id, "jo");
        var payment = Payment.Charge(submission.Id);
        _repository.Add(form);
        _repository.Add(submission);
        _repository.Add(payment);
        // Form, submission and payment are committed together before the handler loads the payment
        // by id.
        await _repository.UnitOfWork.Commit();
        var data = await _formStorage.CreateForm(form.Id, "fees");
        data.Metadata = new MetadataCollection { new ObjectMetadataItem("payment") { new SingleMetadataItem("cardholder") { Value = "Jo" } } };
        await _formStorage.UpdateForm(data);
        await _formStorage.Commit();

        var culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma and groups digits with a dot, so parsing 12.50 in
        // this culture gives 1250; the charge must still come out as 12.50. The previous culture
        // is restored in finally so later code on this thread is unaffected.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            await new RunPaymentCommandHandler(_repository, _payments, new LegacyPageManagementService(_settings.Cached), _formStorage, _settings.Cached)
                .Handle(new RunPaymentCommand(payment.Id), CancellationToken.None);

            var paid = _repository.Get<Payment>(payment.Id);
            Assert.Equal(PaymentStatus.Successful, paid.Status);
            // The transaction is read back from storage by the id the payment recorded.
            var transaction = await new TransactionQueryHandler(_storageContext).Handle(new GetTransactionQuery(paid.TransactionId), default);
            Assert.Equal((12.50m, "AUD"), (transaction.Charge.Amount, transaction.Charge.Currency));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    private sealed class NoBus : IBus
    {
        public void Publish(object message) { }
        public void Publish(IEnumerable<object> messages) { }
        public Task Commit(CancellationToken ct = default, Guid? correlationId = null, Guid? causationId = null) => Task.CompletedTask;
        public void Rollback() { }
    }
}
