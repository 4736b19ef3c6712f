/*
 * Runs a Name Register selection through a browser web form and receives the result over RabbitMQ.
 * SelectAsync creates a fresh terminal GUID and starts listening on a temporary queue bound with
 * that GUID as routing key. It then opens the form URL, which carries the same GUID, through the
 * shell. The first message published to the exchange with that routing key completes the wait, and
 * its JSON body is deserialised into NameRegisterCallbackMessage.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace PriraTor.Connectors.IxlevanAuthority.Library.NameRegister
{
  [Serializable]
  public class NameRegisterCallbackMessage
  {
    [JsonProperty(PropertyName = "TerminalNumber")]
    public string TerminalNumber { get; set; }

    [JsonProperty(PropertyName = "Status")]
    public bool? Status { get; set; }

    [JsonProperty(PropertyName = "RecordId")]
    public string RecordId { get; set; }
  }

  public static class NameRegisterWebForm
  {
    /// <summary>
    /// Using the default browser, open the IXLEVAN web form in Select mode, wait for the callback message, return the deserialised response.
    /// </summary>
    public static async Task<NameRegisterCallbackMessage> SelectAsync(ILogger logger, Uri site_url, RabbitMqConfiguration queue_config, CancellationToken cancellation_token)
    {
      // The "D" format gives the hyphenated 36-character form. The same value is the routing key
      // and the form's terminalNumber, which links this form to its reply.
      var terminal_id = Guid.NewGuid().ToString(format: "D");

      // WaitForMessageAsync runs synchronously up to its first await, so the queue is declared,
      // bound and consuming before the browser is launched. The returned task completes when a
      // message arrives, or faults as cancelled when the token fires.
      var message_waiter = WaitForMessageAsync(logger, queue_config, terminal_id, cancellation_token);

      var form_uri = GenerateSelectFormUri(site_url, terminal_id);

      logger.LogInformation("Opening web form with default program: Url=" + form_uri);

      ProcessStartInfo process_start_info = new ProcessStartInfo(form_uri) { UseShellExecute = true };

      // The Process object is disposed after the message arrives; disposing it does not close the
      // browser.
      using (Process.Start(process_start_info))
      {
        var message = await message_waiter.ConfigureAwait(false);

        logger.LogDebug("Deserialising as NameRegisterCallbackMessage model");

        return JsonConvert.DeserializeObject<NameRegisterCallbackMessage>(message);
      }
    }

    private static string GenerateSelectFormUri(Uri site_url, string terminal_id, string record_id = null)
    {
      return site_url.GetLeftPart(UriPartial.Path).TrimEnd(new[] { '/' }) + "/Nar/App/Index" +
             $"?terminalNumber={Uri.EscapeDataString(terminal_id)}" +
             $"&contextModule={Uri.EscapeDataString("NR")}" +
             $"&contextMode={Uri.EscapeDataString("select")}" +
             $"&contextaccount={Uri.EscapeDataString("0")}" +
             $"&mainDetails.id={Uri.EscapeDataString(record_id ?? "")}";
    }

    private static async Task<string> WaitForMessageAsync(ILogger logger, RabbitMqConfiguration queue_config, string terminal_id, CancellationToken cancellation_token)
    {
      var factory = new ConnectionFactory()
      {
        Uri = queue_config.Uri,
        UserName = queue_config.Username,
        Password = queue_config.Password,
        RequestedHeartbeat = 60
      };

      logger.LogInformation($"Creating RabbitMQ connection: Uri='{queue_config.Uri}' Username='{queue_config.Username}'");

      using (var connection = factory.CreateConnection())
      using (var channel = connection.CreateModel())
      {
        logger.LogDebug("Declaring exclusive queue");

        // An empty name lets the broker generate one. Exclusive and auto-delete tie the queue to
        // this connection, so it is removed once the using blocks close it.
        var queue = channel.QueueDeclare(queue: "", durable: false, exclusive: true, autoDelete: true, arguments: null);

        logger.LogInformation("Binding queue " + queue.QueueName + " to exchange '" + queue_config.Exchange + "' with routing key '" + terminal_id + "'");

        channel.QueueBind(queue: queue.QueueName, exchange: queue_config.Exchange, routingKey: terminal_id, arguments: null);

        // A prefetch count of 1 means at most one unacknowledged message is delivered to this
        // consumer at a time.
        channel.BasicQos(prefetchSize: 0, prefetchCount: 1, global: false);

        var tcs = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

        cancellation_token.Register(() => { tcs.TrySetCanceled(cancellation_token); });

        var consumer = new EventingBasicConsumer(channel);

        // Acknowledges the delivery and completes the wait with the UTF-8 decoded body; a null
        // body decodes to an empty string.
        consumer.Received += (model, ea) =>
        {
          logger.LogInformation($"Consumer received a message");

          var message = Encoding.UTF8.GetString(ea.Body ?? new byte[] { });

          logger.LogDebug("Message = " + message);

          channel.BasicAck(ea.DeliveryTag, false);

          tcs.SetResult(message);
        };

        logger.LogInformation("Starting consumer");

        channel.BasicConsume(queue: queue.QueueName, autoAck: false, consumerTag: terminal_id, noLocal: false, exclusive: true, arguments: null, consumer: consumer);

        // The connection and channel stay open until this await completes and are disposed right
        // after.
        return await tcs.Task;
      }
    }
  }
}
