/*
 * Evaluates one SimpleCondition against a message. Item is lowercased and looked up in a static
 * table of testers. Each tester picks text from the message summary or the MIME body and passes
 * it, with the condition's Constraint and Value, to SimpleTests.TestString. An unknown item logs a
 * warning and yields false, and the Not flag inverts only a result from a found tester.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MimeKit;
using Serilog;

namespace PriraTor.WebApps.SMTP.Rules.Conditions;

public class SimpleConditionRunner : IConditionRunner
{
    /// <summary>
    /// Built once and shared by all instances; its keys are all lowercase to match the lowercased
    /// lookup.
    /// </summary>
    private static readonly Dictionary<string, Func<ReceivedMessage, MimeMessage, SimpleCondition, bool>> _itemTesters =
        createItemTesters();
    private readonly SimpleCondition _condition;
    private readonly ILogger _logger = Log.ForContext<SimpleConditionRunner>();


    public SimpleConditionRunner(SimpleCondition condition)
    {
        _condition = condition;
    }
    
    public Task<bool> Run(ReceivedMessage message, MimeMessage mime)
    {
        var itemToTest = _condition.Item;

        // Lowercasing lets "Address.To" match "address.to". A null Item throws here. The
        // unknown-item return comes before the Not check, so negation never turns a missing tester
        // into a match.
        if (!_itemTesters.TryGetValue(itemToTest.ToLowerInvariant(), out var tester))
        {
            _logger.Warning("Could not find tester for {item}", itemToTest);
            return Task.FromResult(false);
        }

        var result = tester(message, mime, _condition);
        _logger.Debug("Test result for {item} was {result}", _condition.Item, result);
        // Example: Item "subject", Constraint "contains", Value "x", Not true, subject "xyz": the
        // tester gives true, and the condition result is false.
        if (_condition.Not)
        {
            _logger.Debug("Condition marked as \"not\". Inverting result");
            result = !result;
        }

        _logger.Debug("Condition was {match}", result ? "matched" : "not matched");
        return Task.FromResult(result);
    }

    private static Dictionary<string, Func<ReceivedMessage, MimeMessage, SimpleCondition, bool>> createItemTesters()
    {
        // The From address is wrapped in a one-element array so it shares the address test. The
        // body tester uses TextBody, then HtmlBody, then an empty string, so body tests never
        // receive null input.
        return new Dictionary<string, Func<ReceivedMessage, MimeMessage, SimpleCondition, bool>>
        {
            {
                "address.to", (message, mimeMessage, condition) => 
                    testAddresses(message.Summary.To, condition)
            },
            {
                "address.from", (message, mimeMessage, condition) => 
                    testAddresses(new[] { message.Summary.From }, condition)
            },
            {
                "address.cc", (message, mimeMessage, condition) => 
                    testAddresses(message.Summary.Cc, condition)
            },
            {
                "address.bcc", (message, mimeMessage, condition) => 
                    testAddresses(message.Summary.Bcc, condition)
            },
            {
                "subject", (message, mimeMessage, condition) => 
                    SimpleTests.TestString(condition.Constraint, message.Summary.Subject, condition.Value)
            },
            {
                "body", (message, mimeMessage, condition) => 
                    SimpleTests.TestString(condition.Constraint, mimeMessage.TextBody ?? mimeMessage.HtmlBody ?? string.Empty, condition.Value)
            },
        };
    }

    /// <summary>
    /// True if any address passes. An empty list gives false, which Not then turns into true.
    /// </summary>
    private static bool testAddresses(string[] addresses, SimpleCondition condition)
    {
        return addresses.Any(a => SimpleTests.TestString(condition.Constraint, a, condition.Value));
    }
}
