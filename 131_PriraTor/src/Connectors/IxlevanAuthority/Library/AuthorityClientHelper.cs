/*
 * Kills the named Authority client processes that belong to the current Windows user, along with
 * every process descended from them. For each process found by name, ProcessQuery reads its owner
 * over WMI and supplies its process tree ordered children before parent, and each process in that
 * tree is killed in turn.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;

namespace PriraTor.Connectors.IxlevanAuthority.Library
{
  internal sealed class AuthorityClientHelper
  {
    public AuthorityClientHelper(ILogger logger)
    {
      _logger = logger;
      _processQuery = new ProcessQuery(logger);
    }

    public void KillClientUtility()
    {
      KillProcessesByName("AuthDRI");
    }

    public void KillActiveXProcess()
    {
      KillProcessesByName("AuthDRIX");
    }

    private void KillProcessesByName(string name)
    {
      var processes = Process.GetProcessesByName(name).ToArray();

      foreach (var process in processes)
      {
        var owner = _processQuery.GetOwner(process);

        if (!string.Equals(owner, WindowsIdentity.GetCurrent().Name, StringComparison.CurrentCultureIgnoreCase))
        {
          continue;
        }

        KillProcessTree(process);
      }
    }

    private void KillProcessTree(Process root)
    {
      try
      {
        _logger.LogDebug("Killing process [{Id}] {Name} and its descendants", root.Id, root.ProcessName);
        var processes = _processQuery.GetDescendantsThenSelf(root).ToArray();

        foreach (var process in processes)
        {
          _logger.LogTrace("Killing process [{Id}] {Name}", process.Id, process.ProcessName);

          process.Kill();
        }
      }
      catch (Exception ex)
      {
        // A failure part-way through stops the remaining kills in this tree only; other matched
        // roots are still processed by the caller's loop.
        _logger.LogError("Kill process [{Id}] {Name} and descendants failed. Ex={ex}", root.Id, root.ProcessName, ex);
      }
    }

    private readonly ILogger _logger;
    private readonly ProcessQuery _processQuery;
  }
}
