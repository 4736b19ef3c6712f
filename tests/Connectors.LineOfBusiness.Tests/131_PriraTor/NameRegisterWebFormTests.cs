using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using PriraTor.Connectors.IxlevanAuthority.Library;
using PriraTor.Connectors.IxlevanAuthority.Library.NameRegister;
using RabbitMQ.Client;

namespace Connectors.LineOfBusiness.Tests.IxlevanAuthority;

/// <summary>
/// The Name Register web form's callback (7.1 and later): the connector opens the form in the default browser and
/// waits on a RabbitMQ broker for the form's reply, routed by the terminal number it gave the form. The broker is
/// RabbitMQ on 127.0.0.1:5672 (.ci/run starts it); the browser is a stand-in 'xdg-open' that writes down the address
/// it is asked to open, and the test answers as the form does. (The browse action around it shows a WPF wait
/// dialog, so it is not run here.)
/// </summary>
public sealed class NameRegisterWebFormTests : IDisposable
{
    private const string EXCHANGE = "authority.nameregister";

    private readonly string _folder = Directory.CreateTempSubdirectory("browser").FullName;
    private readonly string? _path = Environment.GetEnvironmentVariable("PATH");

    public NameRegisterWebFormTests()
    {
        var browser = Path.Combine(_folder, "xdg-open");
        File.WriteAllText(browser, "#!/bin/sh\nprintf '%s\\n' \"$1\" >> \"$(dirname \"$0\")/opened.txt\"\n");
        File.SetUnixFileMode(browser, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("PATH", _folder + Path.PathSeparator + _path);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("PATH", _path);
        Directory.Delete(_folder, true);
    }

    [Fact]
    public async Task Select_opens_the_form_for_its_terminal_and_answers_the_forms_reply_for_that_terminal()
    {
        var factory = new ConnectionFactory { Uri = new Uri("amqp://127.0.0.1:5672/"), UserName = "guest", Password = "guest" };
        using var connection = factory.CreateConnection();
        using var channel = connection.CreateModel();
        channel.ExchangeDeclare(EXCHANGE, ExchangeType.Direct, durable: false, autoDelete: false, arguments: null);

        var queue = new RabbitMqConfiguration { Uri = factory.Uri, Username = "guest", Password = "guest", Exchange = EXCHANGE };
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        var selected = NameRegisterWebForm.SelectAsync(NullLogger.Instance, new Uri("http://127.0.0.1/authority/?page=home"), queue, timeout.Token);

        // The form was opened for a terminal of its own; a reply for another terminal does not reach the connector.
        var opened = Path.Combine(_folder, "opened.txt");
        while (!File.Exists(opened) || File.ReadAllText(opened).Length == 0)
            await Task.Delay(50, timeout.Token);
        var form = new Uri(File.ReadAllLines(opened).Single());
        Assert.Equal("http://127.0.0.1/authority/Nar/App/Index", form.GetLeftPart(UriPartial.Path));
        var terminal = System.Web.HttpUtility.ParseQueryString(form.Query)["terminalNumber"]!;
        Assert.Equal("select", System.Web.HttpUtility.ParseQueryString(form.Query)["contextMode"]);

        Publish(channel, "another-terminal", new { TerminalNumber = "another-terminal", Status = true, RecordId = "7" });
        Publish(channel, terminal, new { TerminalNumber = terminal, Status = true, RecordId = "1042" });

        var reply = await selected;
        Assert.Equal(terminal, reply.TerminalNumber);
        Assert.Equal("1042", reply.RecordId);
        Assert.True(reply.Status);
    }

    private static void Publish(IModel channel, string routing_key, object message) =>
        channel.BasicPublish(EXCHANGE, routing_key, false, null, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message)));
}
