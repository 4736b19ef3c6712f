/*
 * Queries Windows Management Instrumentation for a process's parent ID and owning account, and
 * builds the list of a process's descendants from those parent IDs. Each query logs a failure and
 * returns 0, null or an empty sequence rather than throwing, so callers carry on with what was
 * found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxlevanAuthority.Library
{
  internal sealed class ProcessQuery
  {
    public ProcessQuery(ILogger logger)
    {
      _logger = logger;
    }

    public int GetParentProcessId(Process process)
    {
      try
      {
        var query = $"win32_process.handle='{process.Id}'";

        using (var searcher = new ManagementObject(query))
        {
          searcher.Get();

          // Returns 0 when the lookup fails.
          return Convert.ToInt32(searcher["ParentProcessId"]);
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("Get parent id of process [{Id}] {Name} failed. Ex={ex}", process.Id, process.ProcessName, ex);

        return 0;
      }
    }

    public string GetOwner(Process process)
    {
      try
      {
        var query = $"SELECT * FROM Win32_Process WHERE ProcessId = {process.Id}";

        using (var searcher = new ManagementObjectSearcher(query))
        {
          foreach (ManagementObject results in searcher.Get())
          {
            var args = new string[] { null, null };

            if (Convert.ToInt32(results.InvokeMethod("GetOwner", args)) == 0)
            {
              return args[1] + "\\" + args[0];
            }
          }

          return null;
        }
      }
      catch (Exception ex)
      {
        _logger.LogError("Get owner of process [{Id}] {Name} failed. Ex={ex}", process.Id, process.ProcessName, ex);

        return null;
      }
    }

    /// <summary>
    /// Takes one snapshot of all processes and searches it. A failure while taking the snapshot
    /// yields an empty sequence, not even the process itself.
    /// </summary>
    public IEnumerable<Process> GetDescendantsThenSelf(Process process)
    {
      try
      {
        var processes = Process.GetProcesses();

        return GetDescendantsThenSelf(process, processes);
      }
      catch (Exception ex)
      {
        _logger.LogError("Get descendants of process [{Id}] {Name} failed. Ex={ex}", process.Id, process.ProcessName, ex);

        return Array.Empty<Process>();
      }
    }

    /// <summary>
    /// Walks the tree depth-first: each child's subtree is yielded before the child, and the parent
    /// comes last, so killing in this order removes leaves first. It is lazy, so the WMI parent
    /// lookups run only as the caller enumerates, one per snapshot entry for every node visited.
    /// Example: for A→B→C the order is C, B, A.
    /// </summary>
    private IEnumerable<Process> GetDescendantsThenSelf(Process parent, IReadOnlyList<Process> processes)
    {
      for (var i = 0; i < processes.Count; i++)
      {
        var child = processes[i];
        var child_parent_id = GetParentProcessId(child);

        if (child_parent_id == parent.Id)
        {
          foreach (var grand_child in GetDescendantsThenSelf(child, processes))
          {
            yield return grand_child;
          }
        }
      }

      yield return parent;
    }

    private readonly ILogger _logger;
  }
}
