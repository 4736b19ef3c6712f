/*
 * Checks that creating a project through the REST API reaches a client connected to the
 * notification hub. The handler is registered before the connection starts, then the project is
 * posted, and the test waits at most ten seconds for a success notification that names the
 * project.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.SignalR.Client;
using PriraTor.RestSync.Api.Models;
using PriraTor.RestSync.SignalR;
using RestSync.Tests.RestSyncHost;

namespace RestSync.Tests.SignalR;

public class NotificationHubTests : IClassFixture<HostFixture>
{
    private readonly HostFixture _host;

    public NotificationHubTests(HostFixture host)
    {
        _host = host;
    }

    [Fact]
    public async Task Connected_client_is_told_of_a_change()
    {
        await using var connection = new HubConnectionBuilder()
            .WithUrl(new Uri(_host.BaseAddress, NotificationHub.Path.TrimStart('/')))
            .Build();
        var received = new TaskCompletionSource<Notification>();
        // TrySetResult keeps any later notification from throwing once the first one has completed
        // the task.
        connection.On<Notification>(NotificationHub.ReceiveNotification, n => received.TrySetResult(n));
        await connection.StartAsync();

        var response = await _host.CreateClient().PostAsJsonAsync("api/projects", new ProjectModel { Name = "Timesheets", Authentication = new NoneAuthenticationModel() });
        response.EnsureSuccessStatusCode();

        var notification = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(Severity.Success, notification.Severity);
        Assert.Contains("Timesheets", notification.Message);
    }
}
